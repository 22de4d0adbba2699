// Stands in for FirstFloor.ModernUI.Windows.Controls.ModernDialog: a dialog window with a row of buttons under its content.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace FirstFloor.ModernUI.Windows.Controls
{
    /// <summary>
    /// Only CancelButton and CloseButton exist in this stub, while ModernUI's ModernDialog also has
    /// OkButton, YesButton and NoButton; here ShowMessage builds its own buttons instead.
    /// </summary>
    public class ModernDialog : Window
    {
        public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register("Buttons", typeof(IEnumerable<Button>), typeof(ModernDialog));

        private Button cancelButton;
        private Button closeButton;

        static ModernDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModernDialog), new FrameworkPropertyMetadata(typeof(ModernDialog)));
        }

        public ModernDialog()
        {
            Buttons = new[] { CloseButton };
        }

        public IEnumerable<Button> Buttons
        {
            get { return (IEnumerable<Button>)GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }

        public Button CancelButton
        {
            // Has no click handler, so it closes the dialog only through WPF's IsCancel handling,
            // which sets DialogResult to false.
            get { return cancelButton ?? (cancelButton = ModernUIHelper.CreateButton("Cancel", null, isCancel: true)); }
        }

        public Button CloseButton
        {
            get { return closeButton ?? (closeButton = ModernUIHelper.CreateButton("Close", (s, e) => Close())); }
        }

        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button, Window owner = null)
        {
            var result = MessageBoxResult.None;
            var dialog = new ModernDialog
            {
                Title = title,
                Content = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 }
            };
            if (owner != null) dialog.Owner = owner;
            else dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            Button Make(string content, MessageBoxResult value, bool isDefault = false) =>
                ModernUIHelper.CreateButton(content, (s, e) =>
                {
                    result = value;
                    dialog.DialogResult = value == MessageBoxResult.OK || value == MessageBoxResult.Yes;
                }, isDefault);

            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    dialog.Buttons = new[] { Make("OK", MessageBoxResult.OK, true), Make("Cancel", MessageBoxResult.Cancel) };
                    break;
                case MessageBoxButton.YesNo:
                    dialog.Buttons = new[] { Make("Yes", MessageBoxResult.Yes, true), Make("No", MessageBoxResult.No) };
                    break;
                case MessageBoxButton.YesNoCancel:
                    dialog.Buttons = new[] { Make("Yes", MessageBoxResult.Yes, true), Make("No", MessageBoxResult.No), Make("Cancel", MessageBoxResult.Cancel) };
                    break;
                default:
                    dialog.Buttons = new[] { Make("OK", MessageBoxResult.OK, true) };
                    break;
            }

            dialog.ShowDialog();
            return result;
        }
    }
}
