/*
 * Lists the visits of one patient and hands a finished visit on through MessagingCenter. The list
 * loads on the first appearance with an AtendimentoFilter that carries Visao "2", the logged-in
 * user and the patient's Localizador. A tapped row whose Completo is "N" only raises an alert, and
 * nothing is sent for it.
 */
using AppMovel.Core.Exeception;
using AppMovel.Core.Filter;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using AppMovel.Models.ServicoPulse;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMovel.Views.Medico
{
    /// <summary>
    /// Atendimentos de um paciente em que o médico logado atendeu.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtendimentosPaciente : ContentPage
    {
        readonly Cliente _paciente;

        public AtendimentosPaciente(Cliente paciente)
        {
            InitializeComponent();
            _paciente = paciente;
            Title = paciente.Nome;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // A non-null ItemsSource means an earlier appearance already loaded the list, so
            // coming back from a pushed page does not fetch it again. A failed load leaves
            // ItemsSource null, so the fetch is retried on the next appearance.
            if (Atendimentos.ItemsSource != null) return;

            try
            {
                var filtro = new AtendimentoFilter { Usuario = new UsuarioDAO().GetUsuarioLogado(), Visao = "2", LocalizadorCliente = _paciente.Localizador };
                Atendimentos.ItemsSource = await new AtendimentoService().ListaAtentimentos(filtro);
            }
            catch (ConexaoException e)
            {
                await DisplayAlert("Erro de Conexão", e.Message, "OK");
            }
        }

        private async void Atendimento_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            ((ListView)sender).SelectedItem = null;

            var atendimento = (Atendimento)e.Item;
            if (atendimento.Completo == "N")
            {
                await DisplayAlert("Atendimento em andamento", "Ainda não existem exames prontos nesse atendimento", "ok");
                return;
            }
            MessagingCenter.Send(atendimento, "ResultandoAtendimentoMessage");
        }
    }
}
