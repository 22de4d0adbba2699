// Stands in for FirstFloor.ModernUI: helper that makes the dialog buttons of ModernDialog.
using System.Windows;
using System.Windows.Controls;

namespace FirstFloor.ModernUI
{
    internal static class ModernUIHelper
    {
        public static Button CreateButton(string content, RoutedEventHandler click, bool isDefault = false, bool isCancel = false)
        {
            var button = new Button { Content = content, IsDefault = isDefault, IsCancel = isCancel };
            if (click != null) button.Click += click;
            return button;
        }
    }
}
