// Stand-in for the Xam.Plugin.Connectivity package (not served by NuGet): offline when Aparelho.Offline, else the machine's network state.
using System.Net.NetworkInformation;
using Pacotes;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Conectividade Current { get; } = new Conectividade();
    }

    public class Conectividade
    {
        public bool IsConnected => !Aparelho.Offline && NetworkInterface.GetIsNetworkAvailable();
    }
}
