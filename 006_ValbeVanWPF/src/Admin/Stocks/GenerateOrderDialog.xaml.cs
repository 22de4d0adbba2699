/*
 * A modal dialog that collects the options for generating a stock order: which products to
 * include, the order period, sales history, end date, validity, recipient, exclusion and an
 * optional store factor. The parameterless constructor fills the combo boxes from Shared and the
 * Products repository and seeds period and history from App.Config, and the overload then
 * overwrites the controls from saved OrderGenerationOptions. Private properties convert between
 * controls and typed values, and Model packs them into a new OrderGenerationOptions. Submit
 * validates the text fields, writes period, history and end date back to App.Config and
 * Shared.UpdateReorderSettings, then closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Admin.Stocks
{
    using Products = ValbeVan.Repository.Products;
    public partial class GenerateOrderDialog : ModernDialog
    {
        #region Private Members

        /// <summary>
        /// Repository that supplies the store list, the outlet check and the department, category
        /// and manufacturer lists for the selection combo.
        /// </summary>
        private readonly Products _rep;

        #endregion

        #region Constructor

        public GenerateOrderDialog()
        {
            _rep = new Products();

            // Must run before any control is touched below, since the named controls are only
            // created here.
            InitializeComponent();

            cmbDestination.ItemsSource = Shared.GetOrderRecipients();
            cmbDestination.SelectedIndex = 0;

            var periods = Shared.GetPeriodOptions();

            // One shared list backs all three period combos, and the Days, History and Validity
            // setters look up their item in it by Id.
            cmbDays.ItemsSource = periods;
            cmbDays.SelectedIndex = 0;

            cmbHistory.ItemsSource = periods;
            cmbHistory.SelectedIndex = 0;

            cmbValidity.ItemsSource = periods;
            cmbValidity.SelectedIndex = 2;

            var modes = Shared.GetProductSelectModes();
            // Only the description of the mode with Id 4 is renamed; First throws if the list
            // holds no such item.
            modes.First(x => x.Id == 4).Description = "Supplier Products";
            
            cmbSelectModes.ItemsSource = modes;
            cmbSelectModes.SelectedIndex = 0;

            // Period and history are seeded from config in days through their setters, replacing
            // the selection made above; validity keeps index 2.
            Days = new Period(App.Config.OrderPeriod, PeriodOptions.Day);
            History = new Period(App.Config.ReorderThreshold, PeriodOptions.Day);
            EndDate = Shared.Now;

            cmbStore.ItemsSource = _rep.GetStores(App.CurrentUser);

            cmbExclusion.ItemsSource = Shared.GetProductExclusions();
            cmbExclusion.SelectedIndex = 0;

            // The universal-data option is only offered when the repository reports more than one
            // outlet.
            chkUseUniversalData.Visibility = _rep.HasMultipleOutlets() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // The dialog's buttons are replaced by Submit plus the built-in CancelButton, and
            // Submit is first in the array so First() wires the right one.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so every list exists before saved values are
        /// matched against it.
        /// </summary>
        public GenerateOrderDialog(OrderGenerationOptions value) : this()
        {
            SelectMode   = value.SelectMode;
            Days         = value.Days;
            History      = value.History;
            EndDate      = value.EndDate;
            Validity     = value.Validity;

            if (value.Recipient != null)
                Recepient = value.Recipient;

            // SelectValue is looked up in cmbSelection's current items, so SelectMode has to be
            // set before it; First throws if the saved Id is not in that list.
            if (value.SelectValue != null)
                SelectValue = value.SelectValue;

            Exclusion = value.Exclusion;
            chkUseUniversalData.IsChecked = value.UseUniversal;
            chkApplyFactor.IsChecked = value.ApplyStoreFactor;

            // A StoreId of 0, which Model writes when the factor is off, still runs the lookup; if
            // no store matches, the selection is left as is.
            if (value.StoreId >= 0)
            {
                var store = (cmbStore.ItemsSource as List<Store>).FirstOrDefault(x => x.StoreId == value.StoreId);

                if (store != null)
                    cmbStore.SelectedItem = store;
            }
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Builds a fresh snapshot on every read; StoreId comes from the selected store only while
        /// the factor box is checked, which Submit makes sure has a selection.
        /// </summary>
        public OrderGenerationOptions Model
        {
            get
            {
                return new OrderGenerationOptions
                                 {
                                     SelectMode = SelectMode,
                                     Days = Days,
                                     History = History,
                                     SelectValue = SelectValue,
                                     EndDate = EndDate,
                                     Recipient = Recepient,
                                     Validity = Validity,
                                     ApplyStoreFactor = chkApplyFactor.IsChecked.Value,
                                     UseUniversal = chkUseUniversalData.IsChecked.Value,
                                     StoreId = chkApplyFactor.IsChecked.GetValueOrDefault() ?
                                     ((Store)cmbStore.SelectedItem).StoreId : 0,
                                     Exclusion = Exclusion
                                 };
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Convert.ToInt32 throws on non-numeric text, which is why Submit validates first; the
        /// unit is the selected item's Id cast to PeriodOptions, so text 14 with the Day item gives
        /// Period(14, Day).
        /// </summary>
        private Period Days
        {
            get
            {
                return new Period(Convert.ToInt32(txtDays.Text),
                                  (PeriodOptions)((ListItem)cmbDays.SelectedItem).Id);
            }
            set
            {
                txtDays.Text = value.Value.ToString();
                // First throws if no item in the shared period list has the option's Id.
                cmbDays.SelectedItem = ((List<ListItem>)cmbDays.ItemsSource).First(x => x.Id == (int)value.Option);
            }
        }

        private Period History
        {
            get
            {
                return new Period(Convert.ToInt32(txtHistory.Text),
                                  (PeriodOptions)((ListItem)cmbHistory.SelectedItem).Id);
            }
            set
            {
                txtHistory.Text = value.Value.ToString();
                cmbHistory.SelectedItem = ((List<ListItem>)cmbHistory.ItemsSource).First(x => x.Id == (int)value.Option);
            }
        }

        private DateTime EndDate
        {
            // An empty date picker falls back to Shared.Now rather than returning no date.
            get { return txtEndDate.SelectedDate ?? Shared.Now; }
            set { txtEndDate.SelectedDate = value; }
        }

        private Period Validity
        {
            get
            {
                return new Period(Convert.ToInt32(txtValidity.Text),
                                  (PeriodOptions)((ListItem)cmbValidity.SelectedItem).Id);
            }
            set
            {
                txtValidity.Text = value.Value.ToString();
                cmbValidity.SelectedItem = ((List<ListItem>)cmbValidity.ItemsSource).First(x => x.Id == (int)value.Option);
            }
        }

        private ListItem Recepient
        {
            get
            {
                return (ListItem)cmbDestination.SelectedItem;
            }
            set
            {
                cmbDestination.SelectedItem = ((List<ListItem>)cmbDestination.ItemsSource).First(x => x.Id == value.Id);
            }
        }

        private ProductSelectMode SelectMode
        {
            // Maps by list position, not by item Id, so the order of cmbSelectModes items lines up
            // with ProductSelectMode values.
            get { return (ProductSelectMode)cmbSelectModes.SelectedIndex; }
            set { cmbSelectModes.SelectedIndex = (int)value; }
        }

        private ListItem SelectValue
        {
            get
            {
                return (ListItem)cmbSelection.SelectedItem;
            }
            set
            {
                cmbSelection.SelectedItem = ((List<ListItem>)cmbSelection.ItemsSource).First(x => x.Id == value.Id);
            }
        }

        private ProductExclusion Exclusion
        {
            // Like SelectMode, the exclusion is read and written by list position.
            get { return (ProductExclusion)cmbExclusion.SelectedIndex; }
            set { cmbExclusion.SelectedIndex = (int)value; }
        }
        #endregion

        #region Events

        private void btnResetDate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Resets to the date part of now, midnight, unlike the EndDate fallback which keeps
            // the time.
            txtEndDate.SelectedDate = Shared.Now.Date;
        }

        private void chkApplyFactor_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reads IsChecked rather than assuming checked, so the same handler can show or hide
            // the store picker on both check and uncheck.
            wrpStore.Visibility = chkApplyFactor.IsChecked.GetValueOrDefault() ? 
                System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void cmbSelectModes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                var result = new List<ListItem>();

                // Switches on the item Id, and a mode with no matching case leaves the selection
                // list empty.
                switch ((ProductSelectMode)((ListItem)cmbSelectModes.SelectedItem).Id)
                {
                    // All and Supplier offer a single placeholder entry with Id 0 instead of a
                    // real list.
                    case ProductSelectMode.All:
                        result = new[] { new ListItem { Id = 0, Description = "All Products" } }.ToList();
                        break;
                    case ProductSelectMode.Department:
                        // Repository rows are mapped to ListItem and sorted by description for
                        // display.
                        result = _rep.GetDepartments().Select(x => new ListItem { Id = x.DepartmentId, Description = x.Description })
                            .OrderBy(x => x.Description).ToList();
                        break;
                    case ProductSelectMode.Category:
                        result = _rep.GetCategories().Select(x => new ListItem { Id = x.CategoryId, Description = x.Description })
                            .OrderBy(x => x.Description).ToList();
                        break;
                    case ProductSelectMode.Manufacturer:
                        result = _rep.GetManufacturers().Select(x => new ListItem { Id = x.ManufacturerId, Description = x.Name })
                            .OrderBy(x => x.Description).ToList();
                        break;
                    case ProductSelectMode.Supplier:
                        result = new[] { new ListItem { Id = 0, Description = "All Supplier Products" } }.ToList();
                        break;
                }

                cmbSelection.ItemsSource = result;
                // Selects the first entry; with an empty list nothing is selected and SelectValue
                // returns null.
                cmbSelection.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Repository errors are shown as an alert and the previous selection list stays in
                // place.
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var msg = new List<string>();

                // The else keeps each field to one message: empty, or else not numeric.
                if (string.IsNullOrEmpty(txtDays.Text)) msg.Add("Please enter a valid period");
                else if (!App.IsNumeric(txtDays.Text)) msg.Add("Period must be numeric");

                if (string.IsNullOrEmpty(txtHistory.Text)) msg.Add("Please enter a valid history");
                else if (!App.IsNumeric(txtHistory.Text)) msg.Add("History must be numeric");

                if (string.IsNullOrEmpty(txtValidity.Text)) msg.Add("Please enter a valid validity value");
                else if (!App.IsNumeric(txtValidity.Text)) msg.Add("Validity value must be numeric");

                if (chkApplyFactor.IsChecked.GetValueOrDefault()
                    && cmbStore.SelectedIndex < 0)
                    msg.Add("Please select an originating store from the list");

                // All messages are joined into one exception so the catch shows them together and
                // the dialog stays open.
                if (msg.Count > 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, msg));

                // History and period are stored as day counts via Period.Days; validity is not
                // persisted.
                App.Config.ReorderThreshold = History.Days;
                App.Config.ReorderEndDate = EndDate;
                App.Config.OrderPeriod = Days.Days;

                // ReorderSaferPeriod is passed through unchanged alongside the updated values.
                Shared.UpdateReorderSettings(App.Config.ReorderThreshold, App.Config.ReorderSaferPeriod,
                    App.Config.OrderPeriod, App.Config.ReorderEndDate);

                // Setting DialogResult closes the dialog and signals the caller to read Model.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Any failure, including validation, leaves DialogResult unset so the user can
                // correct the input.
                App.Alert(ex.Message);
            }
        }
        #endregion
    }
}
