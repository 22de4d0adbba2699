/*
 * Logging out restarts the whole program. Creating this control clears the price-checker flag,
 * shuts the WPF application down, and then starts the executable again.
 */
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace ValbeVan.WPF
{
    public partial class Logout : UserControl
    {
        public Logout()
        {
            InitializeComponent();

            App.PriceChecker = false;

            Application.Current.Shutdown();

            System.Windows.Forms.Application.Restart();
        }
    }
}
