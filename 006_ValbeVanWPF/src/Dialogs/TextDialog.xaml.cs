/*
 * Asks for one text value, optionally required to be numeric. Submit sets DialogResult to true
 * only when the value passes validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class TextDialog
    {
        readonly bool _isNumeric;

        public TextDialog(bool isNumeric = false)
        {
            InitializeComponent();

            _isNumeric = isNumeric;

            // Focusing here places the cursor in the box as soon as the dialog opens.
            txt.Focus();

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
        /// Sets the text after the chained constructor has built the controls and the buttons.
        /// </summary>
        public TextDialog(string text, bool isNumeric = false) : this(isNumeric)
        {
            txt.Text = text;
        }

        public string Text
        {
            get { return this.txt.Text; }
            set { this.txt.Text = value; }
        }

        /// <summary>
        /// Selecting all on focus lets typing replace the preset text.
        /// </summary>
        private void txtU_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> errors = new List<string>();

                // Checks run in else-if order: empty text reports only the label-based message,
                // and the numeric check applies only to non-empty text.
                if (string.IsNullOrEmpty(txt.Text))
                {
                    errors.Add($"Please enter a valid {lbl.Content}");
                }
                else if (_isNumeric && !App.IsNumeric(txt.Text))
                {
                    errors.Add("Please enter a valid number");
                }

                // Any error is raised as an exception, so the catch alerts and the dialog stays
                // open.
                if (errors.Count > 0)
                    throw new InvalidOperationException(string.Join(Environment.NewLine, errors));

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
