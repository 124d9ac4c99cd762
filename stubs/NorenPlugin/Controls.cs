// Stand-in for the trading terminal's plug-in window bases and controls (WindowBase,
// UFT_DockWindow, UFT_DataGrid, UFT_DgTableView, UFT_Button, UFT_DockLayoutManager,
// UFT_DocumentGroup), written on plain WPF and the grid and docking stand-ins.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;

namespace NorenPlugin
{
    /// <summary>
    /// A plug-in window that the host shows again and again: closing it only hides it.
    /// </summary>
    public class WindowBase : Window
    {
        /// <summary>Called by the host before it shows the window.</summary>
        public virtual void OnShowWindow(object[] arrParams)
        {
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }
    }

    /// <summary>A plug-in view that the host places inside one of its own windows.</summary>
    public class UFT_DockWindow : UserControl
    {
        /// <summary>Called by the host when it opens the view.</summary>
        public virtual void OnInvokeDockWindow(object[] arrParams)
        {
        }

        /// <summary>Called by the host when it closes the view.</summary>
        public virtual void OnDockWindowClose()
        {
        }
    }

    public class UFT_DataGrid : GridControl
    {
    }

    public class UFT_DgTableView : TableView
    {
    }

    public class UFT_Button : Button
    {
    }

    public class UFT_DockLayoutManager : DockLayoutManager
    {
    }

    public class UFT_DocumentGroup : DocumentGroup
    {
    }
}
