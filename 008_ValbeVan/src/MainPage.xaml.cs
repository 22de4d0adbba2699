/*
 * Content page code-behind whose only work is loading its XAML layout.
 */
using Xamarin.Forms;

namespace ValbeVan
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();
		}	

	}
}
