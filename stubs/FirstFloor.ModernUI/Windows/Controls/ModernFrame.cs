// Stands in for FirstFloor.ModernUI.Windows.Controls.ModernFrame: shows the content loaded from its Source.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Navigation;

namespace FirstFloor.ModernUI.Windows.Controls
{
    /// <summary>
    /// Loads content at once, with no history, navigation events or loader choice; ModernUI's
    /// ModernFrame loads asynchronously through its ContentLoader.
    /// </summary>
    public class ModernFrame : ContentControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(ModernFrame),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSourceChanged));

        public ModernFrame()
        {
            CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage, OnGoToPage, OnCanGoToPage));
        }

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var frame = (ModernFrame)d;
            var uri = (Uri)e.NewValue;
            if (uri == null)
            {
                frame.Content = null;
                return;
            }
            try
            {
                frame.Content = DefaultContentLoader.LoadContent(uri);
            }
            catch (Exception ex)
            {
                frame.Content = new TextBlock { Text = ex.Message, TextWrapping = TextWrapping.Wrap };
            }
        }

        private void OnCanGoToPage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = NavigationHelper.ToUri(e.Parameter) != null;
            e.Handled = true;
        }

        private void OnGoToPage(object sender, ExecutedRoutedEventArgs e)
        {
            Source = NavigationHelper.ToUri(e.Parameter);
            e.Handled = true;
        }
    }
}
