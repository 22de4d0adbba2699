/*
 * Dialog that asks for one lab test value against a reference range. It shows the test description
 * and the range, and the Submit button closes it with a true result only when the value is not
 * blank. Model then combines the reference, the test and the typed value into a TestResultModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Entities;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Medical.Laboratory
{
    public partial class LabResultItemDialog : ModernDialog
    {
        private readonly LabReference _reference;
        private readonly JournalService _test;
        
        /// <summary>
        /// An optional value fills the field in advance, so an existing result can be edited.
        /// </summary>
        public LabResultItemDialog(LabReference reference, JournalService test, string value = "")
        {
            InitializeComponent();
            _test = test;
            _reference = reference;
            
            txtDescription.Text = test.TestDescription;
            txtRange.Text = reference.Range;
            txtValue.Text = value;

            // Submit comes first in Buttons, so the handler is attached to the first button.
            Buttons = new []
            {
                new Button
                {
                    Content = "Submit", 
                    IsDefault=true
                }, 
                CancelButton
            };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// A new object is built each time this is read, using the text in the field at that
        /// moment; the value is not trimmed.
        /// </summary>
        public TestResultModel Model => new TestResultModel
        {
            ReferenceId = _reference.Id,
            MinValue = _reference.MinValue,
            MaxValue = _reference.MaxValue,
            Reference = _reference.Description,
            TestId = _test.Id,
            Test = _test.TestDescription,
            Range = _reference.Range,
            Value = txtValue.Text
        };
        
        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A value made only of whitespace is refused as well; the alert is shown and the
                // dialog stays open.
                if (string.IsNullOrEmpty(txtValue.Text.Trim()))
                    throw new InvalidOperationException("Please enter a valid value");
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
