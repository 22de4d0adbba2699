/*
 * Works as a price check. It builds a barcode from key presses and then shows the matching
 * product's description and price. Two dispatcher timers drive it. The barcode timer discards a
 * partly typed code when no key arrives within 100 ms, and the display timer clears the shown
 * product after five seconds. Both timers are created in Loaded, so key handling relies on that
 * handler having run.
 */
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF
{
    /// <summary>
    /// Interaction logic for SelfService.xaml
    /// </summary>
    public partial class SelfService : UserControl
    {
        System.Windows.Threading.DispatcherTimer _barcodeTimer;
        System.Windows.Threading.DispatcherTimer _displayTimer;

        #region Properties

        string Barcode
        {
            get { return txCode.Text; }
            set => txCode.Text = value;
        }

        #endregion

        #region Constructor

        public SelfService()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                txt.Focus();
                _barcodeTimer = new System.Windows.Threading.DispatcherTimer();
                _barcodeTimer.Tick += BarcodeTimer_Tick;
                _barcodeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);

                _displayTimer = new System.Windows.Threading.DispatcherTimer();
                _displayTimer.Tick += DisplayTimer_Tick;
                _displayTimer.Interval = new TimeSpan(0, 0, 0, 5);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void this_KeyUp(object sender, KeyEventArgs e)
        {
            // Function keys are ignored entirely and do not restart the barcode timer.
            if (Tools.FNKeys.Contains(e.Key.ToString().ToLower())) return;

            // Stopping here and starting again at the end restarts the 100 ms window on every key,
            // so only fast input such as a scanner's keeps building one code.
            _barcodeTimer.Stop();
            if (e.Key.ToString().ToLower() == "return" && !string.IsNullOrEmpty(Barcode))
            {
                try
                {
                    // A failed lookup is caught and ignored, leaving the previous display
                    // unchanged.
                    ProductView prod = Shared.GetProduct(Barcode);

                    txDescription.Text = prod.Description;
                    txPrice.Text = prod.Price.ToString("N2");
                    _displayTimer.Start();
                }
                catch
                {

                }
            }
            else
            {
                // Digit keys are named "D0" to "D9", so removing "D" leaves the digit; for
                // example, D7 appends "7".
                Barcode = Barcode + e.Key.ToString().Replace("D", string.Empty);
            }
            // Also runs after Return, so the barcode is cleared 100 ms after a lookup.
            _barcodeTimer.Start();
        }

        void BarcodeTimer_Tick(object sender, EventArgs e)
        {
            Barcode = "";
            txt.Text = "";
            _barcodeTimer.Stop();
        }

        void DisplayTimer_Tick(object sender, EventArgs e)
        {
            txt.Text = "";
            txDescription.Text = "";
            txPrice.Text = "...";
            _displayTimer.Stop();
        }

        #endregion
    }
}
