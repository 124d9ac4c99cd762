// Stand-in for the DevExpress WPF core, editor and docking controls that the plug-in uses
// (BackgroundPanel, ToggleSwitch, DockLayoutManager, LayoutGroup, DocumentGroup, DocumentPanel)
// and the filter clause enum, written on plain WPF controls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>How a grid column's auto filter value is matched against the cell text.</summary>
    public enum ClauseType
    {
        Equals,
        Contains
    }
}

namespace DevExpress.Xpf.Core
{
    /// <summary>A themed background: a plain Border.</summary>
    public class BackgroundPanel : Border
    {
    }
}

namespace DevExpress.Xpf.Editors
{
    /// <summary>An on/off switch; Checked and Unchecked are raised by ToggleButton.</summary>
    public class ToggleSwitch : ToggleButton
    {
    }
}

namespace DevExpress.Xpf.Docking
{
    /// <summary>The root of a docking layout: shows its one child.</summary>
    public class DockLayoutManager : ContentControl
    {
    }

    /// <summary>A group of layout items; each child fills the group.</summary>
    public class LayoutGroup : DockPanel
    {
    }

    /// <summary>A tabbed group of documents.</summary>
    public class DocumentGroup : TabControl
    {
    }

    /// <summary>A document: a tab whose header shows its Caption.</summary>
    public class DocumentPanel : TabItem
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register(nameof(Caption), typeof(object), typeof(DocumentPanel),
                new PropertyMetadata(null, (d, e) => ((DocumentPanel)d).Header = e.NewValue));

        public object Caption
        {
            get { return GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
    }
}
