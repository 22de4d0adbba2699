/*
 * Shows a searchable, sorted list of services, products, manufacturers, categories or departments
 * and returns the rows the user picks. Each entity-specific constructor maps its entities to
 * ListItem values and passes them to the common constructor. That constructor keeps the full set
 * in _items and displays it through Items. Typing rebuilds Items from _items by matching the query
 * against Tags. Submit closes the dialog only when at least one row is selected.
 */
using ValbeVan.Data;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Dialogs
{
    public partial class AddItemsDialog
    {
        readonly bool _isAll;

        /// <summary>
        /// Unfiltered copy of every item; each search filters from this list, so searches never
        /// stack.
        /// </summary>
        private readonly System.Collections.Generic.List<ListItem> _items;

        public System.Collections.Generic.List<ListItem> Items
        {
            // The cast holds because the setter always assigns a List.
            get { return (System.Collections.Generic.List<ListItem>)this.lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first forces the list to rebind to the new sorted list.
                lst.ItemsSource = null; // remove old
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Every other constructor chains here, so the Submit wiring below applies to all of them.
        /// </summary>
        public AddItemsDialog(System.Collections.Generic.IEnumerable<ListItem> items)
        {
            InitializeComponent();

            _items = items.ToList();
            this.Items = this._items;

            // Submit must stay first, because the Click handler is attached to Buttons.First().
            Buttons = new[]
            {
                new Button()
                {
                    Content = "Submit",
                    IsDefault = true
                },
                CancelButton,
            };

            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Selects every item whose Key appears in ids; ids that match no item are ignored.
        /// </summary>
        public void ApplySelected(System.Collections.Generic.IEnumerable<string> ids )
        {
            _items.Where(x => ids.Contains(x.Key)).ToList().ForEach(x => lst.SelectedItems.Add(x));
        }

        /// <summary>
        /// Building Tags reads x.Department, so each service needs its department loaded.
        /// </summary>
        public AddItemsDialog(System.Collections.Generic.IEnumerable<Service> items) : this(items.Select(x =>
        {
            ListItem item = new ListItem();
            item.Description = x.Description;
            item.GroupId = x.DepartmentId;
            item.Id = x.ServiceId;
            item.Key = x.UniversalId;
            // Joins description, department and code with commas, so a search can match any of
            // them.
            item.Tags = $"{x.Description},{x.Department.Description},{x.Code}";
            return item;
        })) { }

        /// <summary>
        /// Tags needs Manufacturer, Category and Category.Department loaded, otherwise building it
        /// throws.
        /// </summary>
        public AddItemsDialog(System.Collections.Generic.IEnumerable<Product> items) : this(items.Select(x =>
        {
            ListItem item = new ListItem();
            item.Description = x.Description;
            item.GroupId = x.CategoryId;
            item.Id = x.ProductId;
            item.Key = x.UniversalId;
            item.Tags = $"{x.Description},{x.Manufacturer.Name},{x.Category.Description},{x.Category.Department.Description},{x.Code}";
            return item;
        })) { }

        public AddItemsDialog(System.Collections.Generic.IEnumerable<ProductView> items) : this(items.Select(x => new ListItem
        {
            Description = x.Description,
            GroupId = x.DepartmentId,
            Id = x.ProductId,
            Key = x.UniversalId,
            Tags = x.Tags
        })) { }

        public AddItemsDialog(System.Collections.Generic.IEnumerable<Manufacturer> items) : this(items.Select(x => new ListItem
        {
            Description = x.Name,
            GroupId = x.ManufacturerId,
            Id = x.ManufacturerId,
            Key = x.UniversalId,
            Tags = x.Name.ToLower()
        })) { }

        public AddItemsDialog(System.Collections.Generic.IEnumerable<Category> items) : this(items.Select(x => new ListItem
        {
            Description = x.Description,
            GroupId = x.CategoryId,
            Id = x.CategoryId,
            Key = x.UniversalId,
            Tags = $"{x.Description} {x.Department.Description}".ToLower()
        })) { }

        public AddItemsDialog(System.Collections.Generic.IEnumerable<Department> items) : this(items.Select(x => new ListItem
        {
            Description = x.Description,
            GroupId = x.DepartmentId,
            Id = x.DepartmentId,
            Key = x.UniversalId,
            Tags = x.Description.ToLower()
        })) { }

        /// <summary>
        /// When _isAll is set, returns every visible row instead of only the highlighted ones.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ListItem> SelectedItems
        {
            get
            {
                if (_isAll)
                    return (System.Collections.Generic.List<ListItem>)this.lst.ItemsSource;
                return this.lst.SelectedItems.Cast<ListItem>();
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Runs on every key release and matches substrings case-insensitively. For example,
            // "bolt" matches Tags "Hex Bolt,...". An empty query matches everything, because
            // Contains("") is true.
            this.Items = _items.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A negative SelectedIndex means no row is selected. The message is raised as an
                // exception so that the catch below shows it.
                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please search for and select a product");

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                // The alert leaves DialogResult unset, so the dialog stays open for another try.
                App.Alert(ex.Message);
            }
        }
    }
}
