using System;
using System.Windows;
using NorenPlugin;

namespace Example
{
    /// <summary>The host's part: creates the stand-in host, starts the plug-in and shows its window names.</summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application app = new Application { ShutdownMode = ShutdownMode.OnMainWindowClose };
            StandInHost host = new StandInHost();
            MutualFundPlugin.MFPlugin plugin = new MutualFundPlugin.MFPlugin();
            plugin.InitPlugin(host.NorenApi, host.OrderApi, host.ReqApi, host.Actions, host.Db);
            // The plug-in's windows are created first, so the main window is named as such.
            app.MainWindow = new MainWindow(host, plugin);
            app.Run(app.MainWindow);
        }
    }
}
