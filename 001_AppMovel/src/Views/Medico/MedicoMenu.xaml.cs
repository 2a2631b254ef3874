/*
 * Searches patients by name under the logged-in user's login and opens the visits page of the
 * tapped one. A search is wrapped in messages that turn the loading screen on and off. A tap
 * clears the selection and pushes AtendimentosPaciente onto the navigation stack.
 */
using System;
using AppMovel.Core.Exeception;
using AppMovel.Core.Filter;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models.ServicoPulse;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppMovel.Views.Medico
{
    /// <summary>
    /// Aba do médico: busca os pacientes pelo nome e abre os atendimentos de um deles.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicoMenu : ContentPage
    {
        public MedicoMenu()
        {
            InitializeComponent();
        }

        private async void Buscar_OnClicked(object sender, EventArgs e)
        {
            // The connection error is held here and shown only after
            // DesativarTelaDeCarregamentoMessage is sent, so the alert appears once the loading
            // screen has been asked to close.
            string erro = null;
            MessagingCenter.Send(string.Empty, "AtivarTelaDeCarregamentoMessage");
            try
            {
                var filtro = new ClienteFilter { Login = new UsuarioDAO().GetLoginUsuarioLogado(), ClienteNome = NomePaciente.Text };
                Pacientes.ItemsSource = await new ClienteService().ListarClientes(filtro);
            }
            catch (ConexaoException ex)
            {
                erro = ex.Message;
            }
            MessagingCenter.Send(string.Empty, "DesativarTelaDeCarregamentoMessage");

            if (erro != null)
                await DisplayAlert("Erro de Conexão", erro, "OK");
        }

        private async void Paciente_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            ((ListView)sender).SelectedItem = null;
            await Navigation.PushAsync(new AtendimentosPaciente((Cliente)e.Item));
        }
    }
}
