using System;
using AppMovel.Core;
using AppMovel.Core.Exeception;
using AppMovel.Core.Utils;
using AppMovel.Data;
using Core;
using Xamarin.Forms;

namespace AppMovel.Views
{
    /// <summary>
    /// Baixa o PDF do resultado com o login do usuário logado e mostra o arquivo.
    /// </summary>
    public class ResultadoView : ContentPage
    {
        readonly PdfDocEntity _pdfDocEntity;
        readonly PdfWebView _pdfWebView = new PdfWebView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
        readonly ActivityIndicator _carregando = new ActivityIndicator { IsRunning = true };
        bool _carregado;

        public ResultadoView(PdfDocEntity pdfDocEntity)
        {
            _pdfDocEntity = pdfDocEntity;
            Title = "Resultado";
            Content = new StackLayout { Children = { _carregando, _pdfWebView } };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_carregado) return;
            _carregado = true;

            try
            {
                string caminho = await FileManager.PathResultado(_pdfDocEntity, new UsuarioDAO().GetLoginUsuarioLogado());
                _carregando.IsRunning = false;
                if (caminho != null)
                {
                    _pdfWebView.Uri = caminho;
                    return;
                }

                // Sem documento: avisa aqui antes de voltar; uma mensagem para a página de baixo se perderia,
                // pois ela só volta a assinar as mensagens quando reaparece
                await DisplayAlert("Ops!", "O resultado desse atendimento ainda não está disponível.", "ok");
                await Navigation.PopAsync();
            }
            catch (ConexaoException)
            {
                _carregando.IsRunning = false;
                await DisplayAlert("Ops!", "Ocorreu um erro durante a comunicação com o servidor.\r\nPor favor tente novamente mais tarde.", "OK");
                await Navigation.PopAsync();
            }
        }
    }
}
