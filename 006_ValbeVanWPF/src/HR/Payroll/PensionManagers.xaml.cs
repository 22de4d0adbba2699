/*
 * Shows the pension managers in a list sorted by name and lets the user add, edit and delete them.
 * Add and edit open PensionManagerDialog; edit fills the dialog with the selected item first.
 * After a confirmed dialog the returned Model is saved through the shared Payrolls repository.
 * After any save or delete the list is reloaded from the repository, so it shows stored data and
 * not local changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.HR.Payroll
{
	public partial class PensionManagers : System.Windows.Controls.UserControl
	{
		private Repository.Payrolls rep = new Repository.Payrolls();
		protected List<PensionManager> Models
		{
			set
			{
				// Setting the source to null first makes the list rebind even when the new list is
				// built from the same data.
				lst.ItemsSource = null;
				lst.ItemsSource = value.OrderBy(x => x.Name).ToList();
				System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
			}
		}
		public PensionManagers()
		{
			InitializeComponent();
			this.Models = rep.GetPensionManagers();
		}

		private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			var dlg = new PensionManagerDialog();
			dlg.ShowDialog();
			if (dlg.DialogResult.Value)
			{
				rep.Save(dlg.Model);
				this.Models = rep.GetPensionManagers();
			}
		}
		private void lmEdit_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Nothing happens when no row is selected.
			if (lst.SelectedIndex >= 0)
			{
				var model = (PensionManager)lst.SelectedItem;
				var dlg = new PensionManagerDialog();
				dlg.Heading.Text = $"Update Pension Manager";
				dlg.Id = model.Id;
				dlg.txtCode.Text = model.Code;
				dlg.txtName.Text = model.Name;
				dlg.ShowDialog();
				if (dlg.DialogResult.Value)
				{
					rep.Save(dlg.Model);
					this.Models = rep.GetPensionManagers();
				}
			}
		}
		private void lmDelete_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				if (lst.SelectedIndex >= 0)
				{
					var model = (PensionManager)lst.SelectedItem;
					// The message-box result is turned into lowercase text and compared with
					// "yes", so every other answer leaves the item in place.
					if (App.Alert($"Are you sure you want to delete {model.Name}", System.Windows.MessageBoxButton.YesNo).ToString().ToLower() == "yes")
					{
						rep.Delete(model);
						this.Models = rep.GetPensionManagers();
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure in the delete or the reload is shown to the user with this prefix.
				App.Alert("Item could not be deleted, " + ex.Message);
			}
		}
		private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
		{
			try
			{
				// The list keeps 150 units below it; if the control is less than 150 high, the
				// negative height throws and the empty catch ignores it.
				lst.Height = ActualHeight - 150;
			}
			catch{}
		}
	}
}
