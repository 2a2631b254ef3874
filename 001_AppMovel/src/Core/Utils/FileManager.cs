/*
 * Downloads a result document with the user's Basic credentials and writes it to a local path
 * supplied by the platform's IFileHelper. Success returns that path and 404 returns null. Being
 * offline, a thrown request, a failed write or any other status ends in ConexaoException.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using AppMovel.Core.Exeception;
using AppMovel.Models;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace AppMovel.Core.Utils
{
    public static class FileManager
    {
        /// <summary>
        /// Baixa o resultado com o login do usuário e devolve o caminho do arquivo salvo. Sem
        /// documento no servidor devolve null; offline ou em falha lança ConexaoException.
        /// </summary>
        public static async Task<string> PathResultado(PdfDocEntity pdfDocEntity, Login login)
        {
            if (!CrossConnectivity.Current.IsConnected)
                throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");

            using (var client = Util.CriarCliente(login))
            {
                HttpResponseMessage response;
                try
                {
                    response = await client.GetAsync(pdfDocEntity.Url);
                    if (response.IsSuccessStatusCode)
                    {
                        // The file name comes from the entity, so a later download with the same
                        // name overwrites the earlier file.
                        string caminho = DependencyService.Get<global::Core.IFileHelper>().GetLocalFilePath(pdfDocEntity.FileName);
                        // The write is inside the try, so a disk error is also reported as a
                        // connection problem.
                        File.WriteAllBytes(caminho, await response.Content.ReadAsByteArrayAsync());
                        return caminho;
                    }
                }
                catch (Exception e)
                {
                    Crashes.TrackError(e);
                    throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");
                }

                // Only non-success statuses get here; 404 means the server has no document for
                // this result.
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw new ConexaoException("Ocorreu um erro de comunicação com o servidor.\r\nPor favor verifique a sua conexão e tente novamente mais tarde.");
            }
        }
    }
}
