/*
 * xUnit tests for a doctor login: the Pacientes tab with its name search and a patient's results,
 * the alert that search gives offline, and which tab MainMenu opens for each TituloView under the
 * app's Visao resource.
 */
using AppMovel.Core.Enums;
using AppMovel.Models;
using AppMovel.Views;
using Pacotes;
using Xamarin.Forms;
using Xunit;

namespace AppMovel.Tests
{
    public class MedicoTests : TesteComTelefone
    {
        [Fact]
        public void MedicoEntraEmPacientesBuscaPeloNomeEAbreOResultadoDeUmAtendimentoDoPaciente()
        {
            var tela = Logar("dr.paulo@exemplo.test", "medico123");
            Assert.Contains("Abas: [1] Pacientes (atual) | [2] Atendimentos | [3] Unidades | [4] Usuário", tela);

            // 6 runs the search; with the field empty every patient is listed, numbered from 7.
            tela = Entrar("6");
            Assert.Contains("Lista:\n  [7] Ana Souza 12/03/1985\n  [8] Bruno Lima 05/07/2012\n  [9] Carla Dias 22/11/1950\n", tela);
            // 5 s types s into the search field, and the list keeps only the two names that
            // contain s.
            tela = Entrar("5 s", "6");
            Assert.Contains("Lista:\n  [7] Ana Souza 12/03/1985\n  [8] Carla Dias 22/11/1950\n", tela);

            tela = Entrar(Numero("Carla Dias"));
            // Each row takes two numbers, the row and its {Info} icon, so the patient's two
            // executions use 5 to 8 and nothing gets 9.
            Assert.Contains("== ← Carla Dias ==\nLista:\n  [5] Paulo Mendes 03/11/2026 5006 [6] {Info}\n  [7] Paulo Mendes 03/11/2026 5006 [8] {Info}\n", tela);
            Assert.DoesNotContain("[9]", tela);

            tela = Entrar("5");
            Assert.Contains("== ← Resultado ==", tela);
            Assert.Contains("| Paciente: Carla Dias", tela);
            Assert.Contains("| Atendimento: 700601", tela);
        }

        [Fact]
        public void BuscaDePacientesOfflineAvisaErroDeConexao()
        {
            Logar("dr.paulo@exemplo.test", "medico123");
            Aparelho.Offline = true;
            var tela = Entrar("6");
            Assert.Contains("Alerta: Erro de Conexão\nOcorreu um erro de comunicação", tela);
            Assert.DoesNotContain("popup", tela);
            Assert.Contains("Lista: (vazia)", tela);
        }

        // Para o médico a aba Pacientes vem primeiro: os valores diferentes de zero andam uma aba
        [Theory]
        [InlineData("1", TituloView.Atendimentos, "Atendimentos")]
        [InlineData("1", TituloView.Unidades, "Unidades")]
        [InlineData("1", TituloView.Usuarios, "Usuário")]
        [InlineData("2", TituloView.Atendimentos, "Pacientes")]
        [InlineData("2", TituloView.Unidades, "Unidades")]
        [InlineData("2", TituloView.Usuarios, "Usuário")]
        [InlineData("2", (TituloView)9, "Pacientes")]
        public void RedirectAbreAAbaDoTituloViewConformeAVisao(string visao, TituloView titulo, string aba)
        {
            // Visao is set on the loop before MainMenu is built, as the tab it opens depends on
            // it; with visao 2 a TituloView outside the named values, such as 9, gives Pacientes.
            Assert.Equal(aba, NoLaco(() =>
            {
                Application.Current.Resources["Visao"] = visao;
                return new MainMenu(new MenuViewModel { TituloView = titulo }).CurrentPage.Title;
            }));
        }
    }
}
