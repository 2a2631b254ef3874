using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Serialization;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;

namespace AppMovel.Core
{
    public static class Util
    {
        /// <summary>
        /// Lê o xml no tipo pedido; xmlOriginal vai na mensagem quando não é possível ler.
        /// </summary>
        public static object XMLToObject(string xml, string xmlOriginal, Type tipo)
        {
            try
            {
                using (var leitor = new StringReader(xml))
                    return new XmlSerializer(tipo).Deserialize(leitor);
            }
            catch (InvalidOperationException e)
            {
                throw new InvalidOperationException("XML inválido: " + xmlOriginal, e);
            }
        }

        /// <summary>
        /// Url do Distance Matrix da posição até cada unidade, na ordem da lista.
        /// </summary>
        public static string BuildUriGoogleMatrix(Position position, ObservableCollection<Unidade> unidades)
        {
            string Coordenadas(object latitude, object longitude) => string.Format(CultureInfo.InvariantCulture, "{0},{1}", latitude, longitude);
            var destinos = string.Join("|", unidades.Select(u => Coordenadas(u.Latitude?.Trim(), u.Longitude?.Trim())));
            return "https://maps.googleapis.com/maps/api/distancematrix/json?units=metric"
                + "&origins=" + Coordenadas(position.Latitude, position.Longitude)
                + "&destinations=" + destinos;
        }

        /// <summary>
        /// GET síncrono do json na url do recurso do App. Em qualquer falha, ou offline, devolve null.
        /// </summary>
        public static T ObterJson<T>(string recursoUrl) where T : class
        {
            if (!CrossConnectivity.Current.IsConnected)
                return null;

            try
            {
                using (var client = new HttpClient())
                {
                    var url = Application.Current.Resources[recursoUrl] as string;
                    return JsonConvert.DeserializeObject<T>(client.GetStringAsync(url).GetAwaiter().GetResult());
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// HttpClient com o Basic auth do login, como o servidor do laboratório pede.
        /// </summary>
        public static HttpClient CriarCliente(Login login)
        {
            var client = new HttpClient();
            var authToken = Encoding.ASCII.GetBytes($"{login.UserName}:{login.Senha}");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));
            return client;
        }

        public static string BytesToBase64(byte[] bytes) => Convert.ToBase64String(bytes);

        public static byte[] Base64ToBytes(string base64) => Convert.FromBase64String(base64);
    }
}
