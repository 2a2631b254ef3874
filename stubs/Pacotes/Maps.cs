// Stand-in for the Xamarin.Forms.Maps package (not served by NuGet): a map view that only keeps its region and pins.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MapSpan
    {
        /// <summary>
        /// The two span sizes are dropped here; the real MapSpan keeps them as LatitudeDegrees and
        /// LongitudeDegrees.
        /// </summary>
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees) => Center = center;

        public Position Center { get; }
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
    }

    public class Map : View
    {
        public Map(MapSpan region) => VisibleRegion = region;

        public IList<Pin> Pins { get; } = new List<Pin>();

        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan) => VisibleRegion = mapSpan;
    }
}
