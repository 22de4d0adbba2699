/*
 * Records lab results for a pending test. The user picks a test, then adds reference items to a
 * cart, entering a value for each through LabResultItemDialog. The constructor loads pending tests
 * and references from the repository into _tests and _references, while the lists show filtered,
 * sorted copies. The cart is the list bound to lstCart: edits change that list and then reassign
 * it to force a rebind. Submitting hands the cart to LabResultDialog, and on success the control
 * replaces itself with a new instance, which reloads everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Medical.Laboratory
{
    public partial class LabResults
    {
        /// <summary>
        /// Holds the full pending-test list from the last load; the search box filters from this,
        /// never from what the list shows.
        /// </summary>
        private List<JournalService> _tests;
        private List<LabReference> _references;

        /// <summary>
        /// This is null when no test is selected, so callers check SelectedIndex first.
        /// </summary>
        private JournalService SelectedTest => (JournalService)lstTests.SelectedItem;

        private List<JournalService> Tests
        {
            set
            {
                lstTests.ItemsSource = null;
                // Shows the newest entries first, ordered by the journal's EnteredOn.
                lstTests.ItemsSource = value.OrderByDescending(x=>x.Journal.EnteredOn).ToList(); 
                 System.Windows.Data.CollectionViewSource.GetDefaultView(lstTests.ItemsSource).Refresh();
            }
        }

        protected List<LabReference> References
        {
            // Returns the sorted, possibly filtered copy on screen, not _references. Id lookups
            // through it therefore fail for references the search box has hidden; First then
            // throws and the handlers alert its message.
            get { return (List<LabReference>) lstReferences.ItemsSource; }
            set
            {
                lstReferences.ItemsSource = null;
                lstReferences.ItemsSource = value.OrderBy(x=>x.Description).ToList(); 
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstReferences.ItemsSource).Refresh();
            }
        }
        
        private readonly Repository.Medical _medRep = new Repository.Medical();

        public LabResults()
        {
            this.InitializeComponent();
            _tests = _medRep.GetPendingTests().ToList();
            Tests = _tests;

            _references = _medRep.GetLabReferences().ToList();
            References = _references;

            Cart = new List<TestResultModel>();

            //typing timer
            TypeTimer = new System.Windows.Threading.DispatcherTimer();
            TypeTimer.Tick += TypeTimer_Tick;
            // After one second without typing, the tick clears the type-ahead buffer used by
            // dg_KeyUp.
            TypeTimer.Interval = new TimeSpan(0, 0, 0, 1);
        }

        protected List<TestResultModel> Cart
        {
            // Returns the bound list itself, so callers that add or remove items change what
            // lstCart holds; they then assign it back to rebind.
            get { return (List<TestResultModel>) lstCart.ItemsSource; }
            set
            {
                lstCart.ItemsSource = null;
                lstCart.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lstCart.ItemsSource).Refresh();
            }
        }

        #region Main menu
        private void this_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void txtQTests_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match on TestDescription; an empty box shows every test.
            Tests = _tests.Where(x=>x.TestDescription.ToLower().Contains(txtQTests.Text.ToLower())).ToList(); 
        }

        private void btnResetTest_Click(object sender, RoutedEventArgs e)
        {
            txtQTests.Text = "";
            Tests = _tests;
        }

        private void txtQReferences_KeyUp(object sender, KeyEventArgs e)
        {
            References = _references.Where(x=>x.Description.ToLower().Contains(txtQReferences.Text.ToLower())).ToList();
        }

        private void btnResetReferences_Click(object sender, RoutedEventArgs e)
        {
            txtQReferences.Text = "";
            References = _references;
        }
        private void lmRefreshTests_Click(object sender, RoutedEventArgs e)
        {
            txtQTests.Text = "";
            _tests = _medRep.GetPendingTests().ToList();
            Tests = _tests;
        }

        private void lmRefreshReferences_Click(object sender, RoutedEventArgs e)
        {
            txtQReferences.Text = "";
            _references = _medRep.GetLabReferences().ToList();
            References = _references;
        }
        #endregion

        #region Selection changed 
        private void lstTests_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstTests.SelectedIndex >= 0)
                {
                    var test = SelectedTest;
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message); 
            }
        }
        private void lstCart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    // Clears the reference selection before selecting the cart item's reference in
                    // the references list.
                    lstReferences.SelectedIndex = -1; 
                    TestResultModel itm = (TestResultModel)lstCart.SelectedItem;
                    // Looks up the cart item's reference among the references currently shown. If
                    // that reference is filtered out, First throws and the message is alerted.
                    LabReference lab= References.First(x=>x.Id == itm.ReferenceId); 
                    lstReferences.SelectedItem = lab;
                    lstReferences.ScrollIntoView(lab);
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message); 
            }
        }
        #endregion

        #region References
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                // The button's Uid carries the reference id as text. Convert.ToInt32 throws on
                // non-numeric text, and that error is alerted.
                this.AddReference(References.First(x=>x.Id == Convert.ToInt32(((Button) sender).Uid))); 
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message); 
            }
            
        }

        private void LmAddToCart_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(lstReferences.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a reference first"); 

                AddReference((LabReference)lstReferences.SelectedItem);
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message); 
            }
            
        }

        /// <summary>
        /// Opens the value dialog for one reference against the selected test and merges the result
        /// into the cart, keeping at most one entry per ReferenceId. An existing entry's value
        /// pre-fills the dialog and is overwritten in place on confirm; otherwise the dialog's
        /// Model is appended. It throws if no test is selected, leaving the caller to alert.
        /// </summary>
        private void AddReference(LabReference item)
        {
            if(lstTests.SelectedIndex < 0)
                throw new InvalidOperationException("You have not selected any test"); 

            List<TestResultModel> items= Cart;
            var currentValue = ""; 
            if (items.Count(x => x.ReferenceId == item.Id) > 0)
            {
                currentValue = items.First(x => x.ReferenceId == item.Id).Value; 
            }

            Window dialog = new LabResultItemDialog(item, SelectedTest, currentValue);
            dialog.ShowDialog();
            // Only an explicit true result changes the cart; closing the dialog any other way
            // leaves it untouched.
            if (dialog.DialogResult != null && (bool)dialog.DialogResult)
            {
                
                if (items.Count(x => x.ReferenceId == item.Id) > 0)
                {
                    items.First(x => x.ReferenceId == item.Id).Value =((LabResultItemDialog)dialog).Model.Value; 
                }
                else
                {
                    items.Add(((LabResultItemDialog) dialog).Model);
                }
                // Reassigning the same list instance resets ItemsSource so the changed value or
                // new row shows.
                Cart = items; 
                // Reselects the reference just handled, looked up among the references currently
                // shown.
                LabReference itm = References.First(x => x.Id == item.Id);
                lstReferences.SelectedItem = itm;
                lstReferences.ScrollIntoView(itm);
            }
        }

        #endregion

        #region Cart menu
        private void RemoveFromCart()
        {
            try
            {
                if (lstCart.SelectedIndex >= 0)
                {
                    List<TestResultModel> list = Cart;
                    // SelectedIndex matches the list position because Cart binds the list
                    // directly, without sorting.
                    list.RemoveAt(lstCart.SelectedIndex);
                    Cart = list;
                }
            }
            catch (Exception e)
            {
                App.Alert(e.Message);
            }
        }

        private void lmRemoveCartItem_Click(object sender, RoutedEventArgs e)
        {
            RemoveFromCart(); 
        }

        private void btnChangeValue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reopens the value dialog for a cart row only while
                // App.Config.EnableSalesPriceAdjustment is set; otherwise the click has no effect.
                if (App.Config.EnableSalesPriceAdjustment)
                {
                    TestResultModel item = Cart.First(x => x.ReferenceId == Convert.ToInt32(((Button) sender).Uid));
                    this.AddReference(References.First(x => x.Id == item.ReferenceId));
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
        private void btnItemX_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<TestResultModel> itms = Cart;
                // Removes the cart entry whose ReferenceId matches the button's Uid; First throws
                // if none matches.
                itms.Remove(itms.First(x => x.ReferenceId == Convert.ToInt32(((Button) sender).Uid)));
                Cart = itms;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private void lmClearCart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cart = new List<TestResultModel>();
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message); 
            }
        }
        #endregion

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
           try
            {
                // An empty cart is rejected before the submit dialog opens.
                if(Cart.Count() == 0)
                    throw new InvalidOperationException("Please add some references to the test");

                Window dialog = new LabResultDialog(_medRep,Cart);
                dialog.ShowDialog();
                if (dialog.DialogResult != null && (bool)dialog.DialogResult )
                {
                    this.Refresh(); 
                }
            }
            catch (Exception exception)
            {
                 App.Alert(exception.Message);
            }
        }

        /// <summary>
        /// Replaces this control in its parent with a new instance of the same type, whose
        /// constructor reloads pending tests and references. The parent must be a StackPanel, or
        /// the cast throws. The cart on this instance is cleared first.
        /// </summary>
        public void Refresh()
        {
            Cart = new List<TestResultModel>();

            StackPanel parent = (System.Windows.Controls.StackPanel)this.Parent;
            UserControl control = (UserControl)Activator.CreateInstance(this.GetType());
            control.Height = parent.ActualHeight;
            parent.Children.Clear();
            parent.Children.Add(control);
        }

        #region windows sizer
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Each list is 115 units shorter than the control, with a floor of zero: a 600-high
            // control gives 485.
            lstTests.Height = Math.Max(0, this.ActualHeight - 115);
            lstReferences.Height = Math.Max(0, this.ActualHeight - 115);
            cartWrp.Height = Math.Max(0, this.ActualHeight - 115);
            cartScroll.MaxHeight = Math.Max(0, this.ActualHeight - 115);
        }
        #endregion

        #region type ahead in datagrid
        /// <summary>
        /// Type-ahead buffer of lowercased key names. It is cleared by the timer tick or when no
        /// reference matches.
        /// </summary>
        private string txt;
        private readonly System.Windows.Threading.DispatcherTimer TypeTimer;

        /// <summary>
        /// Type-ahead over the references on screen. Each key's lowercased name is appended to the
        /// buffer, and the first reference whose description starts with the buffer is selected and
        /// scrolled into view. Typing "h" then "b" within a second selects the first description
        /// starting with "hb". Keys whose lowercased name is in Tools.FNKeys are ignored.
        /// </summary>
        private void dg_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (Tools.FNKeys.Contains(e.Key.ToString().ToLower()))
                {
                    return;
                }

                txt += e.Key.ToString().ToLower();

                var itm = References.First(x => x.Description.ToLower().StartsWith(txt));
                // The timer restarts on every matching key, so the one-second clearing window
                // counts from the last keystroke.
                TypeTimer.Stop();
                // Clearing first forces a change even when the same item matches again.
                lstReferences.SelectedItem = null;
                lstReferences.SelectedItem = itm;
                lstReferences.ScrollIntoView(itm);
                TypeTimer.Start();
            }
            catch (Exception ex)
            {
                var m = ex.Message;

                // When nothing matches, First throws, and any error lands here; emptying the
                // buffer makes the next key start a new search.
                txt = string.Empty;
            }
        }


        void TypeTimer_Tick(object sender, EventArgs e)
        {
            txt = string.Empty;
            TypeTimer.Stop();
        }

        #endregion

        #region FN keys
        /// <summary>
        /// F12 submits the cart; F8 has no action.
        /// </summary>
        private void CatchFNKeys(string key)
        {
            switch (key.ToLower())
            {
                case "f8":
                    break;
                case "f12":
                    btnSubmit_Click(this, null);
                    break;
            }
        }
        #endregion
    }
}
