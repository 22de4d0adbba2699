/*
 * Shows payroll banks ordered by name and edits them through BankDialog. Add opens an empty
 * dialog, and edit fills it with the selected bank's id, code and name. Both save win.Model
 * through the repository and reload the full bank list only when the dialog returns true. Delete
 * asks for confirmation, deletes and reloads.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for Banks.xaml
    /// </summary>
    public partial class Banks : UserControl
    {
        protected List<PayrollBank> Models
        {
            // Write-only. Each assignment rebinds the list to a name-ordered copy of the value.
            set {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Name).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private Repository.Payrolls rep = new Repository.Payrolls();
        public Banks()
        {
            InitializeComponent();
            this.Models = rep.GetBanks();
        }

        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var win = new BankDialog();
            win.ShowDialog();
            if (win.DialogResult.Value)
            {
                rep.Save(win.Model);
                this.Models = rep.GetBanks();
            }
        }

        private void lmEdit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (lst.SelectedIndex >= 0)
            {
                var model = (PayrollBank)lst.SelectedItem;
                var win = new BankDialog();
                win.Heading.Text = "Update Product Bank";
                // The id is the only field that separates this save from an add, where BankId
                // stays 0.
                win.BankId = model.BankId;
                win.txtCode.Text = model.Code;
                win.txtName.Text = model.Name;
                win.ShowDialog();
                if (win.DialogResult.Value)
                {
                    rep.Save(win.Model);
                    this.Models = rep.GetBanks();
                }
            }
        }

        private void lmDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try {
                if (lst.SelectedIndex >= 0) {
                    var model = (PayrollBank)lst.SelectedItem;
                    // MessageBoxResult.Yes becomes "yes" after ToString and ToLower, so only a Yes
                    // answer proceeds.
                    if (App.Alert($"Are you sure you want to delete {model.Name}", System.Windows.MessageBoxButton.YesNo).ToString().ToLower() == "yes") {
                        rep.Delete(model);
                        this.Models = rep.GetBanks();
                    }
                }
            } catch (Exception ex) { App.Alert("Item could not be deleted, " + ex.Message); }
        }
        
        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            try
            {
                // When ActualHeight is under 150 the result is negative, for example -50 at 100,
                // which WPF rejects as a Height. The empty catch then leaves the previous height
                // in place.
                lst.Height = ActualHeight - 150;
            }
            catch (Exception) { }
        }
    }
}
