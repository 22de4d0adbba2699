/*
 * Dialog with no behavior of its own beyond loading the content declared in its markup.
 */
namespace ValbeVan.WPF.Admin.Stocks
{
	using FirstFloor.ModernUI.Windows.Controls;
	using ValbeVan.Entities;
	using System.Windows;
	using System.Windows.Controls;

	public partial class SupplyHistoryDialog : ModernDialog
	{
		public SupplyHistoryDialog()
		{
			InitializeComponent();
		}
	}
}
