// Stand-in for the trading terminal's services to a plug-in: the logged-in user and its accounts
// from the seed, the log, message boxes and the showing of the plug-in's windows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace NorenPlugin
{
    public class StandInActions : IUFTActions
    {
        private readonly HostSeed seed;
        private readonly ObservableCollection<string> accounts;
        private readonly Dictionary<UFT_DockWindow, Window> dockHosts = new Dictionary<UFT_DockWindow, Window>();

        public StandInActions(HostSeed seed)
        {
            this.seed = seed;
            accounts = new ObservableCollection<string>(seed.Accounts.Select(a => a.AcctId));
        }

        public int GetUserPrivilege() { return seed.Privilege; }
        public ObservableCollection<string> GetAccountIds() { return accounts; }
        public string GetLoggedInUser() { return seed.UserId; }

        public void AddLog(string strMsg, string strType)
        {
            AddLog(strMsg, strType, ApiConstants.LogMsgType.Info);
        }

        public void AddLog(string strMsg, string strType, ApiConstants.LogMsgType msgType)
        {
            string line = "[" + strType + "] " + msgType + ": " + strMsg;
            Trace.WriteLine(line);
            Console.WriteLine(line);
        }

        public void ShowMessageBox(Window owner, string strTitle, string strMsg, ApiConstants.IconType icon)
        {
            MessageBoxImage image = icon == ApiConstants.IconType.Error ? MessageBoxImage.Error : MessageBoxImage.Information;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (owner != null)
                    MessageBox.Show(owner, strMsg, strTitle, MessageBoxButton.OK, image);
                else
                    MessageBox.Show(strMsg, strTitle, MessageBoxButton.OK, image);
            });
        }

        public void InvokeWindow(object window, bool bModal)
        {
            if (window is WindowBase win)
            {
                win.OnShowWindow(null);
                if (win.IsVisible)
                    win.Activate();
                else if (bModal)
                    win.ShowDialog();
                else
                    win.Show();
            }
            else if (window is UFT_DockWindow dock)
            {
                Window host;
                if (dockHosts.TryGetValue(dock, out host))
                {
                    host.Activate();
                    return;
                }
                host = new Window
                {
                    Title = string.IsNullOrEmpty(dock.Name) ? dock.GetType().Name : dock.Name,
                    Width = 900,
                    Height = 500,
                    Content = dock
                };
                host.Closed += (s, e) =>
                {
                    dock.OnDockWindowClose();
                    host.Content = null;
                    dockHosts.Remove(dock);
                };
                dockHosts[dock] = host;
                host.Show();
                dock.OnInvokeDockWindow(null);
            }
        }

        public string GetApplicationAppDataPath()
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MutualFundStandInHost");
            Directory.CreateDirectory(path);
            return path;
        }

        public bool ORD_ValidatePrice(string strValue, ScripData scrip, Control editBox, Window owner, string strFieldName)
        {
            double value;
            NumberStyles styles = NumberStyles.Float | NumberStyles.AllowThousands;
            bool valid = !string.IsNullOrWhiteSpace(strValue)
                && (double.TryParse(strValue, styles, CultureInfo.InvariantCulture, out value) || double.TryParse(strValue, styles, CultureInfo.CurrentCulture, out value))
                && value > 0;
            if (!valid)
            {
                ShowMessageBox(owner, "Invalid Input", "Please enter a valid " + strFieldName, ApiConstants.IconType.Error);
                editBox?.Focus();
            }
            return valid;
        }
    }
}
