// Stand-in for the Xamarin.Plugin.ImageEdit package (not served by NuGet): decodes, resizes and encodes PNG for real with SkiaSharp.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.ImageEdit.Abstractions;
using SkiaSharp;

namespace Plugin.ImageEdit
{
    public static class CrossImageEdit
    {
        public static EditorDeImagem Current { get; } = new EditorDeImagem();
    }

    public class EditorDeImagem
    {
        public Task<IEditableImage> CreateImageAsync(Stream stream)
        {
            var bitmap = SKBitmap.Decode(stream) ?? throw new ArgumentException("Imagem inválida");
            return Task.FromResult<IEditableImage>(new ImagemEditavel(bitmap));
        }
    }

    internal class ImagemEditavel : IEditableImage
    {
        private SKBitmap bitmap;

        public ImagemEditavel(SKBitmap bitmap) => this.bitmap = bitmap;

        // Altera a própria imagem, mantendo as proporções.
        public IEditableImage Resize(int width)
        {
            var altura = Math.Max(1, (int)Math.Round((double)bitmap.Height * width / bitmap.Width));
            var nova = bitmap.Resize(new SKImageInfo(width, altura), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
            bitmap.Dispose();
            bitmap = nova;
            return this;
        }

        public byte[] ToPng()
        {
            using (var dados = bitmap.Encode(SKEncodedImageFormat.Png, 100))
            {
                return dados.ToArray();
            }
        }
    }
}

namespace Plugin.ImageEdit.Abstractions
{
    /// <summary>
    /// Only Resize and ToPng are declared here; the real interface also offers cropping, rotation
    /// and JPEG output.
    /// </summary>
    public interface IEditableImage
    {
        IEditableImage Resize(int width);
        byte[] ToPng();
    }
}
