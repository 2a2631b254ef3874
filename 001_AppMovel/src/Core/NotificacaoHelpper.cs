using AppMovel.Core;
using AppMovel.Core.Services;
using AppMovel.Data;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AppMovel.Core
{
    public class NotificacaoHelpper
    {
        public void AtualizarNotificacoesOneSignal()
        {
            var notificacaoDao = new NotificacaoDAO();

            try
            {
                UsuarioDAO usuarioDAO = new UsuarioDAO();
                Login login = usuarioDAO.GetLoginUsuarioLogado();
                if (login == null)
                    return;

                List<Notificacao> notificacoes = new NotificacaoService().ListarNotificacoes(login);
                List<Usuario> usuariosLogados = usuarioDAO.TodosOsUsuariosLogados();

                foreach (Notificacao notificacao in notificacoes)
                {
                    // A null entry also lands here, because ?. yields null, so OneSignalSave
                    // receives it as is.
                    if (string.IsNullOrWhiteSpace(notificacao?.UserName))
                    {
                        notificacaoDao.OneSignalSave(notificacao);
                        continue;
                    }

                    // The UserName match is exact and case-sensitive. A notification is saved once
                    // however many users match.
                    if (usuariosLogados.Where(u => u.UserName == notificacao.UserName).ToList().Count > 0)
                        notificacaoDao.OneSignalSave(notificacao);
                }
            }
            catch (Exception e)
            {
                // The text is passed as the sender and PopupAlertaPadraoMessage as the message
                // name, so a subscriber registered for that name with a string sender receives the
                // text.
                MessagingCenter.Send(
                    "Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.",
                    "PopupAlertaPadraoMessage");

                Crashes.TrackError(e);
            }
        }
    }
}
