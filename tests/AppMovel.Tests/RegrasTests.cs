/*
 * Unit checks, without the simulated phone, of the Util helpers and of GeographicLocation text.
 * They cover deserializing client search XML and the exception message for malformed input,
 * building the distance-matrix URL, a Base64 round trip, and degree-minute-second formatting with
 * hemispheres.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using AppMovel.Core;
using AppMovel.Models;
using AppMovel.Models.ServicoPulse;
using Core;
using Plugin.Geolocator.Abstractions;
using Xunit;

namespace AppMovel.Tests
{
    public class RegrasTests
    {
        [Fact]
        public void UtilLeOXmlDosClientesMontaAUrlDoGoogleEConverteBase64()
        {
            var xml = "<buscaRetorno><clientes><cliente><localizador>100003</localizador><nome>Carla Dias</nome>"
                + "<dataNascimento>22/11/1950</dataNascimento></cliente><cliente><nome>Ana Souza</nome></cliente></clientes></buscaRetorno>";
            // The second argument is the text that goes into the exception message, as the
            // malformed case below shows.
            var cliente = ((BuscaRetorno)Util.XMLToObject(xml, xml, typeof(BuscaRetorno))).Clientes.Cliente;
            Assert.Equal(2, cliente.Count);
            // The second client has missing fields but still counts, and only the first client is
            // checked field by field.
            Assert.Equal(("100003", "Carla Dias", "22/11/1950"), (cliente[0].Localizador, cliente[0].Nome, cliente[0].DataNascimento));
            var e = Assert.Throws<InvalidOperationException>(() => Util.XMLToObject("<buscaRetorno>", "original", typeof(BuscaRetorno)));
            Assert.Equal("XML inválido: original", e.Message);

            // pt-BR formats decimals with commas, yet the URL must keep points, and the spaces
            // around the second unit's values are trimmed.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            var unidades = new ObservableCollection<Unidade>
            {
                new Unidade { Latitude = "-8.1720", Longitude = "-34.9150" },
                new Unidade { Latitude = " -8.0631", Longitude = "-34.8711 " }
            };
            Assert.Equal("https://maps.googleapis.com/maps/api/distancematrix/json?units=metric&origins=-8.05,-34.9"
                + "&destinations=-8.1720,-34.9150|-8.0631,-34.8711", Util.BuildUriGoogleMatrix(new Position(-8.05, -34.9), unidades));

            // Includes 0 and 255 to cover both ends of the byte range.
            var bytes = new byte[] { 0, 137, 80, 78, 71, 255 };
            Assert.Equal(bytes, Util.Base64ToBytes(Util.BytesToBase64(bytes)));
        }

        /// <summary>
        /// The cases cover seconds rounding up into a whole degree, a longitude of 190 wrapping to
        /// 170 W, and a latitude of -95 clamped to 90 S.
        /// </summary>
        [Theory]
        [InlineData(-8.0631, -34.8711, "8°3′47″S 34°52′16″W")]
        [InlineData(10.99999, 0.5, "11°0′0″N 0°30′0″E")]
        [InlineData(90, 190, "90°0′0″N 170°0′0″W")]
        [InlineData(-95, 180, "90°0′0″S 180°0′0″E")]
        public void GeographicLocationEscreveGrausMinutosSegundosEHemisferio(double latitude, double longitude, string texto)
        {
            Assert.Equal(texto, new GeographicLocation(latitude, longitude).ToString());
        }
    }
}
