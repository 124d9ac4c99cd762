/*
 * Builds a window titled with the host's logged-in user and fills a vertical panel with one button
 * for each name the plug-in reports, in the order they come. The window sizes itself to fit the
 * buttons.
 */
using System.Windows;
using System.Windows.Controls;
using NorenPlugin;

namespace Example
{
    /// <summary>One button per plug-in window name; each opens that window through the host.</summary>
    public class MainWindow : Window
    {
        public MainWindow(StandInHost host, INorenPlugin plugin)
        {
            Title = "Mutual Fund plug-in - " + host.Actions.GetLoggedInUser();
            SizeToContent = SizeToContent.WidthAndHeight;
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            foreach (string name in plugin.GetPluginWindowNames())
            {
                Button button = new Button { Content = name, Margin = new Thickness(4), Padding = new Thickness(20, 6, 20, 6) };
                // The lambda captures this iteration's name. GetPluginWindow is called again on
                // every click, not once when the button is built.
                button.Click += (s, e) => host.Actions.InvokeWindow(plugin.GetPluginWindow(name), false);
                panel.Children.Add(button);
            }
            Content = panel;
        }
    }
}
