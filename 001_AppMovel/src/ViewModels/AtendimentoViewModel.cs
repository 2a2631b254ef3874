/*
 * Backs the appointments tab: it loads the logged-in user's appointments, shows the user's photo
 * and name, and keeps the unread notification count in GlobalResources current. Pull-to-refresh
 * runs AtualizarCommand, which sets Atualizando around the load. Load errors are not thrown; they
 * are sent through MessagingCenter as ErroDuranteAConexao for the page to show.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AppMovel.Core;
using AppMovel.Core.Filter;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using Xamarin.Forms;

namespace AppMovel.ViewModels
{
    public class AtendimentoViewModel : BaseViewModel
    {
        ObservableCollection<Atendimento> _atendimentos = new ObservableCollection<Atendimento>();
        public ObservableCollection<Atendimento> Atendimentos { get => _atendimentos; set => Definir(ref _atendimentos, value); }

        ImageSource _fotoPerfil;
        public ImageSource FotoPerfil { get => _fotoPerfil; set => Definir(ref _fotoPerfil, value); }

        string _usuarioNome;
        public string UsuarioNome { get => _usuarioNome; set => Definir(ref _usuarioNome, value); }

        bool _carregandoNotificacao;
        public bool CarregandoNotificacao { get => _carregandoNotificacao; set => Definir(ref _carregandoNotificacao, value); }

        /// <summary>
        /// ListaAtentimentos catches its own errors, so Atualizando is reset after the await and
        /// the refresh indicator does not stay on.
        /// </summary>
        public ICommand AtualizarCommand => new Command(async () =>
        {
            Atualizando = true;
            await ListaAtentimentos();
            Atualizando = false;
        });

        public void AtualizarFotoPerfil()
        {
            var usuario = new UsuarioDAO().GetUsuarioLogado();
            // With no logged-in user, the previous photo and name stay on screen.
            if (usuario == null) return;
            FotoPerfil = usuario.GetFotoPerfil;
            UsuarioNome = usuario.Nome;
        }

        /// <summary>
        /// Sincroniza as notificações uma vez por sessão, depois conta as não lidas.
        /// </summary>
        public void AtualizarContadorNotificacao()
        {
            // The flag is set only after the sync returns, so a sync that throws leaves it false
            // and the next call tries again.
            if (!NotificacaoPush.Atualizado)
            {
                new NotificacaoHelpper().AtualizarNotificacoesOneSignal();
                NotificacaoPush.Atualizado = true;
            }
            GlobalResources.Current.ContadorNotificacao = new NotificacaoDAO().ListarNaoLidas().Count.ToString();
        }

        /// <summary>
        /// Atendimentos do usuário logado; numa falha a lista atual fica.
        /// </summary>
        public async Task ListaAtentimentos()
        {
            try
            {
                var filtro = new AtendimentoFilter { Usuario = new UsuarioDAO().GetUsuarioLogado() };
                // A null result keeps the current list on screen instead of clearing it.
                Atendimentos = await new AtendimentoService().ListaAtentimentos(filtro) ?? Atendimentos;
            }
            catch (Exception e)
            {
                // The exception object is the sender, so subscribers must register with Exception
                // as the sender type.
                MessagingCenter.Send(e, "ErroDuranteAConexao");
            }
        }
    }
}
