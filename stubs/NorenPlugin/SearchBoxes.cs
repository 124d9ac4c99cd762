// Stand-in for the trading terminal's UFTrader.CustomControls search boxes: NpScripSearchBox
// (looks schemes up in the terminal's database and lets the user pick one or several) and
// NpClientSearchBox (an account picker), built in code on plain WPF controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using NorenPlugin;

namespace UFTrader.CustomControls
{
    /// <summary>
    /// A text box that looks schemes up as the user types and shows them in a drop-down list;
    /// the rows highlighted there are the box's selection, and Enter or a double click picks them
    /// and runs the selection callback.
    /// </summary>
    public class NpScripSearchBox : UserControl
    {
        private const int MaxResults = 100;

        /// <summary>The result columns, in ShowHideColumns' order, with the ScripData property each shows.</summary>
        private static readonly string[][] ColumnFields =
        {
            new[] { "Exchange", "Exchange" },
            new[] { "Token", "Token" },
            new[] { "Symbol", "TradingSymbol" },
            new[] { "Series", null },
            new[] { "TradingSymbol", "TradingSymbol" },
            new[] { "Expiry", null },
            new[] { "StrikePrice", null },
            new[] { "OptionType", null },
            new[] { "LotSize", "MinLotSize" },
            new[] { "CompanyName", "CompanyName" },
            new[] { "TickSize", null }
        };

        private readonly TextBox searchText = new TextBox { MinWidth = 150 };
        private readonly Button searchButton = new Button { Content = "Search", Margin = new Thickness(2, 0, 0, 0) };
        private readonly DataGrid results = new DataGrid
        {
            AutoGenerateColumns = false,
            IsReadOnly = true,
            SelectionMode = DataGridSelectionMode.Extended,
            SelectionUnit = DataGridSelectionUnit.FullRow,
            CanUserAddRows = false,
            MaxHeight = 300
        };
        private readonly Popup resultsPopup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };
        private readonly Dictionary<string, DataGridTextColumn> columns = new Dictionary<string, DataGridTextColumn>();

        private IUFTDb db;
        private string exchange = string.Empty;
        private string additionalCond = string.Empty;
        private Action selectionCallBack;
        private List<ScripData> picked = new List<ScripData>();
        private bool settingText;

        public NpScripSearchBox()
        {
            foreach (string[] field in ColumnFields)
            {
                var column = new DataGridTextColumn { Header = field[0] };
                if (field[1] != null)
                {
                    column.Binding = new Binding(field[1]) { Mode = BindingMode.OneWay };
                }
                columns[field[0]] = column;
                results.Columns.Add(column);
            }

            resultsPopup.PlacementTarget = searchText;
            resultsPopup.Child = results;

            var panel = new DockPanel();
            DockPanel.SetDock(searchButton, Dock.Right);
            panel.Children.Add(searchButton);
            panel.Children.Add(resultsPopup);
            panel.Children.Add(searchText);
            Content = panel;

            searchText.TextChanged += (s, e) =>
            {
                if (!settingText)
                {
                    picked = new List<ScripData>();
                    Search();
                }
            };
            searchText.PreviewKeyDown += SearchText_PreviewKeyDown;
            searchButton.Click += (s, e) => Search();
            results.SelectionChanged += (s, e) => picked = results.SelectedItems.OfType<ScripData>().ToList();
            results.PreviewKeyDown += Results_PreviewKeyDown;
            results.MouseDoubleClick += (s, e) => PickSelectedRows();
        }

        public void SetTargetDbRef(IUFTDb uftDb)
        {
            db = uftDb;
        }

        public void SetExchToLookUp(string strExch)
        {
            exchange = strExch ?? string.Empty;
        }

        /// <summary>True hides the Search button; typing still searches.</summary>
        public void HideSearchButton(bool bHide)
        {
            searchButton.Visibility = bHide ? Visibility.Collapsed : Visibility.Visible;
        }

        public void SetScripSelectionCallBack(Action callBack)
        {
            selectionCallBack = callBack;
        }

        /// <summary>Shows or hides the result columns, in the order of ColumnFields.</summary>
        public void ShowHideColumns(bool bExchange, bool bToken, bool bSymbol, bool bSeries, bool bTradingSymbol,
            bool bExpiry, bool bStrikePrice, bool bOptionType, bool bLotSize, bool bCompanyName, bool bTickSize)
        {
            bool[] show = { bExchange, bToken, bSymbol, bSeries, bTradingSymbol, bExpiry, bStrikePrice, bOptionType, bLotSize, bCompanyName, bTickSize };
            for (int i = 0; i < show.Length; i++)
            {
                columns[ColumnFields[i][0]].Visibility = show[i] ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void SetColumnWidth(string strColumn, double width)
        {
            if (columns.TryGetValue(strColumn, out DataGridTextColumn column))
            {
                column.Width = new DataGridLength(width);
            }
        }

        public void SetDefaultToolTip(string strToolTip)
        {
            searchText.ToolTip = strToolTip;
        }

        public void ChangeColumnHeader(string strColumn, string strHeader)
        {
            if (columns.TryGetValue(strColumn, out DataGridTextColumn column))
            {
                column.Header = strHeader;
            }
        }

        /// <summary>An extra SQL condition that every search adds.</summary>
        public void SetAdditionalSearchCond(string strCond)
        {
            additionalCond = strCond ?? string.Empty;
        }

        public void FocusSearchBox()
        {
            searchText.Focus();
            Keyboard.Focus(searchText);
        }

        /// <summary>The (first) highlighted or picked scheme, or null.</summary>
        public ScripData GetSelectedScrip()
        {
            return picked.FirstOrDefault();
        }

        /// <summary>Every highlighted or picked scheme (ScripData rows).</summary>
        public List<object> GetAllSelectedItem()
        {
            return picked.Cast<object>().ToList();
        }

        /// <summary>False, with the message shown and the focus on the box, when nothing is highlighted or picked.</summary>
        public bool IsScripSelected(Window owner, string strMsg)
        {
            if (picked.Count > 0)
            {
                return true;
            }
            if (owner != null)
            {
                MessageBox.Show(owner, strMsg);
            }
            else
            {
                MessageBox.Show(strMsg);
            }
            FocusSearchBox();
            return false;
        }

        public void ClearSeacrh()
        {
            picked = new List<ScripData>();
            SetText(string.Empty);
            results.ItemsSource = null;
            resultsPopup.IsOpen = false;
        }

        /// <summary>Picks the scheme with the token from the database (no callback); false locks the box.</summary>
        public void SetExchTrdSym(string strExch, string strToken, bool bEnable)
        {
            ScripData scrip = db?.GetScrip(strExch, strToken);
            picked = scrip != null ? new List<ScripData> { scrip } : new List<ScripData>();
            SetText(scrip != null ? scrip.TradingSymbol : string.Empty);
            resultsPopup.IsOpen = false;
            EnableScripSearch(bEnable);
        }

        public void EnableScripSearch(bool bEnable)
        {
            searchText.IsEnabled = bEnable;
            searchButton.IsEnabled = bEnable;
        }

        private void SetText(string text)
        {
            settingText = true;
            searchText.Text = text;
            settingText = false;
        }

        private void Search()
        {
            string text = searchText.Text.Trim();
            if (db == null || text.Length == 0)
            {
                results.ItemsSource = null;
                resultsPopup.IsOpen = false;
                return;
            }
            List<ScripData> found = db.SearchScrips(exchange, text, additionalCond, MaxResults);
            results.ItemsSource = found;
            resultsPopup.IsOpen = found.Count > 0;
        }

        private void SearchText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!resultsPopup.IsOpen || results.Items.Count == 0)
            {
                return;
            }
            if (e.Key == Key.Enter)
            {
                if (results.SelectedItems.Count == 0)
                {
                    results.SelectedIndex = 0;
                }
                PickSelectedRows();
                e.Handled = true;
            }
            else if (e.Key == Key.Down)
            {
                if (results.SelectedIndex < 0)
                {
                    results.SelectedIndex = 0;
                }
                results.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                resultsPopup.IsOpen = false;
                e.Handled = true;
            }
        }

        private void Results_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                PickSelectedRows();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                resultsPopup.IsOpen = false;
                FocusSearchBox();
                e.Handled = true;
            }
        }

        private void PickSelectedRows()
        {
            List<ScripData> rows = results.SelectedItems.OfType<ScripData>().ToList();
            if (rows.Count == 0)
            {
                return;
            }
            resultsPopup.IsOpen = false;
            SetText(rows[0].TradingSymbol);
            FocusSearchBox();
            searchText.CaretIndex = searchText.Text.Length;
            selectionCallBack?.Invoke();
        }
    }

    /// <summary>
    /// An editable account picker: typing lists matching accounts; choosing one or pressing Enter
    /// on a known account makes it the selected account and runs the selection callback.
    /// </summary>
    public class NpClientSearchBox : UserControl
    {
        private readonly ComboBox accountCombo = new ComboBox { IsEditable = true, IsTextSearchEnabled = false, MinWidth = 120 };

        private IUFTDb db;
        private Action selectionCallBack;
        private string selectedAccount = string.Empty;
        private bool settingText;

        public NpClientSearchBox()
        {
            Content = accountCombo;
            accountCombo.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(Combo_TextChanged));
            accountCombo.PreviewKeyDown += Combo_PreviewKeyDown;
            // Choosing an item puts its text in the box before the drop-down closes.
            accountCombo.DropDownClosed += (s, e) => CommitIfChanged(accountCombo.Text);
            accountCombo.IsKeyboardFocusWithinChanged += (s, e) =>
            {
                if (!accountCombo.IsKeyboardFocusWithin && !accountCombo.IsDropDownOpen)
                {
                    CommitIfChanged(accountCombo.Text);
                }
            };
        }

        public void SetTargetDbRef(IUFTDb uftDb)
        {
            db = uftDb;
        }

        public void SetAccountSelectionCallBack(Action callBack)
        {
            selectionCallBack = callBack;
        }

        public string GetSelectedClientId()
        {
            return selectedAccount;
        }

        /// <summary>Selects the account without the callback; false locks the box.</summary>
        public void SetAccountId(string strAcct, bool bEnable, string strHint)
        {
            selectedAccount = strAcct ?? string.Empty;
            SetText(selectedAccount);
            accountCombo.IsEnabled = bEnable;
            if (!string.IsNullOrEmpty(strHint))
            {
                accountCombo.ToolTip = strHint;
            }
        }

        public void SetAccountHint(string strAcct, string strExch)
        {
            accountCombo.ToolTip = string.IsNullOrEmpty(strAcct) ? null : strAcct + " (" + strExch + ")";
        }

        /// <summary>False, with "Please Select Account" shown and the focus on the box, when none is selected.</summary>
        public bool IsAccountIdSelected(Window owner)
        {
            if (!string.IsNullOrEmpty(selectedAccount))
            {
                return true;
            }
            if (owner != null)
            {
                MessageBox.Show(owner, "Please Select Account");
            }
            else
            {
                MessageBox.Show("Please Select Account");
            }
            accountCombo.Focus();
            return false;
        }

        private void Combo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (settingText || db == null)
            {
                return;
            }
            string text = accountCombo.Text;
            // Text put there by choosing an item needs no new lookup.
            if (accountCombo.SelectedItem as string == text)
            {
                return;
            }
            List<string> found = text.Trim().Length == 0 ? new List<string>() : db.SearchAccounts(text.Trim());
            // Replacing the items clears the selection and with it the text, so the typed text
            // and caret are put back.
            SetItems(found, text);
            accountCombo.IsDropDownOpen = found.Count > 0 && accountCombo.IsKeyboardFocusWithin;
            var editBox = accountCombo.Template?.FindName("PART_EditableTextBox", accountCombo) as TextBox;
            if (editBox != null)
            {
                editBox.Select(text.Length, 0);
            }
        }

        private void Combo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter && !accountCombo.IsDropDownOpen)
            {
                Commit(accountCombo.Text);
                e.Handled = true;
            }
        }

        private void CommitIfChanged(string acct)
        {
            if ((acct ?? string.Empty).Trim() != selectedAccount)
            {
                Commit(acct);
            }
        }

        /// <summary>
        /// Selects the account that the database finds for the text (ignoring case, as the drop-down
        /// matches, and in the database's spelling) and runs the callback; any other text selects none.
        /// </summary>
        private void Commit(string acct)
        {
            acct = (acct ?? string.Empty).Trim();
            selectedAccount = db?.SearchAccounts(acct).FirstOrDefault(a => string.Equals(a, acct, StringComparison.OrdinalIgnoreCase)) ?? string.Empty;
            SetText(selectedAccount);
            if (selectedAccount.Length > 0)
            {
                selectionCallBack?.Invoke();
            }
        }

        private void SetItems(List<string> items, string text)
        {
            settingText = true;
            accountCombo.ItemsSource = items;
            accountCombo.Text = text;
            settingText = false;
        }

        private void SetText(string text)
        {
            settingText = true;
            accountCombo.Text = text;
            settingText = false;
        }
    }
}
