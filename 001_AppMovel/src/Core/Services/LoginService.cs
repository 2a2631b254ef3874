/*
 * Checks a user's credentials against the login endpoint configured in the app resources. The
 * credentials go as Basic auth and the provider code goes as a query parameter. A success status
 * returns the deserialized user and 401 returns null. Every other outcome becomes a
 * ConexaoException with the same message: being offline, a thrown request, a bad body or any other
 * status.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using AppMovel.Core.Exeception;
using AppMovel.Models;
using AppMovel.Models.ServicoPulse;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace AppMovel.Core.Services
{
    public class LoginService
    {
        string UrlLogin { get; set; }

        public LoginService()
        {
            // Read once per instance. If the resource is missing, the interpolated URL is relative
            // and new Uri throws inside the try, which surfaces as ConexaoException.
            UrlLogin = Application.Current.Resources["UrlLogin"] as string;
        }

        /// <summary>
        /// Devolve o usuário; null quando login ou senha estão errados (401). Offline ou em
        /// qualquer outra falha lança ConexaoException.
        /// </summary>
        public async Task<UsuarioJson> FazerLogin(Login login)
        {
            if (!CrossConnectivity.Current.IsConnected)
                throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");

            using (var client = Util.CriarCliente(login))
            {
                HttpResponseMessage response;
                try
                {
                    response = await client.GetAsync(new Uri($"{UrlLogin}?prestadorId={login.CodigoPrestador}"));
                    if (response.IsSuccessStatusCode)
                        return JsonConvert.DeserializeObject<UsuarioJson>(await response.Content.ReadAsStringAsync());
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");
                }

                // Only non-success statuses reach this point. A 401 means wrong credentials rather
                // than a connection problem, so the caller can show a different message.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    return null;

                throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");
            }
        }
    }
}
