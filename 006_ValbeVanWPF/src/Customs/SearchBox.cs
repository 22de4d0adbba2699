using System;
using System.Windows.Controls;

namespace ValbeVan.WPF.Customs
{
    /// <summary>
    /// A text box for search terms; OnTextChanged passes the current text.
    /// </summary>
    public class SearchBox : TextBox
    {
        public new event EventHandler<string> OnTextChanged;

        public SearchBox()
        {
            ToolTip = "Search";
            TextChanged += (s, e) => OnTextChanged?.Invoke(this, Text);
        }

        public void SetFocus()
        {
            Focus();
            SelectAll();
        }
    }
}
