/*
 * Shows a general pick-one-item dialog over a combo bound to ListItem values. Many convenience
 * constructors turn entity lists into ListItem id/label pairs and chain to the main constructor.
 * The main constructor binds the list, optionally sorts it, preselects an id and replaces the
 * buttons with Submit and Cancel. The authorizing constructor chains with no preselection and
 * makes Submit require a UserDialog sign-in for the given role. Callers read the choice through
 * Item and can set or read extra text through Description.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace ValbeVan.WPF.Dialogs
{
    using StaffView = ValbeVan.Entities.StaffView;
    /// <summary>
    /// Interaction logic for InputSelectDialog.xaml
    /// </summary>
    public partial class SelectDialog : ModernDialog
    {
        /// <summary>
        /// Set only by the role constructor. When true, Submit's result comes from a UserDialog
        /// sign-in instead of being true straight away.
        /// </summary>
        private readonly bool _authorize;
        private readonly Roles _role;

        public SelectDialog(IEnumerable<ListItem> list, string title = "", int? id = null, bool orderList = false)
        {
            InitializeComponent();
            Title = title;
            // ItemsSource is always a List<ListItem>, which the casts in the preselect and
            // OrderById rely on. orderList sorts by Description, not by Id.
            cmb.ItemsSource = orderList ? list.OrderBy(x => x.Description).ToList() : list.ToList();

            try
            {
                if (id != null)
                {
                    // First throws when no item has that id. The empty catch swallows this, so the
                    // dialog opens with nothing selected.
                    cmb.SelectedItem = ((List<ListItem>)cmb.ItemsSource).First(x => x.Id == id);
                }
            }
            catch { }

            /// remove close
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Chains to the main constructor with no preselected id, then turns on authorization for
        /// the given role.
        /// </summary>
        public SelectDialog(IEnumerable<ListItem> list, Roles authorizeRole, string title = "")
            : this(list, title)
        {
            _authorize = true;
            _role = authorizeRole;
        }

        public SelectDialog(IEnumerable<Store> list) : this(list.Select(x => new ListItem(x.StoreId, x.Name)), "Select Store") { }
        public SelectDialog(IEnumerable<Outlet> list) : this(list.Select(x => new ListItem(x.OutletId, x.Description)), "Select Outlet") { }
        public SelectDialog(IEnumerable<Room> list) : this(list.Select(x => new ListItem(x.Id, x.Description)), "Select Room") { }
        public SelectDialog(IEnumerable<RoomView> list) : this(list.Select(x => new ListItem(x.Id, x.Description)), "Select Room") { }
        public SelectDialog(IEnumerable<Floor> list) : this(list.Select(x => new ListItem(x.Id, x.Description)), "Select Floor") { }
        public SelectDialog(IEnumerable<Building> list) : this(list.Select(x => new ListItem(x.Id, x.Description)), "Select Building") { }
        public SelectDialog(IEnumerable<UserGroup> list, int? id = null) : this(list.Select(x => new ListItem(x.Id, x.Description)), "Update User Group", id) { }
        public SelectDialog(IEnumerable<StaffView> list, int? id = null) : this(list.Select(x => new ListItem(x.StaffId, x.FullName)), "Select Staff", id) { }
        public SelectDialog(IEnumerable<UserView> list, int? id = null) : this(list.Select(x => new ListItem(x.UserId, x.FullName)), "Select Staff", id) { }
        public SelectDialog(IEnumerable<Entities.Account> list, string title = "Select Account", int? id = null) : this(list.Select(x => new ListItem(x.AccountId, x.Description)), title, id) { }
        /// <summary>
        /// The Printer value cast to int is used as the id to preselect.
        /// </summary>
        public SelectDialog(List<ListItem> listItems, Printer loginPrinter) : this(listItems, "Set Login Printer", (int)loginPrinter) { }
        /// <summary>
        /// Each value becomes both the id and the label. For example, (10, 20, 5, 10) gives items
        /// 20, 5, 10 and then OrderById reorders them to 5, 10, 20.
        /// </summary>
        public SelectDialog(int selected, params int[] values) : this(values.Select(x => new ListItem(x, x.ToString())), "Select Limit", selected) => OrderById();

        /// <summary>
        /// Null when nothing is selected, which Submit allows only for an editable combo.
        /// </summary>
        public ListItem Item => (ListItem)cmb.SelectedItem;

        public string Description
        {
            get => txDescription.Text;
            set => txDescription.Text = value;
        }

        /// <summary>
        /// Replaces ItemsSource with a new list sorted by Id.
        /// </summary>
        private void OrderById() => cmb.ItemsSource = ((List<ListItem>)cmb.ItemsSource).OrderBy(x => x.Id).ToList();


        /// <summary>
        /// submit action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An editable combo may hold typed text with no list selection, so that case
                // passes.
                if (cmb.SelectedIndex < 0 && !cmb.IsEditable)
                {
                    throw new InvalidOperationException("Please select an item from the list");
                }
                if (_authorize)
                {
                    // Use UserDialog to verify user authentication
                    var userDialog = new UserDialog(_role);
                    userDialog.ShowDialog();
                    // The sign-in outcome becomes this dialog's result, so a failed sign-in closes
                    // it with false rather than keeping it open.
                    DialogResult = userDialog.DialogResult.Value;
                }
                else
                {
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
