/*
 * Collects a description, quantity and remarks for one health-record item and hands them back
 * through the Item property once Submit validates the input. The constructors differ only in what
 * they prefill: a bare type, a sales item's id and description, or every field of an existing
 * HealthRecordItem. Callers read Item after the dialog closes with DialogResult true. Item builds
 * a new object from the controls on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Medical.Clinic
{
    /// <summary>
    /// Interaction logic for AddItemDialog.xaml
    /// </summary>
    public partial class AddItemDialog : ModernDialog
    {
        public Repository.Medical rep;
        private readonly int _itemId;
        private readonly SalesItemType _type;
        /// <summary>
        /// Every other constructor chains here first, so InitializeComponent has created the text
        /// boxes before they are filled.
        /// </summary>
        public AddItemDialog(SalesItemType type)
        {
            InitializeComponent();
            _type = type;
            Buttons = new[] { new System.Windows.Controls.Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Id is _itemId, which stays 0 when the dialog was opened with only a type.
        /// </summary>
        public Entities.HealthRecordItem Item
        {
            get
            {
                return new Entities.HealthRecordItem()
                {
                    Id          = _itemId,
                    Type        = _type,
                    Description = txtDescription.Text,
                    Quantity    = (int)txtQuantity.Quantity,
                    Remarks     = txtRemarks.Text
                };
            }
        }

        public AddItemDialog(Entities.SalesItem selectedItem)
            :this(selectedItem.ItemType)
        {
            _itemId                 = selectedItem.Id;
            txtDescription.Text     = selectedItem.Description;
        }

        public AddItemDialog(Entities.HealthRecordItem item)
            :this(item.Type)
        {
            _itemId                 = item.Id;
            txtDescription.Text     = item.Description;
            txtRemarks.Text         = item.Remarks;
            txtQuantity.Quantity    = item.Quantity;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Failures are gathered before throwing so the alert lists every problem, each on
                // its own line; the catch below keeps the dialog open.
                var errors = new List<string>();
                if (string.IsNullOrWhiteSpace(txtDescription.Text)) {
                    errors.Add("please enter a description");
                }
                if (txtQuantity.Quantity <= 0) {
                    errors.Add("you must enter a valid quantity");
                }
                if (errors.Count > 0) {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));
                }
                if ((int)txtQuantity.Quantity <= 0) {
                    txtQuantity.Quantity = 1;
                }
                // Setting DialogResult closes the dialog and signals the caller that Item can be
                // read.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
