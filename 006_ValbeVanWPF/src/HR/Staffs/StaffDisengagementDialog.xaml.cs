/*
 * Shows disengaged staff sorted by full name and lets the user pick one to re-engage; the dialog
 * only reports the choice through StaffId and a true DialogResult, leaving the update to its
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using ValbeVan.Entities;
using ValbeVan.Data;

namespace ValbeVan.WPF.HR.Staffs
{
    using StaffView = ValbeVan.Entities.StaffView;
    public partial class DisengagedStaffsDialog : ModernDialog
    {
        public int StaffId { get; internal set; }

        public IEnumerable<StaffView> Staffs
        {
            set
            {
                lst.ItemsSource = null;
                // ToList runs the sort once, so the view works on a fixed list.
                lst.ItemsSource = value.OrderBy(x => x.FullName).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public DisengagedStaffsDialog()
        {
            InitializeComponent();
        }

        private void lmEngage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex < 0) return;

                var staff = (StaffView)lst.SelectedItem;
                // StaffId is set before the confirmation, so it keeps the selection even when the
                // user answers No; callers should check DialogResult.
                StaffId = staff.StaffId;

                if (App.Alert("You are about to re-engage " + staff.FullName + ",\nare you sure you want to proceed?",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert("The staff details could not be updated because " + ex.Message);
            }
        }
    }
}
