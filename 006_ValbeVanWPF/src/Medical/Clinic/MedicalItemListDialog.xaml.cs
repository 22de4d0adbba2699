/*
 * Lets the user build or edit a health record made of item lines. A searchable catalogue of sales
 * items fills lstProducts, and items picked from it, or entered as services, collect in lst. The
 * first constructor sets up a new record with a default description and the current time. The
 * second chains to it and then loads an existing record's id, description, date and items.
 * ItemList reads and writes lst.ItemsSource directly, so the bound list is the only store of
 * chosen items, and each edit fetches it, changes it and assigns it back. Submit validates the
 * form, serializes the items into a HealthRecord and saves it through the shared repository before
 * closing with a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for MedicalItemListDialog.xaml
    /// </summary>
    public partial class MedicalItemListDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Medical _rep;
        private readonly int _patientId;

        protected int _consultationId;
        protected HealthRecordType _recordType;

        /// <summary>
        /// Full catalogue as last loaded; the search filter and the clear button both start from
        /// it.
        /// </summary>
        private List<SalesItem> _items;
        /// <summary>
        /// Stays 0 unless the update constructor sets it from the record being edited; it is
        /// written into the saved record as RecordId.
        /// </summary>
        private readonly int _recordId;

        public MedicalItemListDialog(ValbeVan.Repository.Medical rep, int patientId, HealthRecordType recordType, string title, int consultationId = 0)
        {
            InitializeComponent();
            Title = $"NEW {title.ToUpper()}";
            _rep = rep;
            _patientId = patientId;

            _recordType = recordType;
            _consultationId = consultationId;
            _recordId = 0;

            ItemList = new List<HealthRecordItem>();

            var now = Shared.Now;
            txtDescription.Text = $"{title} added on {now:dddd, dd MMMM yyy}";
            // The current-culture text written here is parsed back with Convert.ToDateTime in
            // Submit_Click.
            txtDateTime.Text = now.ToString();

            Buttons = new[]
            {
                new Button
                {
                    Content = "Submit",
                    IsDefault = true
                },
                CancelButton
            };

            // Only the first button, Submit, gets a handler here; CancelButton is the dialog's
            // own.
            Buttons.First().Click += Submit_Click;
        }

        public MedicalItemListDialog(ValbeVan.Repository.Medical rep, int patientId, HealthRecordType recordType, string title,
            HealthRecord item, int consultationId = 0) : this(rep, patientId, recordType, title, consultationId)
        {
            // The chained constructor has already run, so this replaces its title, description,
            // empty list and current time with the record's values.
            Title = $@"UPDATE {title.ToUpper()}";

            _recordId = item.RecordId;
            txtDescription.Text = item.Description;
            // JsonData holds the list that Submit_Click writes with Shared.ObjectToString; here it
            // is read back as a List<HealthRecordItem>.
            ItemList = Shared.StringToObject<List<HealthRecordItem>>(item.JsonData);
            txtDateTime.Text = item.Date.ToString();
        }

        /// <summary>
        /// Write-only view of the catalogue; the unfiltered set stays in _items.
        /// </summary>
        protected List<SalesItem> Models
        {
            set
            {
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value;

                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lstProducts.ItemsSource).Refresh();
            }
        }

        List<HealthRecordItem> ItemList
        {
            // The cast relies on the setter always assigning a List<HealthRecordItem>.
            get { return (List<HealthRecordItem>) lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;

                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }
     
        void This_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshProducts();
        }
        
        private void RefreshProducts()
        {
            try
            {
                _items = _rep.GetAllItems().ToList();
                // If a search is active, the filter is re-applied to the fresh catalogue by
                // calling the key handler directly; it does not read its event argument, so null
                // is passed.
                if (txtQ.Text != "")
                {
                    txtQ_KeyUp(this, null);
                }
                else
                {
                    Models = _items;
                }

                lst.Focus();
            }
            catch (Exception e)
            {
                App.Alert(e.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshProducts();
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Codes must match exactly and case-sensitively, while tags match as a
                // case-insensitive substring. For example, "AB1" finds code "AB1" but not "ab1",
                // and "ORAL" finds tags "antibiotic, oral".
                Models = _items
                    .Where(x => x.Code == txtQ.Text || x.Tags.ToLower().Contains(txtQ.Text.ToLower()))
                    .ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e)
        {
            txtQ.Text = "";
            Models = _items;
        }

        private void lmAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    var addDlg = new AddItemDialog((SalesItem)lstProducts.SelectedItem);
                    addDlg.ShowDialog();

                    // DialogResult is nullable, so it is tested for null before reading its value.
                    if (addDlg.DialogResult != null && addDlg.DialogResult.Value)
                    {
                        // The same list instance is reassigned after the change; the setter nulls
                        // the source first so the ListView shows the new line.
                        var theList = ItemList;
                        theList.Add(addDlg.Item);
                        ItemList = theList;
                    }

                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This dialog starts from the Service type rather than a catalogue entry, for
                // lines that are not picked from lstProducts.
                var addDlg = new AddItemDialog(SalesItemType.Service);
                addDlg.ShowDialog();

                if (addDlg.DialogResult != null && addDlg.DialogResult.Value)
                {
                    var theList = ItemList;
                    theList.Add(addDlg.Item);
                    ItemList = theList;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmUpdate_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The index is captured before the dialog opens and is used to write back into
                    // the same position.
                    var index = lst.SelectedIndex;

                    var listItems = ItemList;
                    var dlg = new AddItemDialog(listItems[index]);
                    dlg.ShowDialog();

                    if (dlg.DialogResult != null && dlg.DialogResult.Value)
                    {
                        var item = dlg.Item;
                        // Only these four fields are copied onto the stored item, so its other
                        // properties keep their values.
                        listItems[index].Description = item.Description;
                        listItems[index].Remarks    = item.Remarks;
                        listItems[index].Quantity = item.Quantity;
                        listItems[index].Type = item.Type;
                        ItemList = listItems;
                    }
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
                    var theList = ItemList;
                    // Positions in lst match ItemList because lst displays that list directly.
                    theList.RemoveAt(lst.SelectedIndex);
                    ItemList = theList;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ItemList = new List<HealthRecordItem>();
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
                // Checks run in order, and only the first failure is reported in the alert; the
                // dialog stays open.
                if (string.IsNullOrEmpty(txtDescription.Text))
                {
                    throw new InvalidOperationException("please enter a description");
                }

                if (string.IsNullOrEmpty(txtDateTime.Text))
                {
                    throw new InvalidOperationException("please select a valid date");
                }

                if (ItemList.Count() == 0)
                {
                    throw new InvalidOperationException("please add at-least one item to the list");
                }

                // If Convert.ToDateTime cannot parse the text, the exception is caught below and
                // shown, and nothing is saved.
                var rec = new HealthRecord
                {
                    RecordId = _recordId,
                    PatientId = _patientId,
                    TypeId = (int) _recordType,
                    ConsultationId = _consultationId,
                    Description = txtDescription.Text,
                    Date = Convert.ToDateTime(txtDateTime.Text),
                    JsonData = Shared.ObjectToString(ItemList),
                    EnteredOn = Shared.Now,
                    EnteredBy = App.CurrentUser.Username,
                    StaffId = App.CurrentUser.UserId
                };

                _rep.Save(rec);
                // Setting DialogResult closes the dialog, and it is reached only after Save
                // returns without throwing.
                DialogResult = true;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            // Routed-event entry point that forwards to the mouse overload; that overload never
            // reads its event argument, so null is passed.
            lmUpdate_Click(sender, (System.Windows.Input.MouseButtonEventArgs)null);
        }

        private void lmRestart_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
