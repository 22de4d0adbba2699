/*
 * A dialog whose Submit button, the default button placed before the built-in Cancel button, sets
 * DialogResult to true, which closes it and lets the caller read the dialog's controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Reports.Staffs
{
	/// <summary>
	/// Interaction logic for StaffsFilter.xaml
	/// </summary>
	public partial class StaffsFilter : ModernDialog
	{
		public StaffsFilter()
		{
            InitializeComponent( );

            this.Buttons = new Button[]
            {
                new Button(){ Content="Submit", IsDefault=true}
                , CancelButton
            };
            this.Buttons.First( ).Click += Submit_Click;
		}

        void Submit_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                this.DialogResult = true;
            }
            catch( Exception ex )
            {
                App.Alert( ex.Message );
            }
        }
	}
}
