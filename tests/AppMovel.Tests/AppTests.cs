/*
 * xUnit tests that start the app on a fresh Telefone for each test, through TesteComTelefone, and
 * check its startup resources and tables, its lab configuration, its value converters, its
 * services while offline and its notification list. App objects are read inside NoLaco, on the
 * app's loop, while Tel.Tela holds the screen drawn once startup finished.
 */
using System;
using System.Linq;
using AppMovel.Core.Services;
using AppMovel.Core.ValueConverters;
using AppMovel.Data;
using AppMovel.Models;
using Core;
using Core.Enums;
using Pacotes;
using Xamarin.Forms;
using Xunit;

namespace AppMovel.Tests
{
    public class AppTests : TesteComTelefone
    {
        [Fact]
        public void IniciaParaBeltalioComRecursosTabelasUnidadesMensagemETelaDeLogin()
        {
            Assert.Equal("161", NoLaco(() => Application.Current.Resources["CodigoPrestador"]));
            Assert.Equal(3, NoLaco(() => new UnidadeDAO().GetAll().Count));
            Assert.Contains("coleta domiciliar", NoLaco(() => new MensagemAppDAO().GetMessage().Mensagem));
            Assert.Contains("[ ENTRAR ]", Tel.Tela);
            Assert.Contains("Conheça nossas unidades", Tel.Tela);
        }

        [Fact]
        public void ConfiguracaoFactoryLancaParaLaboratorioDesconhecido()
        {
            // A cast hands any number to the factory without the name check that
            // Telefone.Laboratorio does, so the factory itself must throw
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => ConfiguracaoFactory.ObterConfiguracao((Laboratorios)999));
        }

        [Theory]
        [InlineData(typeof(NegativoConverter), true, false)]
        [InlineData(typeof(NegativoConverter), false, true)]
        [InlineData(typeof(VisivelConverter), " ", false)]
        [InlineData(typeof(VisivelConverter), "Ana", true)]
        [InlineData(typeof(TrasparenteBadgeConverter), "", "#00FFFFFF")]
        [InlineData(typeof(TrasparenteBadgeConverter), "0", "#00FFFFFF")]
        [InlineData(typeof(TrasparenteBadgeConverter), "2", "#FFFF0000")]
        [InlineData(typeof(VisualizadoConverter), true, "#FF808080")]
        [InlineData(typeof(VisualizadoConverter), false, "#FF333333")]
        [InlineData(typeof(VisualizadoPrincipalConverter), true, "#FF808080")]
        [InlineData(typeof(VisualizadoPrincipalConverter), false, "CorPrincipal")]
        public void ConversoresDaoOValorDaTela(Type tipo, object valor, object esperado)
        {
            // The converter runs and the CorPrincipal resource is read in one call on the loop;
            // only a Color result is compared by hex, so red gives #FFFF0000, while a bool result
            // is compared as it is.
            var (r, principal) = NoLaco(() => (((IValueConverter)Activator.CreateInstance(tipo)).Convert(valor, null, null, null),
                (Color)Application.Current.Resources["CorPrincipal"]));
            // The text CorPrincipal in the data is replaced by the hex of the app's own resource
            // color, so that case holds whatever color the lab sets.
            Assert.Equal(esperado as string == "CorPrincipal" ? principal.ToHex() : esperado, r is Color c ? c.ToHex() : r);
        }

        [Fact]
        public void UnidadesEMensagemDaoNuloOffline()
        {
            // The base class sets Offline back to false before each test, so this affects only
            // this test.
            Aparelho.Offline = true;
            Assert.Null(NoLaco(() => new UnidadesService().GetAll()));
            Assert.Null(NoLaco(() => new MensagensService().GetMessage()));
        }

        [Fact]
        public void ListarNotificacoesLeIdTituloConteudoEDados()
        {
            var esperado = new[] { "", "700101 ana.souza", "700201 ana.souza", "700501 bruno.lima", "700601 carla.dias" };
            var lista = NoLaco(() => new NotificacaoService().ListarNotificacoes(new Login("ana.souza@exemplo.test", "ana123", "161")));
            Assert.NotEmpty(lista);
            Assert.All(lista, n =>
            {
                Assert.StartsWith("0c1d2e3f-0000-4000-8000-00000000000", n.NotificationId);
                // The id's last digit indexes esperado: an id ending in 2 must carry localizador
                // 700201 and the third entry's user before the @; every notification must also
                // have Visao 1.
                Assert.Equal(esperado[n.NotificationId.Last() - '0'], $"{n.LocalizadorExecucao} {n.UserName.Split('@')[0]}");
                Assert.StartsWith("Resultado", n.Titulo);
                Assert.Contains($"atendimento {n.LocalizadorExecucao}", n.Mensagem);
                Assert.Equal("1", n.Visao);
            });
        }
    }
}
