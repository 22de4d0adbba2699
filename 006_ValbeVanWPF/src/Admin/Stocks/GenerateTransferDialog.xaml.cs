/*
 * A WPF dialog that collects settings for a stock transfer from a store to an outlet, asks the
 * stocks repository for candidate lines, and turns the usable ones into a TransferProducts result.
 * The private constructor fills every combo box. The public one then writes saved
 * TransferGenerationOptions into the controls through private properties that read and write the
 * controls directly, so the controls hold all state except the store. Submit_Click checks the text
 * fields, reads Options, calls GenerateTransfer, rounds quantities up to transfer factors when
 * asked, prices each line with the configured markup and sets DialogResult on success. Any failure
 * inside the handlers is shown through App.Alert and leaves the dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Admin.Stocks
{
    using Products = ValbeVan.Repository.Products;
    public partial class GenerateTransferDialog
    {
        private readonly Products _productrep;
        private readonly Repository.Stocks _stockrep;
        /// <summary>
        /// Set only by the public constructor; Options passes it on, and Submit_Click reads its
        /// StoreId and Name from there.
        /// </summary>
        private readonly Store _store;

        // Private: it gives no store, which Submit needs, so it only serves the constructor below.
        private GenerateTransferDialog(Repository.Stocks stockrep, Products productrep)
        {
            InitializeComponent();

            _stockrep = stockrep;
            _productrep = productrep;

            // Stored as a List because the Outlet setter casts ItemsSource back to List<Outlet>;
            // the period and selection setters rely on the same cast for their lists.
            cmbDestination.ItemsSource = _stockrep.GetOutlets(App.Config.OutletId).ToList();
            cmbDestination.SelectedIndex = 0;

            cmbDays.ItemsSource = Shared.GetPeriodOptions().ToList();
            cmbDays.SelectedIndex = 0;

            cmbHistory.ItemsSource = Shared.GetPeriodOptions().ToList();
            cmbHistory.SelectedIndex = 0;

            cmbValidity.ItemsSource = Shared.GetPeriodOptions().ToList();
            // Validity starts on the third period option, while the other two period boxes start
            // on the first.
            cmbValidity.SelectedIndex = 2;

            // SelectMode reads and writes SelectedIndex as the enum value, while the selection
            // handler reads each item's Id, so the two agree only while each remaining item's
            // position equals its Id.
            cmbSelectModes.ItemsSource = Shared.GetProductSelectModes().Where(x => x.Id != (int)ProductSelectMode.SelectedProducts).ToList();
            cmbSelectModes.SelectedIndex = 0;

            cmbExclusion.ItemsSource = Shared.GetProductExclusions();
            cmbExclusion.SelectedIndex = 0;

            // These config defaults count in days; the public constructor replaces them with the
            // values from its options.
            Days = new Period(App.Config.OrderPeriod, PeriodOptions.Days);
            Retention = new Period(App.Config.ReorderThreshold, PeriodOptions.Days);

            // IsDefault lets Enter trigger Submit; only this first button is wired to
            // Submit_Click.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public GenerateTransferDialog(Repository.Stocks stockrep, Products productrep, TransferGenerationOptions options)
            : this(stockrep, productrep)
        {
            // The store comes only from the options.
            _store = options.Store;
            // Set before SelectValue, because the SelectValue setter searches cmbSelection's list,
            // which cmbSelectModes_SelectionChanged rebuilds for the chosen mode.
            SelectMode = options.SelectMode;
            Days = options.Days;
            Retention = options.Retention;
            Validity = options.Validity;

            // A null outlet or selection keeps the first entry chosen above; a non-null one with
            // no match in the list makes First throw.
            if (options.Outlet != null) Outlet = options.Outlet;

            if (options.SelectValue != null) SelectValue = options.SelectValue;

            Exclusion = options.Exclusion;
        }

        /// <summary>
        /// Built anew from the controls on each read, so reading it parses the text boxes and
        /// throws on non-numeric text unless Submit_Click has checked them first.
        /// </summary>
        public TransferGenerationOptions Options => new TransferGenerationOptions(_store)
        {
            SelectMode = SelectMode,
            Days = Days,
            Retention = Retention,
            SelectValue = SelectValue,
            Outlet = Outlet,
            Validity = Validity,
            Exclusion = Exclusion
        };

        public TransferProducts TransferProducts { get; private set; }

        private Period Days
        {
            // Text "7" with the item whose Id is the days option gives a Period of 7 days; the
            // item Id is cast directly to PeriodOptions.
            get => new Period(Convert.ToInt32(txtDays.Text), (PeriodOptions)((ListItem)cmbDays.SelectedItem).Id);
            set
            {
                txtDays.Text = value.Value.ToString();
                // First throws InvalidOperationException when no item has the period's option Id.
                cmbDays.SelectedItem = ((List<ListItem>)cmbDays.ItemsSource).First(x => x.Id == (int)value.Option);
            }
        }

        private Period Retention
        {
            get => new Period(Convert.ToInt32(txtRetention.Text), (PeriodOptions)((ListItem)cmbHistory.SelectedItem).Id);
            set
            {
                txtRetention.Text = value.Value.ToString();
                cmbHistory.SelectedItem = ((List<ListItem>)cmbHistory.ItemsSource).First(x => x.Id == (int)value.Option);
            }
        }

        private Period Validity
        {
            get => new Period(Convert.ToInt32(txtValidity.Text), (PeriodOptions)((ListItem)cmbValidity.SelectedItem).Id);
            set
            {
                txtValidity.Text = value.Value.ToString();
                cmbValidity.SelectedItem = ((List<ListItem>)cmbValidity.ItemsSource).First(x => x.Id == (int)value.Option);
            }
        }

        private Outlet Outlet
        {
            get => (Outlet)cmbDestination.SelectedItem;
            // Matches by OutletId rather than by reference, so an outlet from saved options
            // selects the equal entry in the freshly loaded list.
            set => cmbDestination.SelectedItem = ((List<Outlet>)cmbDestination.ItemsSource).First(x => x.OutletId == value.OutletId);
        }

        private ProductSelectMode SelectMode
        {
            get => (ProductSelectMode)cmbSelectModes.SelectedIndex;
            set => cmbSelectModes.SelectedIndex = (int)value;
        }

        private ListItem SelectValue
        {
            get => (ListItem)cmbSelection.SelectedItem;
            set => cmbSelection.SelectedItem = ((List<ListItem>)cmbSelection.ItemsSource).First(x => x.Id == value.Id);
        }

        private ProductExclusion Exclusion
        {
            get => (ProductExclusion)cmbExclusion.SelectedIndex;
            set => cmbExclusion.SelectedIndex = (int)value;
        }

        private void cmbSelectModes_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                var values = new List<ListItem>();
                // Switches on the selected item's Id; a mode with no case leaves an empty
                // selection list.
                switch ((ProductSelectMode)((ListItem)cmbSelectModes.SelectedItem).Id)
                {
                    case ProductSelectMode.AllProducts:
                        // A single placeholder item with Id 0, so SelectValue still returns an
                        // item in this mode.
                        values = new List<ListItem> { new ListItem { Id = 0, Description = "All Products" } };
                        break;

                    case ProductSelectMode.Department:
                        // Each lookup is mapped to a ListItem keyed by its own id and sorted by
                        // text; manufacturers use Name as the text.
                        values = _productrep.GetDepartments().Select(x => new ListItem
                        {
                            Id = x.DepartmentId,
                            Description = x.Description
                        }).OrderBy(x => x.Description).ToList();
                        break;

                    case ProductSelectMode.Category:
                        values = _productrep.GetCategories().Select(x => new ListItem
                        {
                            Id = x.CategoryId,
                            Description = x.Description
                        }).OrderBy(x => x.Description).ToList();
                        break;

                    case ProductSelectMode.Manufacturer:
                        values = _productrep.GetManufacturers().Select(x => new ListItem
                        {
                            Id = x.ManufacturerId,
                            Description = x.Name
                        }).OrderBy(x => x.Description).ToList();
                        break;
                }

                cmbSelection.ItemsSource = values;
                cmbSelection.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private static bool TryGetFactor(List<TransferFactor> factors, int productId, out int factor)
        {
            // A product without a factor gets 1, and only factors above 1 return true, so 1, 0 or
            // negative factors never reach the division in Submit_Click.
            factor = factors.FirstOrDefault(x => x.productId == productId)?.Factor ?? 1;
            return factor > 1;
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();

                // Every field is checked before throwing, so all problems appear together in one
                // message, one per line, through the catch below.
                if (string.IsNullOrEmpty(txtDays.Text))
                    errors.Add("Please enter a valid period");
                else if (!App.IsNumeric(txtDays.Text)) errors.Add("Period must be numeric");

                if (string.IsNullOrEmpty(txtRetention.Text))
                    errors.Add("Please enter a valid retention period");
                else if (!App.IsNumeric(txtRetention.Text)) errors.Add("Retention period must be numeric");

                if (string.IsNullOrEmpty(txtValidity.Text))
                    errors.Add("Please enter a valid validity value");
                else if (!App.IsNumeric(txtValidity.Text)) errors.Add("Validity value must be numeric");

                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                var options = Options;
                var rtn = _stockrep.GenerateTransfer(options);
                var products = new TransferProducts(options.Store.StoreId);

                // Only the first failing case is reported: no lines at all, then no stock
                // available in the store, then nothing required at the outlet.
                if (!rtn.Any())
                    errors.Add("could not add products to list because, " + options.Outlet.Description +
                               " stock list is empty");
                else if (!rtn.Exists(x => x.Available > 0))
                    errors.Add("You do not have sufficient stocks in the selected store - " + options.Store.Name);
                else if (!rtn.Exists(x => x.Required > 0))
                    errors.Add("You already have sufficient stocks in the selected outlet - " + options.Outlet.Description);

                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // Factors are loaded only when the box is ticked; otherwise an empty list keeps
                // the loop from rounding.
                var factors = chkApplyFactor.IsChecked.GetValueOrDefault() ? _productrep.GetTransferFactorsByStore(options.Store.StoreId) : new List<TransferFactor>();
                // Only lines that both have stock available and are required are kept, in
                // alphabetical order.
                foreach (var r in rtn.Where(x => x.Available > 0 && x.Required > 0).OrderBy(x => x.Description))
                {
                    double q = r.Quantity;
                    int factor;
                    if (chkApplyFactor.IsChecked.GetValueOrDefault() && TryGetFactor(factors, r.ProductId, out factor))
                    {
                        // Rounds up to a whole multiple of the factor: 7 with factor 6 gives
                        // Ceiling(1.17) times 6, which is 12, while 12 stays 12.
                        q = Math.Ceiling(q / factor) * factor;
                    }

                    // Index is the 1-based position, taken from the count before AddItem;
                    // ExistingStockInTotal costs one repository call per line.
                    var tp = new TransferProduct
                    {
                        ProductId = r.ProductId,
                        Description = r.Description,
                        CurrentPrice = r.Price,
                        LastCost = r.CostPrice,
                        ExistingStockInStore = r.Stock,
                        ExistingStockInTotal = _stockrep.GetStockValue(r.ProductId),
                        Unit = r.Unit,
                        Index = products.Items.Count() + 1
                    };

                    // Price adds TransferMarkup as a percentage of cost: cost 10 with markup 25
                    // gives 10 + 250 / 100 = 12.5; with no positive markup the plain cost is used.
                    tp.OutletTransfers.Add(new TransferItem
                    {
                        Quantity = q,
                        OutletId = options.Outlet.OutletId,
                        Description = r.Description,
                        OutletDescription = options.Outlet.Description,
                        Price = App.Config.TransferMarkup > 0 ? r.CostPrice + (r.CostPrice * App.Config.TransferMarkup) / 100 : r.CostPrice,
                        ProductId = r.ProductId,
                        ExistingStock = r.OutletStock
                    });

                    products.AddItem(tp);
                }

                // Set before DialogResult so the caller can read the result once the dialog
                // closes; on any error it keeps its previous value.
                TransferProducts = products;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
