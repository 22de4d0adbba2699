/*
 * Modal dialog that creates or edits a designation description and saves it through the repository
 * passed in by the caller. Submit checks the trimmed text, saves a new Designation built from the
 * dialog's fields, and sets DialogResult to true so the caller knows to reload.
 */
using System;
using System.Linq;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class DesignationDialog
    {
        private readonly ValbeVan.Repository.Staffs _rep;
        private readonly int _designationId;

        public DesignationDialog(ValbeVan.Repository.Staffs rep)
        {
            InitializeComponent();
            
            _rep = rep;

            // Submit is the default button, so pressing Enter runs Submit_Click; the dialog's own
            // CancelButton closes it without saving.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Chains to the first constructor so the buttons exist, then copies the id and text; Model
        /// later builds a fresh entity, so the passed model is not changed here.
        /// </summary>
        public DesignationDialog(ValbeVan.Repository.Staffs rep, Designation model) : this(rep)
        {
            Title = "Update Designation";
            _designationId = model.DesignationId;
            txtDescription.Text = model.Description;
        }

        public Designation Model => new Designation
        {
            DesignationId = _designationId,
            Description = txtDescription.Text.Trim(),
            UniversalId = string.Empty
        };

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failed check or save lands in the catch, so DialogResult stays unset and the
                // dialog remains open with the message shown.
                if (string.IsNullOrEmpty(txtDescription.Text.Trim())) throw new InvalidOperationException("you must enter a description");
                _rep.Save(Model);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
