// Stand-in for the ZXing.Net.Mobile package (not served by NuGet): "scans" an image file the phone's user names, decoding its QR code with SkiaSharp and ZXing.Net.
using System.IO;
using System.Threading.Tasks;
using Pacotes;
using SkiaSharp;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public string CancelButtonText { get; set; }
        public string FlashButtonText { get; set; }
        public string TopText { get; set; }

        // Nulo quando não há arquivo, a imagem não abre ou não tem QR Code.
        public async Task<Result> Scan()
        {
            var caminho = (await Aparelho.PedirArquivo("QR Code: caminho da imagem"))?.Trim();
            if (string.IsNullOrEmpty(caminho) || !File.Exists(caminho)) return null;

            using (var lido = SKBitmap.Decode(caminho))
            using (var bgra = lido?.Copy(SKColorType.Bgra8888))
            {
                if (bgra == null) return null;
                var fonte = new RGBLuminanceSource(bgra.Bytes, bgra.Width, bgra.Height, RGBLuminanceSource.BitmapFormat.BGRA32);
                var leitor = new BarcodeReaderGeneric();
                leitor.Options.PossibleFormats = new[] { BarcodeFormat.QR_CODE };
                leitor.Options.TryHarder = true;
                return leitor.Decode(fonte);
            }
        }
    }
}
