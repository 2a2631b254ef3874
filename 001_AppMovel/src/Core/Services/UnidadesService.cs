using System;
using System.Collections.Generic;
using System.Net.Http;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace AppMovel.Core.Services
{
    public class UnidadesService
    {
        /// <summary>
        /// Síncrono: o construtor do App chama antes de abrir a primeira página. Em qualquer
        /// falha, ou offline, devolve null e o app segue com as unidades guardadas.
        /// </summary>
        public List<Unidade> GetAll()
        {
            if (!CrossConnectivity.Current.IsConnected)
                return null;

            try
            {
                using (var client = new HttpClient())
                {
                    var url = Application.Current.Resources["UrlUnidades"] as string;
                    string json = client.GetStringAsync(url).GetAwaiter().GetResult();
                    return JsonConvert.DeserializeObject<List<Unidade>>(json);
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
