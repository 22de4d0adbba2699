/*
 * Shows free-day summaries, one per staff member and sorted by name, and lets the user add entries
 * or view one staff member's details. Init refetches the summaries from the shared Payrolls
 * repository. It runs on load and again after each successful save.
 */
using ValbeVan.Common;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.HR.Payroll
{
    /// <summary>
    /// Interaction logic for FreeDays.xaml
    /// </summary>
    public partial class FreeDays : UserControl
    {
        public FreeDays()
        {
            InitializeComponent();
        }

        ValbeVan.Repository.Payrolls rep = new ValbeVan.Repository.Payrolls();

        /// <summary>
        /// Clears ItemsSource before assigning the sorted copy, so the list rebinds to the new
        /// data. Refresh then updates the default collection view.
        /// </summary>
        protected System.Collections.Generic.List<FreeDaysSummary> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.FullName).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Init()
        {
            Models = rep.GetFreeSummary().ToList();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new FreeDayDialog();
                // Only payroll staff of the current user's outlet are offered, ordered by name.
                var staffs = rep.GetPayrollStaffs(App.CurrentUser.Staff.OutletId).OrderBy(x => x.FullName).ToList();
                // The "All Staffs" placeholder at index 0, selected by default, makes
                // FreeDayDialog.Models produce one entry for every real staff member.
                staffs.Insert(0, new ValbeVan.Entities.PayrollStaff
                {
                    StaffId = -1,
                    Staff = new Staff
                    {
                        Transactor = new Transactor
                        {
                            FirstName = "All",
                            LastName = "Staffs",
                        }
                    }
                });
                dialog.cmbStaffs.ItemsSource = staffs;
                dialog.cmbStaffs.SelectedIndex = 0;

                dialog.ShowDialog();
                // Save and reload happen only when the dialog reported a successful submit.
                if (dialog.DialogResult.Value)
                {
                    rep.Save(dialog.Models);
                    Init();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var item = (FreeDaysSummary)lst.SelectedItem;
                    var dialog = new FreeDaysDialog();
                    // Loads every free-day entry for the selected summary's staff member into the
                    // detail dialog.
                    dialog.lst.ItemsSource = rep.GetFreeDays(item.StaffId);
                    dialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the remaining height. For example, 500 - (40 + 60) = 400. Math.Max
            // keeps it from going below 0 while the control is small.
            lst.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 60));
        }
    }
}
