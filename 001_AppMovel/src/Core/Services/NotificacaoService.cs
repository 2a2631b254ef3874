/*
 * Talks to the lab's notification endpoint for the logged-in user. Every call sends the login's
 * Basic credentials and passes the provider code in the query. Listing blocks the caller, throws
 * when offline or on any failure, and maps each server record into a Notificacao with a local date
 * string. Marking as read reports failures and swallows them. Removal returns false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppMovel.Core.Exeception;
using AppMovel.Models;
using AppMovel.Models.OneSignal;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace AppMovel.Core.Services
{
    /// <summary>
    /// Notificações do usuário no servidor do laboratório, com Basic auth do login.
    /// </summary>
    public class NotificacaoService
    {
        string UrlNotificacao { get; set; }

        public NotificacaoService()
        {
            // Base URL from the app resources; the notification id and the read suffix are
            // appended to it for the per-item calls.
            UrlNotificacao = Application.Current.Resources["UrlNotificacaoPulse"] as string;
        }

        /// <summary>
        /// Síncrono, como o NotificacaoHelpper chama. Offline ou em falha lança exceção.
        /// </summary>
        public List<Notificacao> ListarNotificacoes(Login login)
        {
            if (!CrossConnectivity.Current.IsConnected)
                throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");

            using (var client = Util.CriarCliente(login))
            {
                // Blocks the calling thread until the body arrives. A non-success status or a
                // network error throws out of this method without being reported.
                string json = client.GetStringAsync($"{UrlNotificacao}?prestadorId={login.CodigoPrestador}").GetAwaiter().GetResult();
                var grupo = JsonConvert.DeserializeObject<NotificacaoGroupJson>(json);

                // A null group or null list gives an empty result, and missing headings, contents
                // or data leave the matching fields null. The date is read as Unix seconds: a
                // positive CompletedAt is used, and CompletedAt 0 falls back to QueuedAt. It is
                // then shown in local time with the current culture's short date and time pattern.
                return (grupo?.Notifications ?? new List<NotificationJson>()).Select(n => new Notificacao
                {
                    NotificationId = n.Id,
                    Titulo = n.Headings?.Titulo,
                    Mensagem = n.Contents?.Mensagem,
                    UserName = n.Data?.UserName,
                    LocalizadorExecucao = n.Data?.LocalizadorAtendimento,
                    Visao = n.Data?.Visao,
                    Lida = n.Lida,
                    DataString = DateTimeOffset.FromUnixTimeSeconds(n.CompletedAt > 0 ? n.CompletedAt : n.QueuedAt).LocalDateTime.ToString("g")
                }).ToList();
            }
        }

        /// <summary>
        /// Marca como lida no servidor; uma falha só é reportada.
        /// </summary>
        public async Task LerNotificacao(Login login, Notificacao notificacao)
        {
            try
            {
                // Only an exception counts as failure here; the response status is not read.
                using (var client = Util.CriarCliente(login))
                    await client.PostAsync($"{UrlNotificacao}/{notificacao.NotificationId}/lida?prestadorId={login.CodigoPrestador}", null);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Devolve se o servidor removeu a notificação.
        /// </summary>
        public async Task<bool> RemoverNotificacao(Login login, Notificacao notificacao)
        {
            // When offline it returns false without sending anything, so the caller sees the same
            // result as a refused removal.
            if (!CrossConnectivity.Current.IsConnected)
                return false;

            try
            {
                using (var client = Util.CriarCliente(login))
                {
                    var response = await client.DeleteAsync($"{UrlNotificacao}/{notificacao.NotificationId}?prestadorId={login.CodigoPrestador}");
                    // Any non-success status, 404 included, counts as not removed.
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return false;
            }
        }
    }
}
