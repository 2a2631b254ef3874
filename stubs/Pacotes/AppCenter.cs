// Stand-in for the Microsoft.AppCenter(.Analytics, .Crashes) packages (not served by NuGet): Start does nothing, TrackError writes the error to stderr.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string segredo, params Type[] servicos) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception e)
        {
            Console.Error.WriteLine($"[Crashes] {e.GetType().FullName}: {e.Message}\n{e.StackTrace}");
        }
    }
}
