/*
 * xUnit tests that log in as a patient through the Telefone screen and drive the list of
 * atendimentos, their details, the result PDF, sharing and the error alerts by typed lines; two
 * more call private AtendimentoService methods by reflection to check the query URL and how orders
 * become rows. Numero finds a row's number on the current screen, and Info adds one to it because
 * each row's {Info} icon takes the number right after the row's own. Alerts are drawn at the
 * bottom of Tel.Tela, and the next line, here 1, answers them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AppMovel.Core.Filter;
using AppMovel.Core.Services;
using AppMovel.Models;
using AppMovel.Models.ServicoPulse.Pedido;
using Pacotes;
using Xunit;

namespace AppMovel.Tests
{
    public class AtendimentoTests : TesteComTelefone
    {
        const string Ana = "ana.souza@exemplo.test";

        // O ícone {Info} da linha
        string Info(string texto) => (int.Parse(Numero(texto)) + 1).ToString();

        [Fact]
        public void ListaOsAtendimentosDaUsuariaEAbreOResultadoEmPdf()
        {
            var tela = Logar(Ana, "ana123");
            // The regex keeps the text after a row's "] " up to its " [n] {Info}", so the row
            // number and the Info number are left out; rows must appear in this order.
            Assert.Equal(new[] { "Paulo Mendes 12/08/2026 5001", "Marta Reis 12/08/2026 5001", "Marta Reis 05/10/2026 5002", "Paulo Mendes 20/11/2026 5003" },
                Regex.Matches(tela, @"\] (.+) \[\d+\] \{Info\}").Select(m => m.Groups[1].Value));

            // Tapping the row itself, not its Info icon, downloads the result, named after the
            // execution's localizador inside PastaDados.
            tela = Entrar(Numero("Paulo Mendes 12/08/2026"));
            Assert.Contains("PDF: " + Path.Combine(Tel.PastaDados, "700101.pdf"), tela);
            Assert.Contains("| Atendimento: 700101", tela);
            Assert.Contains("| Hemograma Completo: Pronto", tela);
            Assert.Contains("| Glicose: Pronto", tela);
        }

        [Fact]
        public void SemRedeAoAtualizarAvisaEMantemALista()
        {
            Logar(Ana, "ana123");
            // Going offline only after login keeps the list already loaded; atualizar then starts
            // that list's pull-to-refresh, which fails with the alert.
            Aparelho.Offline = true;
            var tela = Entrar("atualizar");
            Assert.Contains("Alerta: Ops!\nOcorreu um erro durante a comunicação com o servidor.", tela);
            // Answering the alert with 1 must leave the earlier rows on screen.
            Assert.Contains("Paulo Mendes 20/11/2026 5003", Entrar("1"));
        }

        [Fact]
        public void AtendimentoEmAndamentoAvisaENaoBaixa()
        {
            Logar(Ana, "ana123");
            // A row whose exams are not ready gives an alert instead of a download.
            var tela = Entrar(Numero("20/11/2026 5003"));
            Assert.Contains("Alerta: Atendimento em andamento\nAinda não existem exames prontos nesse atendimento", tela);
            // Once the alert is answered, no Resultado page opens and no PDF for that localizador
            // was written.
            Assert.DoesNotContain("Resultado", Entrar("1"));
            Assert.False(File.Exists(Path.Combine(Tel.PastaDados, "700301.pdf")));
        }

        // Um resultado de outro paciente (o servidor responde 404) ou sem rede
        [Theory]
        [InlineData("700501", false, "O resultado desse atendimento ainda não está disponível.")]
        [InlineData("700101", true, "Ocorreu um erro durante a comunicação com o servidor.")]
        public void ResultadoRecusadoOuSemRedeAvisaEVoltaParaOsAtendimentos(string localizador, bool offline, string aviso)
        {
            Logar(Ana, "ana123");
            Aparelho.Offline = offline;
            // push sends a notification tap with this localizador and user, visao 1 by default;
            // the first case asks for another patient's result, the second for the user's own
            // while offline.
            var tela = Entrar($"push {localizador} {Ana}");
            Assert.Contains(aviso, tela);
            // Answering the alert leaves the Atendimentos tab current, with its rows and no
            // Resultado page.
            tela = Entrar("1");
            Assert.Contains("[1] Atendimentos (atual)", tela);
            Assert.Contains("Paulo Mendes 12/08/2026 5001", tela);
            Assert.DoesNotContain("Resultado", tela);
        }

        [Fact]
        public void DetalhesMostramProcedimentosEStatusESoOferecemResultadoQuandoHaExamePronto()
        {
            Logar(Ana, "ana123");
            // The details page is titled with the row's code; its toolbar shows Resultado and
            // Compartilhar here, while the 5003 case below, with no ready exam, has no Barra line
            // at all.
            var tela = Entrar(Info("5002"));
            Assert.Contains("== ← 5002 ==", tela);
            Assert.Contains("Barra: [1] Resultado  [2] Compartilhar", tela);
            Assert.Contains("3 Exame(s) Solicitado(s)", tela);
            Assert.Contains("Creatinina Pronto", tela);
            Assert.Contains("TSH Em andamento", tela);
            Assert.Contains("Tiroxina Livre Restrito", tela);

            // voltar pops the details page so the list's numbers are on screen again for Info.
            Entrar("voltar");
            tela = Entrar(Info("5003"));
            Assert.Contains("== ← 5003 ==", tela);
            Assert.Contains("Urina Tipo I Não coletado", tela);
            Assert.DoesNotContain("Barra:", tela);
        }

        [Theory]
        [InlineData(13, true, true)]
        [InlineData(12, false, true)]
        [InlineData(12, true, false)]
        public void CompartilharBaixaOResultadoEEntregaAoAndroid(int versao, bool negar, bool compartilha)
        {
            // Cases: Android 13 shares even with Storage denied, Android 12 shares when Storage is
            // granted, and Android 12 with Storage denied shares nothing.
            Aparelho.VersaoAndroid = versao;
            if (negar) Aparelho.PermissoesNegadas.Add("Storage");
            Logar(Ana, "ana123");
            // Info opens the details page and 2 taps its Compartilhar toolbar item.
            Entrar(Info("Paulo Mendes 12/08/2026"), "2");
            var arquivo = Path.Combine(Tel.PastaDados, "700101.pdf");
            if (!compartilha)
            {
                Assert.Empty(Tel.Compartilhados);
                return;
            }
            Assert.Equal(("Compartilhar", "Compartilhar Resultado", arquivo), Assert.Single(Tel.Compartilhados));
            // The shared file must be the downloaded PDF, so it starts with the %PDF header.
            Assert.StartsWith("%PDF", File.ReadAllText(arquivo));
        }

        [Theory]
        [InlineData(null, null, null, null, null, "?visao=1&prestadorId=161")]
        [InlineData(null, "2", "9305", "100003", null, "?visao=2&prestadorId=9305&localizadorCliente=100003")]
        [InlineData("1", "2", null, null, "2024-02-10", "?visao=1&prestadorId=161&dataInicial=01/02/2024&dataFinal=29/02/2024")]
        [InlineData(" ", "", null, null, "2026-04-30", "?visao=1&prestadorId=161&dataInicial=01/04/2026&dataFinal=30/04/2026")]
        public void UrlDosAtendimentos(string visao, string visaoUsuario, string prestador, string cliente, string data, string consulta)
        {
            // With DateTime.MinValue the expected URL has no dates; a date spans its whole month,
            // so 2024-02-10 gives 01/02/2024 to 29/02/2024. The filter's Visao 1 wins over the
            // user's 2 in case 3; when the filter's is null the user's 2 is used, and a blank
            // filter with an empty user gives 1.
            var filtro = new AtendimentoFilter
            {
                Usuario = new Usuario { Visao = visaoUsuario }, Visao = visao, PrestadorId = prestador, LocalizadorCliente = cliente,
                DataAtendimento = data == null ? DateTime.MinValue : DateTime.Parse(data)
            };
            var url = NoLaco(() =>
            {
                var servico = new AtendimentoService();
                // GetUrlFinal is private, so it is reached by reflection, with the service created
                // on the loop.
                return (Uri)typeof(AtendimentoService).GetMethod("GetUrlFinal", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(servico, new object[] { filtro });
            });
            Assert.Equal("https://www.servicos-laudos.example/app/Atendimentos" + consulta, url.ToString());
        }

        [Fact]
        public void UmaLinhaPorExecucaoComONomeDoClienteDaExecucaoNaFaltaDoPedido()
        {
            // Every execution here is marked complete and carries its own client name, so only the
            // order's data decides the rows.
            ExecucaoApp Execucao(string loc, string cliente) => new ExecucaoApp { Localizador = loc, Completo = "S", Cliente = new ClienteApp { Nome = cliente } };
            var pedidos = new List<PedidoApp>
            {
                new PedidoApp { Codigo = 1, Cliente = new ClienteApp { Nome = " " }, DataAtendimento = new DateTime(2026, 3, 4),
                    Execucoes = new List<ExecucaoApp> { Execucao("11", "Zeca"), Execucao("12", "Zeca") } },
                new PedidoApp { Codigo = 2, Cliente = new ClienteApp { Nome = "Bia" }, Execucoes = new List<ExecucaoApp>() },
                new PedidoApp { Codigo = 3, Cliente = new ClienteApp { Nome = "Caio" }, Execucoes = new List<ExecucaoApp> { Execucao("31", "Outro") } }
            };
            // GetAtendimentos is private and static and takes the orders and the filter. Expected:
            // one row per execution; order 1's blank client name gives way to the execution's,
            // order 2 with no executions gives no row, order 3 keeps its own name over the
            // execution's, and its unset date prints empty, hence the double space; Visao 2 comes
            // from the user.
            var lista = ((IEnumerable<Atendimento>)typeof(AtendimentoService).GetMethod("GetAtendimentos", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { pedidos, new AtendimentoFilter { Usuario = new Usuario { Visao = "2" } } })).ToList();
            Assert.Equal(new[] { "11 Zeca 1 04/03/2026 2", "12 Zeca 1 04/03/2026 2", "31 Caio 3  2" },
                lista.Select(a => $"{a.Localizador} {a.NomeCliente} {a.Codigo} {a.DataAtendimento} {a.Visao}"));
        }
    }
}
