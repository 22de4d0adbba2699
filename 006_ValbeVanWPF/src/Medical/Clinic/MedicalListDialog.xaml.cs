/*
 * Lets the user create or update a health record whose content is a list of text lines, typed one
 * at a time into txtItem and shown in lstItems. _itemList holds the lines, and _editIndex decides
 * whether the next entry appends (-1) or overwrites the line picked in the list. Selecting a line
 * loads it into the box, and adding or deleting resets the index to -1. The update constructor
 * chains to the new-record one and then loads the existing record's id, description, date and
 * lines. Submit gathers every validation problem into one message; otherwise it serializes the
 * lines into a HealthRecord, saves it and closes with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using ValbeVan.Entities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for MedicalListDialog.xaml
    /// </summary>
    public partial class MedicalListDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Medical _rep;
        private readonly int _patientId;

        protected int _consultationId;
        protected HealthRecordType _recordType;

        /// <summary>
        /// -1 means the next entry is appended; otherwise it is the position in _itemList that the
        /// next entry overwrites.
        /// </summary>
        private int _editIndex;
        private readonly int _recordId;
        private List<string> _itemList;

        public MedicalListDialog(ValbeVan.Repository.Medical rep, int patientId, HealthRecordType recordType, string title,
            int consultationId = 0)
        {
            InitializeComponent();
            Title = $"NEW {title.ToUpper()}";
            _rep = rep;
            _patientId = patientId;

            _recordType = recordType;
            _consultationId = consultationId;
            _editIndex = -1;
            _recordId = 0;
            ItemList = new List<string>();

            var now = Shared.Now;
            txtDescription.Text = $"{title} added on {now:dddd, dd MMMM yyy}";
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

            Buttons.First().Click += Submit_Click;
        }

        public MedicalListDialog(ValbeVan.Repository.Medical rep, int patientId, HealthRecordType recordType, string title,
            HealthRecord item, int consultationId = 0) : this(rep, patientId, recordType, title, consultationId)
        {
            // The chained constructor has run first, so these values replace its defaults.
            Title = $@"UPDATE {title.ToUpper()}";

            _recordId = item.RecordId;
            txtDescription.Text = item.Description;
            // Reads back the list of strings that Submit_Click stores in JsonData through
            // Shared.ObjectToString.
            ItemList = Shared.StringToObject<List<string>>(item.JsonData);
            txtDateTime.Text = item.Date.ToString();
        }

        public List<string> ItemList
        {
            get => _itemList;
            set
            {
                // Handlers change _itemList in place and then assign it back here; the null
                // assignment makes the ListBox rebind to the same instance.
                _itemList = value;

                lstItems.ItemsSource = null;
                lstItems.ItemsSource = value;

                System.Windows.Data.CollectionViewSource.GetDefaultView(this.lstItems.ItemsSource).Refresh();
            }
        }

        private void TxtItem_GotFocus(object sender, RoutedEventArgs e)
        {
            txtItem.SelectAll();
        }

        private void TxtItem_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Pressing the return key acts like the add button, and marking the event handled
            // stops it from routing further.
            if (e.Key.ToString().ToLower() == "return")
            {
                BtnAddToList_Click(sender, e);
                e.Handled = true;
            }
        }

        private void BtnAddToList_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Empty text is ignored, and _editIndex is left unchanged.
                if (!string.IsNullOrEmpty(txtItem.Text))
                {
                    if (_editIndex >= 0)
                    {
                        // For example, with ["a","b"], selecting "b" sets _editIndex to 1; typing
                        // "c" and adding gives ["a","c"] and resets the index to -1.
                        _itemList[_editIndex] = txtItem.Text;
                    }
                    else
                    {
                        _itemList.Add(txtItem.Text);
                    }

                    ItemList = _itemList;

                    txtItem.Text = string.Empty;
                    _editIndex = -1;
                    txtItem.Focus();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void LstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The index check also skips the event raised when rebinding clears the selection.
                if (lstItems.SelectedIndex >= 0)
                {
                    txtItem.Text = lstItems.SelectedItem.ToString();
                    _editIndex = lstItems.SelectedIndex;

                    txtItem.SelectAll();
                    txtItem.Focus();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void LstDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstItems.SelectedIndex >= 0)
                {
                    _itemList.RemoveAt(lstItems.SelectedIndex);
                    
                    ItemList = _itemList;

                    // The reset keeps a pending edit from writing to a shifted or missing
                    // position. For example, after deleting index 0 from three lines, an old index
                    // of 2 would be out of range.
                    _editIndex = -1;
                }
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
                // All checks run and their messages are joined with newlines into one alert. For
                // example, an empty description and no lines give two lines of text.
                var problems = new List<string>();
                if (string.IsNullOrEmpty(txtDescription.Text))
                {
                    problems.Add("please enter a description");
                }

                if (string.IsNullOrEmpty(txtDateTime.Text))
                {
                    problems.Add("please select a valid date");
                }

                if (_itemList.Count() == 0)
                {
                    problems.Add("please add at-least one item to the list");
                }

                if (problems.Count != 0)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, problems));
                }

                // A date that Convert.ToDateTime cannot parse throws here, is caught below, and
                // leaves the dialog open without saving.
                var rec = new HealthRecord
                {
                    RecordId = _recordId,
                    PatientId = _patientId,
                    TypeId = (int)_recordType,
                    ConsultationId = _consultationId,
                    Description = txtDescription.Text,
                    Date = Convert.ToDateTime(txtDateTime.Text),
                    JsonData = Shared.ObjectToString(ItemList),
                    EnteredOn = Shared.Now,
                    EnteredBy = App.CurrentUser.Username,
                    StaffId = App.CurrentUser.UserId
                };

                _rep.Save(rec);
                // This line is reached only after Save returns, so a failed save shows an alert
                // and keeps the dialog open.
                DialogResult = true;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    }
}
