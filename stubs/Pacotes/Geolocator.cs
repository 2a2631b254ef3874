// Stand-in for the Xam.Plugin.Geolocator package (not served by NuGet): the position is Aparelho.Posicao; null means the GPS is off.
using System;
using System.Threading.Tasks;
using Pacotes;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Geolocalizador Current { get; } = new Geolocalizador();
    }

    public class Geolocalizador
    {
        /// <summary>
        /// This is always true here, while the real plugin reports whether the device has location
        /// hardware.
        /// </summary>
        public bool IsGeolocationAvailable => true;

        public bool IsGeolocationEnabled => Aparelho.Posicao != null;

        public Task<Position> GetPositionAsync()
        {
            var posicao = Aparelho.Posicao ?? throw new InvalidOperationException("Geolocalização desligada");
            return Task.FromResult(new Position(posicao.Latitude, posicao.Longitude));
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position() { }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
