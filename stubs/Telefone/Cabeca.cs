// Stands in for the Android head's part (003_BeltalioDroid): the platform services that the head
// registers in DependencyService (IFileHelper, IShare) and the system's answer to Device.OpenUri.
using System;
using System.IO;
using System.Threading.Tasks;
using Core;
using Xamarin.Forms;

namespace Telefone
{
    // Arquivos do app: tudo na pasta de dados do telefone.
    public sealed class ArquivosAparelho : IFileHelper
    {
        public string GetLocalFilePath(string filename) => Caminho(filename);
        public string GetPersonalFilePath(string filename) => Caminho(filename);

        static string Caminho(string nome)
        {
            var pasta = Telefone.Atual?.PastaDados ?? Path.GetTempPath();
            Directory.CreateDirectory(pasta);
            return Path.Combine(pasta, nome);
        }
    }

    // Compartilhar: mostra o que seria compartilhado e guarda.
    public sealed class CompartilharAparelho : IShare
    {
        public Task Show(string title, string message, string filePath)
        {
            Telefone.Atual?.Compartilhados.Add((title, message, filePath));
            Cabeca.Avisar($"Compartilhar: {title} | {message} | {filePath}");
            return Task.CompletedTask;
        }
    }

    static class Cabeca
    {
        public static void Registrar()
        {
            DependencyService.Register<IFileHelper, ArquivosAparelho>();
            DependencyService.Register<IShare, CompartilharAparelho>();
        }

        public static void AbrirUri(Uri uri)
        {
            Telefone.Atual?.UrisAbertas.Add(uri.ToString());
            Avisar("Abrir: " + uri);
        }

        public static void Avisar(string texto)
        {
            if (Telefone.Atual != null)
                Telefone.Atual.Avisar(texto);
            else
                Console.Error.WriteLine(texto);
        }
    }
}
