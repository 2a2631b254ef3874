/*
 * Fetches a result PDF through FileManager.PathResultado with the logged-in user's login and shows
 * it in a PdfWebView, with a spinner running until the fetch ends. When no file comes back, or a
 * ConexaoException is thrown, the page pops itself and reports through MessagingCenter instead of
 * showing an alert.
 */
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
            // The flag is set before the await, so a later OnAppearing, whether during the
            // download or after it, never starts a second fetch.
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

                // Sem documento: volta para a página de baixo, que avisa o usuário quando reaparece
                await Navigation.PopAsync();
                MessagingCenter.Send("O resultado desse atendimento ainda não está disponível.", "AtendimentoSemPdf");
            }
            catch (ConexaoException e)
            {
                _carregando.IsRunning = false;
                await Navigation.PopAsync();
                // The type argument is Exception, and MessagingCenter matches on the sender type,
                // so only subscribers registered for Exception receive this message, not those
                // registered for ConexaoException.
                MessagingCenter.Send<Exception>(e, "ErroDuranteAConexao");
            }
        }
    }
}
