/*
 * Lets the user search a list of wholesale items and pick one or more of them. The caller fills
 * oItems with the full set. Each key release in the search box filters that set into Items, which
 * sorts it by description and rebinds the list. Submit closes the dialog with a true result only
 * when something is selected, and the caller then reads Model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class AddWSDialog : ModernDialog
    {
        /// <summary>
        /// When true, Model hands back every item currently listed rather than only the selected
        /// ones.
        /// </summary>
        private readonly bool IsAll;

        /// <summary>
        /// This is the unfiltered source for the search. It must be set before typing, or the
        /// filter throws and the error is shown as an alert.
        /// </summary>
        public List<WholeSale> oItems { get; set; }

        public List<WholeSale> Items
        {
            get => (List<WholeSale>)this.lst.ItemsSource;
            set
            {
                // Clearing the source first makes the list drop its old items and rebind to the
                // newly sorted copy.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        public AddWSDialog()
        {
            InitializeComponent();

            this.Buttons = new[] { new Button() { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += this.Submit_Click;
        }

        public IEnumerable<WholeSale> Model
        {
            get
            {
                return IsAll ? (List<WholeSale>)this.lst.ItemsSource : this.lst.SelectedItems.Cast<WholeSale>();
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Does a case-insensitive substring match on the product code, both descriptions,
                // the category, the department and the manufacturer name, so an empty box matches
                // everything. A null anywhere along these references throws and lands in the alert
                // below.
                this.Items = oItems.Where(x =>
                    x.Product.Code.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Product.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Product.Category.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Product.Category.Department.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Product.Manufacturer.Name.ToLower().Contains(txtQ.Text.ToLower())
                ).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var errors = new List<string>();
                // A SelectedIndex below zero means nothing is selected, so the dialog stays open
                // with a message.
                if (this.lst.SelectedIndex < 0) errors.Add("Please search for and select a product");
                if (errors.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
