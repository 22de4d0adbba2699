/*
 * Collects a description for a stock adjustment type in a modal dialog. Submit closes it only
 * after validation passes. When editing, callers set TypeId first, then read Model once
 * DialogResult is true.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for AdjustmentTypeDialog.xaml
    /// </summary>
    public partial class AdjustmentTypeDialog : ModernDialog
    { 
        public AdjustmentTypeDialog()
        {
            InitializeComponent();
            // Submit is first so that First() below finds it to attach the handler.
            Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };

            Buttons.First().Click += Submit_Click;

        } 
        public int TypeId { get; set; }
        /// <summary>
        /// Built anew on each read, from TypeId and the text box at that moment.
        /// </summary>
        public StockAdjustmentType Model
        {
            get
            {
                return new StockAdjustmentType()
                {
                    TypeId = TypeId,
                    Description = txtDescription.Text
                };
            }
        }
        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();

               // Text made only of spaces passes this check.
               if (string.IsNullOrEmpty(txtDescription.Text))
                { errors.Add("you must enter a description"); }

                if (errors.Count > 0)
                {
                    // Errors travel as one newline-joined message, so the catch shows one alert
                    // and the dialog stays open.
                    throw new System.InvalidOperationException(string.Join(Environment.NewLine, errors));
                }
                this.DialogResult = true;

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message); 
            }
        }
    }
}
