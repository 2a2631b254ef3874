/*
 * Searches the provider's clients over HTTP and returns them sorted by name. ListarClientes checks
 * connectivity and sends a GET with Basic credentials from filter.Login to the URL built by
 * GetUrlFinal. It then parses the XML body into BuscaRetorno with Util.XMLToObject. Every
 * exception inside the request is reported to Crashes and rethrown as ConexaoException with a
 * generic message.
 */
using AppMovel.Core.Exeception;
using AppMovel.Core.Filter;
using AppMovel.Models.ServicoPulse;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppMovel.Core.Services
{
    public class ClienteService
    {
        string UrlCliente { get; set; }

        public ClienteService()
        {
            UrlCliente = Application.Current.Resources["UrlClientes"] as string; 
        }

        /// <summary>
        /// Returns null when parsing yields null, the sorted clients when there is at least one,
        /// and an empty collection when the list is empty or the status is not a success. Unlike
        /// ListaAtentimentos, a 401 is not singled out and also gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<Cliente>> ListarClientes(ClienteFilter filter)
        {
            if (!CrossConnectivity.Current.IsConnected)
                throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");

            using (var client = new HttpClient())
            {                
                // This is outside the try, so a null Login throws NullReferenceException instead
                // of ConexaoException.
                var authToken = Encoding.ASCII.GetBytes($"{filter.Login.UserName}:{filter.Login.Senha}");
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));
                client.DefaultRequestHeaders.TryAddWithoutValidation
                    ("Content-Type", "application/x-www-form-urlencoded");

                try
                {
                    var response = await client.GetAsync(GetUrlFinal(filter));

                    if (response.IsSuccessStatusCode)
                    {
                        string xml = await response.Content.ReadAsStringAsync();
                        BuscaRetorno buscaRetorno = (BuscaRetorno)Util.XMLToObject(xml, xml, typeof(BuscaRetorno));

                        if (buscaRetorno == null)
                            return null;

                        // A null Clientes or Cliente list throws here and ends up as
                        // ConexaoException.
                        if (buscaRetorno.Clientes.Cliente.Count > 0)
                            return new ObservableCollection<Cliente>(buscaRetorno.Clientes.Cliente.OrderBy(p => p.Nome).ToList());
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");
                }
            }
            return new ObservableCollection<Cliente>();
        }

        Uri GetUrlFinal(ClienteFilter filter)
        {
            
            // The provider code always comes from the CodigoPrestador resource; the filter cannot
            // override it.
            var prestadorId = (string)Application.Current.Resources["CodigoPrestador"];
            string url = UrlCliente + $"?prestadorId={prestadorId}";

            // The name is escaped, so Ana Maria is sent as clienteNome=Ana%20Maria.
            if (!string.IsNullOrWhiteSpace(filter.ClienteNome))
                url += $"&clienteNome={Uri.EscapeDataString(filter.ClienteNome)}";

            return new Uri(url);
        }

        /// <summary>
        /// Filters fixed sample clients with String.Contains, which is ordinal and case-sensitive.
        /// A lowercase a matches the two names ending in a, an uppercase A matches none, and a
        /// blank name returns all four.
        /// </summary>
        ObservableCollection<Cliente> MockListaClientes(ClienteFilter filter)
        {
            ObservableCollection<Cliente> clientes = new ObservableCollection<Cliente>
            {
                new Cliente
                {
                    Localizador = "123456",
                    DataNascimento = "12/12/2019",
                    Nome = "Cliente b 01"
                },
                new Cliente
                {
                    Localizador = "123456",
                    DataNascimento = "12/12/2019",
                    Nome = "Cliente 02 a"
                },
                new Cliente
                {
                    Localizador = "123456",
                    DataNascimento = "12/12/2019",
                    Nome = "Cliente 03 a"
                },
                new Cliente
                {
                    Localizador = "123456",
                    DataNascimento = "12/12/2019",
                    Nome = "Cliente 04 b"
                }
            };

            if (string.IsNullOrWhiteSpace(filter.ClienteNome))
                return clientes;

            return new ObservableCollection<Cliente>(clientes.Where(p => p.Nome.Contains(filter.ClienteNome)));
        }
    }
}
