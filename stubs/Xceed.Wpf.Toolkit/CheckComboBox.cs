// Stands in for Xceed.Wpf.Toolkit.CheckComboBox: a multi-select list whose SelectedValue joins the ValueMemberPath of the selected items.
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Differs from the toolkit.
    /// </summary>
    public class CheckComboBox : ListBox
    {
        public static readonly DependencyProperty ValueMemberPathProperty = DependencyProperty.Register("ValueMemberPath", typeof(string), typeof(CheckComboBox));

        public CheckComboBox()
        {
            SelectionMode = SelectionMode.Multiple;
        }

        public string ValueMemberPath
        {
            get { return (string)GetValue(ValueMemberPathProperty); }
            set { SetValue(ValueMemberPathProperty, value); }
        }

        /// <summary>
        /// In this stub SelectedValue is read-only and always joined with a comma, while the
        /// toolkit's can be set and uses its Delimiter as the separator.
        /// </summary>
        public new string SelectedValue
        {
            get { return string.Join(",", SelectedItems.Cast<object>().Select(GetItemValue)); }
        }

        private object GetItemValue(object item)
        {
            if (string.IsNullOrEmpty(ValueMemberPath)) return item;
            foreach (var name in ValueMemberPath.Split('.'))
            {
                if (item == null) break;
                item = item.GetType().GetProperty(name)?.GetValue(item, null);
            }
            return item;
        }
    }
}
