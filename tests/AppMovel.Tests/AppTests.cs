using System;
using System.Linq;
using AppMovel.Data;
using Core;
using Core.Enums;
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
            Assert.Throws<ArgumentOutOfRangeException>(() => ConfiguracaoFactory.ObterConfiguracao((Laboratorios)999));
        }
    }
}
