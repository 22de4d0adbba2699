/*
 * Code-behind for a user control. Its constructor builds the content declared in the control's
 * markup through InitializeComponent, and the class also has handlers for the control's Loaded and
 * SizeChanged events.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF
{
    /// <summary>
    /// Interaction logic for Index.xaml
    /// </summary>
    public partial class Index : UserControl
    {
        public Index()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }
    }
}
