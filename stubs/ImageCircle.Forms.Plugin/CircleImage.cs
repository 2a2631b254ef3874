// Stand-in for the Xam.Plugins.Forms.ImageCircle package (not served by NuGet):
// a plain Image; the round clip is the renderer's work, and there is no renderer here.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
