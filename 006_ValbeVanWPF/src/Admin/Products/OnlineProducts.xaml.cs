/*
 * Provides two admin views for products. A modal dialog lists categories from the repository and
 * filters them by search text. On submit it moves a fixed set of product ids to the chosen
 * category, then closes with a true DialogResult. The user control shows products fetched with the
 * online flag set. It keeps the whole fetched list in _products and displays filtered or sorted
 * copies through Models. It adds products (offered from the list fetched with the flag false)
 * through AddItemsDialog, removes selected ones, and reloads from the repository after each
 * change.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ListItem = ValbeVan.Entities.ListItem;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class ChangeCategoryDialog : ModernDialog
    {
        #region Declarations

        private readonly Repository.Products _repo;
        private readonly List<int> _productIds;
        private readonly List<Category> _categories;

        #endregion


        #region Constructors

        public ChangeCategoryDialog(Repository.Products repo, List<int> productIds)
        {
            InitializeComponent();
            _repo = repo;
            _productIds = productIds;
            // Categories are read once here, so the search box filters this cached list and never
            // queries the repository again.
            _categories = _repo.GetCategories();
            lst.ItemsSource = _categories;
            // The button row is replaced by Submit and the built-in Cancel. IsDefault lets Enter
            // trigger Submit, whose handler is wired to the first element of the array.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Each keystroke filters the full _categories list again, so clearing the text restores
        /// every category.
        /// </summary>
        private void txtSearch_OnTextChanged(object sender, string e) => lst.ItemsSource = _categories.Where(x => x.Description.Search(txtSearch.Text)).ToList();

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                // Validation messages are joined by newlines and thrown. The catch shows them, and
                // because DialogResult stays unset the dialog remains open.
                if (lst.SelectedIndex < 0)
                {
                    errors.Add("Please select a category from the list");
                }
                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                // The move runs only with a selection. DialogResult is set after the call returns,
                // so a repository exception keeps the dialog open.
                _repo.MoveToCategory((lst.SelectedItem as Category).CategoryId, App.CurrentUser.Username, _productIds.ToArray());
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion
    }


    /// <summary>
    /// Interaction logic for OnlineProducts.xaml
    /// </summary>
    public partial class OnlineProducts : UserControl
    {
        #region Fields

        private readonly Repository.Products _rep = new Repository.Products();
        private bool _descending;
        private string _path = string.Empty;

        #endregion


        #region Properties

        /// <summary>
        /// The getter casts ItemsSource back, which holds because every assignment here stores a
        /// List&lt;ProductView&gt;. The setter always re-sorts by Description, so a header sort is
        /// lost on the next refresh or search.
        /// </summary>
        protected List<ProductView> Models
        {
            get => (List<ProductView>)lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Holds the unfiltered list from the last refresh; searches filter this rather than what
        /// is on screen.
        /// </summary>
        public List<ProductView> _products;

        #endregion


        #region Constructors

        public OnlineProducts() => InitializeComponent();

        #endregion


        #region Methods

        private void this_loaded(object sender, RoutedEventArgs e) => RefreshList();

        private void RefreshList()
        {
            try
            {
                // Any failure in the refresh is swallowed, leaving the previous list displayed.
                _products = _rep.GetProductViews(ProductSwitchItem.Online, true);
                Models = _products.ToList();
                lst.Focus();
            }
            catch { }
        }
        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Matching is a case-insensitive substring test on Tags; for example "MUG" matches
                // tags "coffee mug". Errors are swallowed and the list is left unchanged.
                Models = _products.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // _path and _descending are passed by ref so the helper can carry the sort column and
            // direction from one header click to the next.
            List<ProductView> sorted = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
            lst.ItemsSource = null;
            lst.ItemsSource = sorted;
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var win = new AddItemsDialog(_rep.GetProductViews(ProductSwitchItem.Online, false));
                win.ShowDialog();
                if (win.DialogResult.Value)
                {
                    // Keys of the items picked in the dialog are switched to online, then the list
                    // reloads.
                    _rep.SwitchProductItem(ProductSwitchItem.Online, App.CurrentUser.Username, true, win.SelectedItems.Select(x => x.Key).ToArray());
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var models = lst.SelectedItems.Cast<ProductView>();
                    // The alert result's text, lowercased, must equal "yes" before anything is
                    // removed.
                    var result = App.Alert("Are you sure you want to remove the selected product(s) from online list", MessageBoxButton.YesNo).ToString().ToLower();
                    if (result == "yes")
                    {
                        _rep.SwitchProductItem(ProductSwitchItem.Online, App.CurrentUser.Username, false, models.Select(x => x.UniversalId).ToArray());
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Product could not be removed, " + ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e) => RefreshList();

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: with ActualHeight 500 the list gets 392; the Math.Max clamp keeps heights
            // below 108 from going negative.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }

        #endregion
    }
}
