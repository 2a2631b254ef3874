using System;
using System.Net.Http;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace AppMovel.Core.Services
{
    public class MensagensService
    {
        /// <summary>
        /// Síncrono: o construtor do App chama antes de abrir a primeira página. Em qualquer
        /// falha, ou offline, devolve null e o app segue com a mensagem guardada.
        /// </summary>
        public MensagemApp GetMessage()
        {
            if (!CrossConnectivity.Current.IsConnected)
                return null;

            try
            {
                using (var client = new HttpClient())
                {
                    var url = Application.Current.Resources["UrlMensagens"] as string;
                    string json = client.GetStringAsync(url).GetAwaiter().GetResult();
                    return JsonConvert.DeserializeObject<MensagemApp>(json);
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return null;
            }
        }
    }
}
