// Stand-in for the Xam.Plugin.Media package (not served by NuGet): camera and gallery ask the phone's user for an image path (Aparelho.PedirArquivo).
using System;
using System.IO;
using System.Threading.Tasks;
using Pacotes;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Midia Current { get; } = new Midia();
    }

    public class Midia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Pedir("Câmera: caminho da foto");

        public Task<MediaFile> PickPhotoAsync() => Pedir("Galeria: caminho da imagem");

        // Caminho vazio ou nulo: o usuário cancelou.
        private static async Task<MediaFile> Pedir(string pergunta)
        {
            var caminho = await Aparelho.PedirArquivo(pergunta);
            return string.IsNullOrWhiteSpace(caminho) ? null : new MediaFile(caminho.Trim());
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Name { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }
}
