/*
 * Drives the app through a simulated phone to check notifications: syncing only the logged-in
 * account's items, the badge that opens the list, reading, removal with and without network, and
 * push messages opened with or without a session. Each test reads the screen text returned by
 * Entrar and checks the local store through NoLaco, which runs its lambda and hands the result
 * back to the test. Two tests dispose Tel and log in again on a new Telefone, so what the second
 * phone shows has to survive the first one being closed.
 */
using System.Collections.Generic;
using System.Linq;
using AppMovel.Data;
using AppMovel.Models;
using OneSignalSDK.Xamarin;
using Pacotes;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace AppMovel.Tests
{
    // O servidor guarda lida/removida durante toda a execução: cada teste usa as notificações de um usuário
    public class NotificacaoTests : TesteComTelefone
    {
        [Fact]
        public void SincronizaSoAsDaContaLogadaEOSeloAbreALista()
        {
            // The two after [5] matches the two notifications this account keeps locally, as the
            // next lines check.
            Assert.Contains("== [4] Ana Souza [5] 2 ==", Logar("ana.souza@exemplo.test", "ana123"));
            // Reads the Notificacao table directly from the database path in the app resources,
            // bypassing the DAO, so rows stored for other accounts would show up here.
            var guardadas = NoLaco(() => new SQLiteConnection((string)Application.Current.Resources["PathDatabase"]).Table<Notificacao>().ToList());
            // Ordering the locators keeps the check independent of insertion order.
            Assert.Equal(new[] { "700101", "700201" }, guardadas.Select(n => n.LocalizadorExecucao).OrderBy(l => l));

            // Entering 5 follows the badge and must land on the notifications list, showing both
            // items.
            var tela = Entrar("5");
            Assert.Contains("== ← Notificações ==", tela);
            Assert.Contains("Resultado parcial Parte do atendimento 700201 já está pronta.", tela);
            Assert.Contains("Resultado disponível O resultado do atendimento 700101 está pronto.", tela);
        }

        [Fact]
        public void LerMarcaLidaAquiENoServidorEAbreOResultado()
        {
            // Before anything is opened, the count after [5] is 1.
            Assert.Contains("Bruno Lima [5] 1 ==", Logar("bruno.lima@exemplo.test", "bruno123"));
            Entrar("5");
            // Numero gives the on-screen number of the entry that mentions the attendance, and
            // opening it shows that result.
            var tela = Entrar(Numero("atendimento 700501"));
            Assert.Contains("| Atendimento: 700501", tela);
            // Opening the entry marks the single local copy as read.
            Assert.True(NoLaco(() => new NotificacaoDAO().Listartodas().Single().Lida));
            // Going back twice returns to the header, where the count has dropped to 0.
            Assert.Contains("Bruno Lima [5] 0 ==", Entrar("voltar", "voltar"));

            // The first phone is closed before a new one logs in, so the read flag seen there must
            // hold on the new phone.
            Tel.Dispose();
            using var outro = new Telefone.Telefone();
            // Each line types into a numbered field, and entering 3 submits the login.
            new[] { "1 bruno.lima@exemplo.test", "2 bruno123" }.ToList().ForEach(l => outro.Entrar(l));
            Assert.Contains("Bruno Lima [5] 0 ==", outro.Entrar("3"));
            Assert.True(outro.NoLaco(() => new NotificacaoDAO().Listartodas().Single().Lida));
        }

        [Fact]
        public void RemoverApagaNoServidorEAquiESemRedeAvisaEMantem()
        {
            Logar("carla.dias@exemplo.test", "carla123");
            Entrar("5");
            // The remove control sits two positions after the entry's own number; for example, if
            // the entry is 4, remove is 6.
            var remover = (int.Parse(Numero("atendimento 700601")) + 2).ToString();
            // With the network off, removal raises an alert, and the notification stays both on
            // screen and in the local table.
            Aparelho.Offline = true;
            Assert.Contains("Alerta: Ouvi um problema ao tentar remover essa notificação!", Entrar(remover));
            Assert.Contains("700601", Entrar("1"));
            Assert.Single(NoLaco(() => new NotificacaoDAO().Listartodas()));

            // The same control online removes the entry from the screen and from the local table,
            // and the badge returns to 0.
            Aparelho.Offline = false;
            var tela = Entrar(remover);
            Assert.DoesNotContain("700601", tela);
            Assert.Empty(NoLaco(() => new NotificacaoDAO().Listartodas()));
            Assert.Contains("Carla Dias [5] 0 ==", Entrar("voltar"));

            // The removal must still hold on a freshly opened phone after logging in again.
            Tel.Dispose();
            using var outro = new Telefone.Telefone();
            new[] { "1 carla.dias@exemplo.test", "2 carla123", "3" }.ToList().ForEach(l => outro.Entrar(l));
            Assert.DoesNotContain("700601", outro.Entrar("5"));
        }

        [Fact]
        public void PushDaContaLogadaAbreOResultadoGuardaANotificacaoENaoReabreDepois()
        {
            Logar("ana.souza@exemplo.test", "ana123");
            // The push command carries a locator and a user name, and with that account logged in
            // it opens the result directly.
            var tela = Entrar("push 700101 ana.souza@exemplo.test");
            Assert.Contains("== ← Resultado ==", tela);
            Assert.Contains("| Atendimento: 700101", tela);
            // The push is stored as its own notification, found by its message text, and it is
            // already marked read because it was opened.
            var push = NoLaco(() => new NotificacaoDAO().Listartodas().Single(n => n.Mensagem == "O resultado do seu atendimento está disponível."));
            Assert.Equal(("700101", true), (push.LocalizadorExecucao, push.Lida));

            // Goes back to tab 4 and logs a second account in through the add-family form; the
            // earlier push must not reopen a result for that account.
            Entrar("voltar", "4");
            Entrar(Numero("Adicione sua família"));
            Entrar($"{Numero("E-mail")} bruno.lima@exemplo.test", $"{Numero("Senha")} bruno123");
            tela = Entrar(Numero("ENTRAR"));
            Assert.Contains("== [4] Bruno Lima", tela);
            Assert.DoesNotContain("Resultado", tela);
        }

        [Fact]
        public void PushDeUmaNotificacaoJaSincronizadaNaoADuplica()
        {
            Logar("ana.souza@exemplo.test", "ana123");
            // The payload uses the keys the push handler receives: the attendance locator and the
            // user name.
            var dados = new Dictionary<string, object> { { "localizador_atendimento", "700101" }, { "user_name", "ana.souza@exemplo.test" } };
            NoLaco(() =>
            {
                // Saving a row with the same NotificationId first stands for a notification that
                // was synced before the push is opened.
                new NotificacaoDAO().OneSignalSave(new Notificacao { NotificationId = "sincronizada", UserName = "ana.souza@exemplo.test", LocalizadorExecucao = "700101" });
                OneSignal.Default.AbrirNotificacao("sincronizada", "Resultado disponível", "O resultado do seu atendimento está disponível.", dados);
                return 0;
            });
            // Single fails if opening the push added a second row with this id, and the existing
            // row must now be read.
            Assert.True(NoLaco(() => new NotificacaoDAO().Listartodas().Single(n => n.NotificationId == "sincronizada").Lida));
        }

        [Fact]
        public void PushSemNinguemLogadoPedeLogin()
        {
            // With no session, the push shows a login prompt instead of a result, and no PDF line
            // appears.
            var tela = Entrar("push 700101 ana.souza@exemplo.test");
            Assert.Contains("Para visualizar essa mensagem, é necessario relaizar login!", tela);
            Assert.DoesNotContain("PDF:", tela);
        }
    }
}
