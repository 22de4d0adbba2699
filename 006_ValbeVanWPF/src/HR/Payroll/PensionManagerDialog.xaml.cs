/*
 * Holds the form used to add or edit a pension manager. Submit only closes the dialog after it
 * checks that both code and name are filled in. The caller reads Model afterwards and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.HR.Payroll
{
	public partial class PensionManagerDialog : ModernDialog
	{
		/// <summary>
		/// Callers set this to an existing manager's id when editing; for a new manager it keeps
		/// its default.
		/// </summary>
		public int Id { get; set; }
		public PensionManagerDialog()
		{
			InitializeComponent();
			Buttons = new[] { new System.Windows.Controls.Button() { Content = "Submit", IsDefault = true }, CancelButton };
			Buttons.First().Click += Submit_Click;
		}

		public PensionManager Model
		{
			// Builds a new entity on each read from the trimmed text boxes, stamped with the
			// current user and Shared.Now.
			get
			{
				return new PensionManager()
				{
					Id = this.Id,
					Code = txtCode.Text.Trim(),
					Name = txtName.Text.Trim(),
					UpdatedBy = App.CurrentUser.Username,
					UpdatedOn = Shared.Now
				};
			}
		}

		void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				List<string> errors = new List<string>();
				// The text is trimmed first, so a value made only of spaces is rejected.
				if (string.IsNullOrEmpty(txtCode.Text.Trim())) { errors.Add("you must enter a code"); }
				if (string.IsNullOrEmpty(txtName.Text.Trim())) { errors.Add("you must enter a name"); }
				if (errors.Count > 0) { throw new InvalidOperationException(string.Join(Environment.NewLine, errors)); }
				DialogResult = true;
			}
			catch (Exception ex) { App.Alert(ex.Message); }
		}
	}
}
