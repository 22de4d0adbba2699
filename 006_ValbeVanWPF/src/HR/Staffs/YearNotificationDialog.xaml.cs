/*
 * Shows a name-sorted list of staff flagged for a notification and lets the user resolve entries
 * one at a time. Resolving calls Shared.ResolveStaffNotification with the configured
 * StaffNotifyYears. The entry is then removed from the local list by StaffId, without reloading
 * the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;

namespace ValbeVan.WPF.HR.Staffs
{
    using StaffView = ValbeVan.Entities.StaffView;
    public partial class YearNotificationDialog : ModernDialog
    {
        public YearNotificationDialog(IEnumerable<StaffView> staffs)
        {
            this.InitializeComponent();
            this.Staffs = staffs.ToList();
        }

        private List<StaffView> Staffs
        {
            // The cast works because the setter always assigns a List.
            get => (List<StaffView>)this.lst.ItemsSource;
            set
            {
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value.OrderBy(x => x.FullName).ToList();
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        private void lmResolve_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var model = (StaffView)this.lst.SelectedItem;
                if (App.Alert($"Are you sure you want to remove \n{model.FullName} from the notifications list?", "Resolve Staff", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Shared.ResolveStaffNotification(model, App.Config.StaffNotifyYears);
                    // Filtering by StaffId removes every row for that staff. Assigning through the
                    // setter re-sorts and rebinds the list.
                    this.Staffs = this.Staffs.Where(x => x.StaffId != model.StaffId).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
