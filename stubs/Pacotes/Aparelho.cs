// The device's settings, shared by the package stand-ins of this folder: the phone stand-in
// (stubs/Telefone) sets them from its command line, and a test may set them too.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pacotes
{
    public static class Aparelho
    {
        // Switched off by the phone stand-in or a test; else the machine's network state counts.
        public static bool Offline { get; set; }

        // GPS position (latitude, longitude); null means geolocation is off.
        public static (double Latitude, double Longitude)? Posicao { get; set; }

        // Permissions that the user denies, by name ("Location", "Storage").
        public static HashSet<string> PermissoesNegadas { get; } = new HashSet<string>();

        // Android version reported by Xamarin.Essentials.DeviceInfo.Version.
        public static int VersaoAndroid { get; set; } = 13;

        // Asks the phone's user for a file (camera, gallery, QR image) with a prompt;
        // the answer is a path, or null when the user cancels.
        public static Func<string, Task<string>> PedirArquivo { get; set; } = _ => Task.FromResult<string>(null);
    }
}
