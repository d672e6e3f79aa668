// Plain stand-in for the view-session library that hosts the plugin's windows; the UI layer is not rebuilt.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
