using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using NorenPlugin;

namespace MutualFundPlugin
{
    /// <summary>
    /// A text box for amounts and units that takes only a non-negative number. As a price field
    /// (the default) it takes at most as many decimals as the scheme's price precision; as a
    /// quantity field any number of decimals.
    /// </summary>
    public class UTFP_EditBox : TextBox
    {
        private int _tickDecimals = 2;

        public bool SetASPriceFeild { get; set; } = true;
        public bool SetAsQtyFeild { get; set; }

        public void SetTickSize(ScripData scrip)
        {
            if (scrip != null)
                _tickDecimals = scrip.PreciPoints;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
            double value;
            int dot = text.IndexOf('.');
            bool tooManyDecimals = SetASPriceFeild && !SetAsQtyFeild && dot >= 0 && text.Length - dot - 1 > _tickDecimals;
            if (!double.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value) || tooManyDecimals)
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }
    }
}
