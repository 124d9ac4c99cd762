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
            // The host's main window exists before the plug-in starts, so it is the application's
            // main window whose closing the plug-in's windows hook.
            MainWindow main = new MainWindow(host, plugin);
            plugin.InitPlugin(host.NorenApi, host.OrderApi, host.ReqApi, host.Actions, host.Db);
            app.Run(main);
        }
    }
}
