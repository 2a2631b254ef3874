// Stand-in for Xamarin.Essentials' DeviceInfo (its netstandard build throws off a device): the Android version is Aparelho.VersaoAndroid.
using System;
using Pacotes;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static Version Version => new Version(Aparelho.VersaoAndroid, 0);
    }
}
