/*
 * Checks the units screen through the simulated phone. It covers distances from a fixed device
 * position, the call and route URIs, the map page, denied location permission, refetching units
 * when none are stored, and the alerts shown with no GPS or no network. The last theory calls
 * UnidadesHelper directly, with a distance cache placed in GlobalResources, to show how cached
 * distances are matched to the stored units.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppMovel.Core;
using AppMovel.Data;
using AppMovel.Models;
using AppMovel.Models.ServicoGoogle;
using Pacotes;
using Xunit;

namespace AppMovel.Tests
{
    public class UnidadeTests : TesteComTelefone
    {
        [Fact]
        public void UnidadesMostramDistanciaDaPosicaoLigamTracamRotaEAbremOMapa()
        {
            // The position equals one unit's own coordinates, so that unit shows 0 m and the other
            // two show their distance from it.
            Aparelho.Posicao = (-8.0631, -34.8711);
            var tela = Entrar(Numero("Conheça nossas unidades"));
            Assert.Matches(@"Piedade, Jaboatão .* 13,0 km - Jaboatão", tela);
            Assert.Matches(@"Recife Antigo .* 0 m - Recife", tela);
            Assert.Matches(@"Casa Forte .* 6,0 km - Recife", tela);

            // Ligar and Rota are checked through the URIs the phone recorded, in the order the two
            // actions were entered.
            Entrar(Numero("Ligar"));
            Entrar(Numero("Rota"));
            Assert.Equal(2, Tel.UrisAbertas.Count);
            Assert.StartsWith("tel:", Tel.UrisAbertas[0]);
            Assert.Contains("3000-1003", Tel.UrisAbertas[0]);
            // The route URI carries the coordinates of the Piedade unit, which is listed first.
            Assert.Equal("geo:?q=-8.1720,-34.9150", Tel.UrisAbertas[1]);

            // Choosing a unit by name opens the map page, which lists all three units with address
            // and coordinates.
            tela = Entrar(Numero("Beltalio Recife Antigo"));
            Assert.Contains("== ← Beltalio Recife Antigo ==\nMapa:", tela);
            Assert.Contains("* Beltalio Piedade | Av. Bernardo Vieira de Melo, 2500 - Piedade, Jaboatão dos Guararapes/PE | -8.172, -34.915", tela);
            Assert.Contains("* Beltalio Recife Antigo | Rua do Bom Jesus, 183 - Recife, Recife/PE | -8.0631, -34.8711", tela);
            Assert.Contains("* Beltalio Casa Forte | Av. Dezessete de Agosto, 1200 - Casa Forte, Recife/PE | -8.0335, -34.917", tela);
        }

        [Fact]
        public void NaAbaDeUnidadesComLocalizacaoNegadaOMapaNaoAbre()
        {
            Aparelho.Posicao = (-8.0631, -34.8711);
            // With Location denied, choosing a unit must not open the map, and the units tab stays
            // current with its distances still shown.
            Aparelho.PermissoesNegadas.Add("Location");
            Logar("ana.souza@exemplo.test", "ana123");
            Entrar("2");
            var tela = Entrar(Numero("Beltalio Casa Forte"));
            Assert.DoesNotContain("Mapa:", tela);
            Assert.Contains("[2] Unidades (atual)", tela);
            Assert.Contains("6,0 km - Recife", tela);
        }

        [Fact]
        public void SemUnidadesGuardadasAAbaAsBuscaNoServidorComAsDistancias()
        {
            // Clearing the stored units forces the screen to fetch them from the server, and
            // RegistroDados then records today's access.
            NoLaco(() => { new UnidadeDAO().DeleteAll(); return 0; });
            Aparelho.Posicao = (-8.0631, -34.8711);
            var tela = Entrar(Numero("Conheça nossas unidades"));
            Assert.Matches(@"Piedade, Jaboatão .* 13,0 km - Jaboatão", tela);
            Assert.Equal(3, NoLaco(() => new UnidadeDAO().GetAll().Count));
            Assert.Equal(DateTime.Today, NoLaco(() => new RegistroDadosDAO().First().UltimoAcesso.Date));
        }

        [Fact]
        public void SemGpsAvisaEOfflineAvisaErroDeConexaoEMantemAsUnidades()
        {
            // With no position set, the first visit warns that location is off.
            var tela = Entrar(Numero("Conheça nossas unidades"));
            Assert.Contains("Alerta: Ops!\nAtive a localização do aparelho", tela);
            Entrar("1");
            // Refreshing while offline shows a connection error but keeps all three stored units.
            Aparelho.Offline = true;
            tela = Entrar("atualizar");
            Assert.Contains("Alerta: Erro de Conexão!\nOcorreu um erro de comunicação", tela);
            Assert.All(new[] { "Piedade", "Recife Antigo", "Casa Forte" }, n => Assert.Contains("Beltalio " + n, tela));
            Assert.Equal(3, NoLaco(() => new UnidadeDAO().GetAll().Count));
        }

        // A distância i do cache vai para a unidade i; sem cache, nenhuma e o RegistroDados é apagado
        [Theory]
        [InlineData(null)]
        [InlineData("1 km|2 km|3 km")]
        [InlineData("1 km|2 km")]
        public void AtualizarUnidadesServidorAssociaAsDistanciasDoCachePorIndice(string cache)
        {
            // A null cache means no Distancia at all; otherwise there is one Row with an element
            // per text, so "1 km|2 km" gives two elements and the third unit gets null.
            var textos = cache?.Split('|') ?? new string[0];
            GlobalResources.Current.CacheDistancias = cache == null ? null : new Distancia
            {
                rows = new List<Row> { new Row { elements = textos.Select(t => new Element { distance = new Distance { text = t } }).ToList() } }
            };
            var (nomes, distancias, registro) = NoLaco(() =>
            {
                // A RegistroDados row is saved first so that the null-cache case can show it being
                // deleted.
                new RegistroDadosDAO().Save(new RegistroDados { UltimoAcesso = DateTime.Now });
                new UnidadesHelper().AtualizarUnidadesServidor();
                var guardadas = new UnidadeDAO().GetAll();
                return (guardadas.Select(u => u.Nome), guardadas.Select(u => u.Distancia), new RegistroDadosDAO().First());
            });
            Assert.Equal(new[] { "Beltalio Piedade", "Beltalio Recife Antigo", "Beltalio Casa Forte" }, nomes);
            // The expected distance for unit i is text i when it exists, otherwise null.
            Assert.Equal(Enumerable.Range(0, 3).Select(i => i < textos.Length ? textos[i] : null), distancias);
            Assert.Equal(cache == null, registro == null);
        }
    }
}
