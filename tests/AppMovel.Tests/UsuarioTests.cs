/*
 * Checks account handling through the simulated phone: two accounts on one device and switching
 * between them, logout with confirmation that keeps the account stored, and removal of accounts
 * along with their OneSignal tags. It also checks that a gallery photo is resized for the profile,
 * and that cancelling the picker changes nothing. LogarAnaEBruno builds the two-account state used
 * by the first and third tests.
 */
using System;
using System.IO;
using System.Linq;
using AppMovel.Data;
using OneSignalSDK.Xamarin;
using SkiaSharp;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace AppMovel.Tests
{
    public class UsuarioTests : TesteComTelefone
    {
        // Ana entra, e Bruno é adicionado pela aba Usuário e fica ativo
        string LogarAnaEBruno()
        {
            Logar("ana.souza@exemplo.test", "ana123");
            Entrar("3");
            Entrar(Numero("Adicione sua família"));
            // Fields 5 and 6 take the second account's email and password, and entering 7 submits.
            return Entrar("5 bruno.lima@exemplo.test", "6 bruno123", "7");
        }

        [Fact]
        public void DuasContasNoAparelhoTrocamPelaAbaUsuarioEPeloPainelDosAtendimentos()
        {
            var tela = LogarAnaEBruno();
            Assert.Contains("[1] Atendimentos (atual)", tela);
            Assert.Contains("== [4] Bruno Lima", tela);
            // The attendance list must show only the active account's items, which these two
            // numbers tell apart.
            Assert.Contains("5005", tela);
            Assert.DoesNotContain("5001", tela);

            Entrar("3");
            // Choosing the first account on the Usuário tab switches to it and stays on that tab.
            tela = Entrar(Numero("Ana Souza"));
            Assert.Contains("[3] Usuário (atual)", tela);
            Assert.Contains("== Ana Souza ==", tela);
            Assert.Contains("Bruno Lima", tela);
            tela = Entrar("1");
            Assert.Contains("5001", tela);
            Assert.DoesNotContain("5005", tela);

            // The same switch is done the other way, from the account picker on the attendances
            // panel.
            Entrar(Numero("Ana Souza"));
            tela = Entrar(Numero("Bruno Lima"));
            Assert.Contains("== [4] Bruno Lima", tela);
            Assert.Contains("5005", tela);
            Assert.DoesNotContain("5001", tela);
            // Both accounts remain stored as logged in after switching.
            Assert.Equal(2, NoLaco(() => new UsuarioDAO().TodosOsUsuariosLogados().Count));
        }

        [Fact]
        public void SairPedeConfirmacaoMostraOLoginEGuardaAConta()
        {
            Logar("ana.souza@exemplo.test", "ana123");
            Entrar("3");
            var tela = Entrar(Numero("Sair"));
            Assert.Contains("Alerta: Confirmação", tela);
            // Answering Não keeps the session, while Sim further down returns to the login screen
            // with no tabs.
            tela = Entrar("Não");
            Assert.Contains("== Ana Souza ==", tela);
            Entrar(Numero("Sair"));
            tela = Entrar("Sim");
            Assert.Contains("[ ENTRAR ]", tela);
            Assert.DoesNotContain("Abas:", tela);
            // Logout clears the active user but keeps the account in the stored list.
            Assert.Null(NoLaco(() => new UsuarioDAO().GetUsuarioLogado()));
            Assert.Equal("Ana Souza", NoLaco(() => new UsuarioDAO().TodosOsUsuariosLogados().Single().Nome));

            // A senha mudou no servidor desde que a conta foi guardada: entrar com a nova não duplica a conta
            NoLaco(() => new SQLiteConnection((string)Application.Current.Resources["PathDatabase"]).Execute("UPDATE Usuario SET Senha = 'antiga'"));
            // Logging in again must update the stored row instead of adding one, as Single and the
            // new password show.
            Assert.Contains("[1] Atendimentos (atual)", Logar("ana.souza@exemplo.test", "ana123"));
            Assert.Equal("ana123", NoLaco(() => new UsuarioDAO().TodosOsUsuariosLogados().Single().Senha));
        }

        [Fact]
        public void RemoverAContaAtivaDeixaAOutraSoComSuaTagEDepoisVoltaAoLogin()
        {
            // Tags left on the shared OneSignal instance are cleared so the assertions see only
            // this test's tags.
            foreach (var tag in OneSignal.Default.Tags.Keys.ToList())
                OneSignal.Default.DeleteTag(tag);
            LogarAnaEBruno();
            Entrar("3");
            Entrar(Numero("Remover"));
            // Removing the active second account falls back to the first, whose tag is then the
            // only one left.
            var tela = Entrar("Sim");
            Assert.Contains("== Ana Souza ==", tela);
            Assert.Equal("Ana Souza", NoLaco(() => new UsuarioDAO().GetUsuarioLogado().Nome));
            Assert.Equal(new[] { ("ana.souza@exemplo.test", "161") }, OneSignal.Default.Tags.Select(t => (t.Key, t.Value)));

            Entrar(Numero("Remover"));
            // Removing the last account returns to login, with no stored accounts and no tags.
            tela = Entrar("Sim");
            Assert.Contains("[ ENTRAR ]", tela);
            Assert.Empty(NoLaco(() => new UsuarioDAO().TodosOsUsuariosLogados()));
            Assert.Empty(OneSignal.Default.Tags);
        }

        [Fact]
        public void NovaFotoDaGaleriaFicaCom480PixelsDeLarguraECancelarNaoMuda()
        {
            // Writes a 1200x900 PNG into the phone's data folder so the gallery step below can
            // pick it.
            var arquivo = Path.Combine(Tel.PastaDados, "foto.png");
            using (var bitmap = new SKBitmap(1200, 900))
            using (var dados = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                File.WriteAllBytes(arquivo, dados.ToArray());
            Logar("ana.souza@exemplo.test", "ana123");
            Entrar("3");
            Entrar(Numero("Alterar"));
            Entrar(Numero("Escolher da galeria"));
            // An empty answer cancels the picker, so no popup appears and no photo is saved.
            var tela = Entrar("");
            Assert.DoesNotContain("popup", tela);
            Assert.Null(NoLaco(() => new UsuarioDAO().GetUsuarioLogado().FotoPerfil));

            Entrar(Numero("Alterar"));
            tela = Entrar(Numero("Escolher da galeria"));
            Assert.Contains("Galeria", tela);
            tela = Entrar(arquivo);
            Assert.DoesNotContain("popup", tela);
            // The stored photo is Base64, and scaling 1200x900 to a width of 480 keeps the 4:3
            // ratio, which gives a height of 360.
            var foto = NoLaco(() => new UsuarioDAO().GetUsuarioLogado().FotoPerfil);
            using (var salva = SKBitmap.Decode(Convert.FromBase64String(foto)))
                Assert.Equal((480, 360), (salva.Width, salva.Height));
        }
    }
}
