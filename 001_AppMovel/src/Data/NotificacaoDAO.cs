/*
 * Keeps notifications in the local table and matches them either by database ID or by push
 * NotificationId. Marking one read saves it locally first, then reports it through
 * NotificacaoService. Removal per account is a soft delete through Deletada, which both listings
 * filter out. The listings are scoped to the account UsuarioDAO reports as logged in and active.
 * Several methods report errors to App Center Crashes instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppMovel.Core;
using AppMovel.Core.Services;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;

namespace AppMovel.Data
{
    public class NotificacaoDAO : BaseDao
    {
        /// <summary>
        /// A non-zero ID means the row already exists and is updated by key; zero inserts a new
        /// row.
        /// </summary>
        public void Save(Notificacao notificacao)
        {
            if (notificacao.ID != 0)
            {
                Database.Update(notificacao);
            }
            else
            {
                Database.Insert(notificacao);
            }

            Database.Commit();
        }

        /// <summary>
        /// Merges by NotificationId. If a row is stored, only its Lida flag is copied over and the
        /// rest of the incoming object is dropped; otherwise the whole object is inserted. A null
        /// argument does nothing.
        /// </summary>
        public void OneSignalSave(Notificacao notificacao)
        {
            if (notificacao == null) return;

            Notificacao notificacaoBanco = BurcarPorNotificationId(notificacao.NotificationId);

            if (notificacaoBanco != null)
            {
                notificacaoBanco.Lida = notificacao.Lida;
                Database.Update(notificacaoBanco);
            }
            else
            {
                Database.Insert(notificacao);
            }

            Database.Commit();
        }

        public static void StaticSave(Notificacao notificacao, NotificacaoDAO dao)
        {
            dao.Save(notificacao);
        }

        /// <summary>
        /// Returns at once if the notification is already read. With an ID, the object itself is
        /// saved as read. Without one, the stored row with the same NotificationId is marked
        /// instead; if no such row exists, nothing changes locally but the server call still runs.
        /// Being async void, it gives the caller no task to await.
        /// </summary>
        public async void Ler(Login login, Notificacao notificacao)
        {
            if (notificacao.Lida) return;

            if (notificacao.ID != 0)
            {
                notificacao.Lida = true;
                Save(notificacao);
            }
            else
            {
                Notificacao notificacaoBanco =
                    Database.Table<Notificacao>().FirstOrDefault(n => n.NotificationId == notificacao.NotificationId);
                if (notificacaoBanco != null)
                {
                    notificacaoBanco.Lida = true;
                    Save(notificacaoBanco);
                }
            }

            var notificacaoService = new NotificacaoService();
            await notificacaoService.LerNotificacao(login, notificacao);
        }

        /// <summary>
        /// Marks the stored row with this id as read, then tells the server; a blank id does
        /// nothing. An unknown id makes the Lida read throw, and the catch only reports it, so
        /// nothing is saved or sent.
        /// </summary>
        public async void Ler(Login login, string notificationId)
        {
            if (string.IsNullOrWhiteSpace(notificationId)) return;

            try
            {
                Notificacao notificacao = BurcarPorNotificationId(notificationId);
                if (notificacao.Lida) return;

                notificacao.Lida = true;
                Save(notificacao);

                var notificacaoService = new NotificacaoService();
                await notificacaoService.LerNotificacao(login, notificacao);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        private Notificacao BurcarPorNotificationId(string notificationId)
        {
            return Database.Table<Notificacao>().FirstOrDefault(n => n.NotificationId == notificationId);
        }

        public void Delete(string notificationId)
        {
            try
            {
                Notificacao notificacao =
                    Database.Table<Notificacao>().FirstOrDefault(n => n.NotificationId == notificationId);
                Database.Delete(notificacao);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Soft delete: every row whose UserName matches the account's, ignoring case, is flagged
        /// Deletada and saved. The row stays in the table but drops out of both listings.
        /// </summary>
        public void DeletePor(Usuario usuario)
        {
            try
            {
                var notificacoes = Database.Table<Notificacao>()
                    .Where(n => n.UserName.ToLower() == usuario.UserName.ToLower())
                    .ToList();

                foreach (var notificacao in notificacoes)
                {
                    notificacao.Deletada = true;
                    Save(notificacao);
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Returns the active account's notifications plus those with no UserName, skipping
        /// soft-deleted rows, newest ID first. With no active account, or on a query error, the
        /// list is empty.
        /// </summary>
        public List<Notificacao> Listartodas()
        {
            var usuarioDao = new UsuarioDAO();
            var usuarioLogadoBanco = usuarioDao.GetUsuarioLogado();

            if (usuarioLogadoBanco == null) return new List<Notificacao>();

            try
            {
                return Database.Table<Notificacao>()
                    .Where(n => n.Deletada == false && (n.UserName.ToLower() == usuarioLogadoBanco.UserName.ToLower() ||
                                                        n.UserName == null || n.UserName == string.Empty))
                    .OrderByDescending(n => n.ID)
                    .ToList();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return new List<Notificacao>();
            }
        }

        /// <summary>
        /// Same scope as Listartodas, limited to unread rows, with no ordering applied.
        /// </summary>
        public List<Notificacao> ListarNaoLidas()
        {
            var usuarioDao = new UsuarioDAO();
            var usuarioLogado = usuarioDao.GetUsuarioLogado();

            if (usuarioLogado == null) return new List<Notificacao>();

            try
            {
                return Database.Table<Notificacao>()
                    .Where(n => n.Lida == false && n.Deletada == false &&
                                (n.UserName.ToLower() == usuarioLogado.UserName.ToLower() || n.UserName == null ||
                                 n.UserName == string.Empty))
                    .ToList();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return new List<Notificacao>();
            }
        }
    }
}
