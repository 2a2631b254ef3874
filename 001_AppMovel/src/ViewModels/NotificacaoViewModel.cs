/*
 * Backs the notifications list. It reads stored notifications from NotificacaoDAO and publishes
 * the unread count to GlobalResources so the badge follows.
 */
using System.Collections.Generic;
using System.Windows.Input;
using AppMovel.Core;
using AppMovel.Data;
using AppMovel.Models;
using Xamarin.Forms;

namespace AppMovel.ViewModels
{
    public class NotificacaoViewModel : BaseViewModel
    {
        List<Notificacao> _notificacoes = new List<Notificacao>();
        public List<Notificacao> Notificacoes { get => _notificacoes; set => Definir(ref _notificacoes, value); }

        /// <summary>
        /// The server sync runs before the local reload, so the list and the count include whatever
        /// the sync just stored.
        /// </summary>
        public ICommand AtualizarCommand => new Command(() =>
        {
            Atualizando = true;
            new NotificacaoHelpper().AtualizarNotificacoesOneSignal();
            AtualizarNotificacoes();
            Atualizando = false;
        });

        /// <summary>
        /// Recarrega as notificações guardadas do usuário logado e o contador de não lidas.
        /// </summary>
        public void AtualizarNotificacoes()
        {
            var dao = new NotificacaoDAO();
            Notificacoes = dao.Listartodas();
            GlobalResources.Current.ContadorNotificacao = dao.ListarNaoLidas().Count.ToString();
        }
    }
}
