// Stands in for Xceed.Wpf.Toolkit.MaskedTextBox: a text box that takes only input fitting its Mask.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class MaskedTextBox : TextBox
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string), typeof(MaskedTextBox));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (string.IsNullOrEmpty(Mask))
            {
                base.OnPreviewTextInput(e);
                return;
            }
            var provider = new MaskedTextProvider(Mask);
            provider.Set(Text);
            // Input here always goes after the last filled position and the caret then jumps to
            // the end, while the toolkit inserts it at the caret.
            var position = provider.LastAssignedPosition + 1;
            if (provider.InsertAt(e.Text, position, out var end, out _))
            {
                Text = provider.ToString(false, true, 0, end + 1);
                CaretIndex = Text.Length;
            }
            e.Handled = true;
        }
    }
}
