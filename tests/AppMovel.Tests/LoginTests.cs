/*
 * xUnit tests of the login screen through the Telefone: password login, wrong, blank and offline
 * attempts, decoding of the Base64 user:password text a QR code holds, login by picking a QR image
 * file, and the link to the units page. The form's items are typed as in Logar: 1 user, 2
 * password, 3 ENTRAR, with 4 opening the QR file request.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using AppMovel.Core.Exeception;
using AppMovel.Data;
using AppMovel.ViewModels;
using Pacotes;
using SkiaSharp;
using Xunit;
using ZXing;
using ZXing.Common;

namespace AppMovel.Tests
{
    public class LoginTests : TesteComTelefone
    {
        static string Base64(string texto) => Convert.ToBase64String(Encoding.UTF8.GetBytes(texto));

        [Fact]
        public void EntraComASenhaCertaNaAbaDeAtendimentos()
        {
            var tela = Logar("ana.souza@exemplo.test", "ana123");
            Assert.Contains("[1] Atendimentos (atual)", tela);
            Assert.Contains("Paulo Mendes 12/08/2026 5001", tela);
            Assert.Contains("Marta Reis 05/10/2026 5002", tela);
        }

        [Theory]
        [InlineData("2 errada", false, "Login ou Senha incorretos")]
        [InlineData("", false, "Informe o e-mail ou localizador e a senha.")]
        [InlineData("2 ana123", true, "Ocorreu um erro de comunicação com o servidor.")]
        public void LoginErradoEmBrancoOuOfflineAlertaENaoEntra(string senha, bool offline, string mensagem)
        {
            Aparelho.Offline = offline;
            // An empty line changes nothing on screen, so the blank case submits with no password
            // typed.
            var tela = Entrar("1 ana.souza@exemplo.test", senha, "3");
            Assert.Contains($"Alerta: Erro de Autenticação\n{mensagem}", tela);
            // 1 answers the alert; the form stays, ENTRAR still item 3, and no user is stored.
            tela = Entrar("1");
            Assert.Contains("[3] [ ENTRAR ]\n", tela);
            Assert.Null(NoLaco(() => new UsuarioDAO().GetUsuarioLogado()));
        }

        [Fact]
        public void LoginDecodeLeUsuarioESenhaDoLaboratorio()
        {
            // Only the first colon splits user from password, so the password keeps its own colon;
            // the prestador code comes out as 161, the lab's CodigoPrestador.
            var login = NoLaco(() => new LoginViewModel().LoginDecode(Base64("ana.souza@exemplo.test:ana:123")));
            Assert.Equal(("ana.souza@exemplo.test", "ana:123", "161"), (login.UserName, login.Senha, login.CodigoPrestador));
        }

        [Theory]
        [InlineData("não é base64")]
        [InlineData("YW5hMTIz")]
        [InlineData("YW5hOg==")]
        public void LoginDecodeLancaParaQrCodeInvalido(string texto)
        {
            // Each input must fail: text that is not Base64 and two Base64 texts the decoder
            // rejects.
            Assert.Throws<QrCodeInvalidoException>(() => NoLaco(() => new LoginViewModel().LoginDecode(texto)));
        }

        [Fact]
        public void EntraPeloQrCodeDoComprovante()
        {
            // The QR holds the Base64 of user:password; ZXing's pixel bytes are copied into a
            // Bgra8888 bitmap of the same size and saved as PNG in the phone's data folder.
            var px = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 200, Height = 200 } }
                .Write(Base64("ana.souza@exemplo.test:ana123"));
            var caminho = Path.Combine(Tel.PastaDados, "qr.png");
            using (var bmp = new SKBitmap(new SKImageInfo(px.Width, px.Height, SKColorType.Bgra8888)))
            {
                Marshal.Copy(px.Pixels, 0, bmp.GetPixels(), px.Pixels.Length);
                File.WriteAllBytes(caminho, bmp.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            // 4 opens the file request, and the next line, the path, answers it in place of a
            // picker.
            var tela = Entrar("4", caminho);
            Assert.Contains("[1] Atendimentos (atual)", tela);
            Assert.Contains("Paulo Mendes 12/08/2026 5001", tela);
        }

        [Fact]
        public void ConhecaNossasUnidadesAbreAsUnidades()
        {
            var tela = Entrar(Numero("Conheça nossas unidades"));
            Assert.Contains("== ← Unidades ==", tela);
            Assert.Contains("Beltalio Casa Forte", tela);
        }
    }
}
