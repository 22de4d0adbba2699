/*
 * Patient list report with filtering, column sorting and printing. Filter seeds a PatientsFilter
 * dialog with the current from and to values and four option lists from Report. After a submit it
 * reads the range back and passes each combo's ListItem Id to Report.GetPatientList. Every new or
 * re-sorted list goes through the Models setter, which rebinds the ListView. Print projects the
 * rows to ReportData for Common.Print.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Shapes;
using ValbeVan.Entities;
using ValbeVan.Data;
using Dev_C_Sharp;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;
using System.CodeDom;

namespace ValbeVan.WPF.Reports.Medical
{
    using ListItem = ValbeVan.Entities.ListItem;
    /// <summary>
    /// Interaction logic for Patients.xaml
    /// </summary>
    public partial class Patients : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Backed directly by the ListView's ItemsSource, so the getter yields null until a
        /// submitted filter assigns a list.
        /// </summary>
        protected List<PatientView> Models
        {
            get
            {
                return (List<PatientView>)this.lst.ItemsSource;
            }
            set
            {
                // Clearing ItemsSource first makes the ListView rebind even when the same list
                // instance is assigned again.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;

                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Range bounds passed to Report.GetPatientList. They start at 0 and 200, seed the dialog,
        /// and keep the last submitted values.
        /// </summary>
        int from = 0;
        int to = 200;
        int gender;
        int marital;
        int bloodgroup;
        int genotype;
        /// <summary>
        /// Property name of the last sorted column and its direction, kept across header clicks.
        /// </summary>
        string Path = string.Empty;
        bool Descending = false;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var column = (sender as GridViewColumnHeader);
                // The sort key is the property path of the column's DisplayMemberBinding, which
                // must be a Binding for this cast to succeed.
                var path = (column.Column.DisplayMemberBinding as Binding).Path.Path;
                // Clicking the same column again flips the direction, and a different column
                // starts ascending. For example, Code, Code, FullName gives ascending, descending,
                // ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }

                Path = path;

                // Each row's value is read by reflection from its runtime type's property named
                // Path, and the sorted copy is assigned through Models so the view rebinds.
                Models = Descending ? (Models.OrderByDescending(o => o.GetType().GetProperty(Path).GetValue(o, null)).ToList())
                    : (Models.OrderBy(o => o.GetType().GetProperty(Path).GetValue(o, null)).ToList());
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public Patients()
        {
            InitializeComponent();
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new PatientsFilter();
                dlg.txtFrom.Text = from.ToString();
                dlg.txtTo.Text = to.ToString();
                dlg.cmbGender.ItemsSource = Report.GetGenders();
                dlg.cmbMarital.ItemsSource = Report.GetMaritals();
                dlg.cmbBloodGroup.ItemsSource = Report.GetBloodGroups();
                dlg.cmbGenotype.ItemsSource = Report.GetGenotypes();
                dlg.ShowDialog();
                // Only a true result replaces the stored filter values and the list.
                if (dlg.DialogResult.Value)
                {
                    // Before closing, the dialog has already reset non-numeric range text to 0 or
                    // 200.
                    from = Convert.ToInt16(dlg.txtFrom.Text);
                    to = Convert.ToInt16(dlg.txtTo.Text);
                    gender = dlg.cmbGender.SelectedIndex;
                    marital = dlg.cmbMarital.SelectedIndex;
                    bloodgroup = dlg.cmbBloodGroup.SelectedIndex;
                    genotype = dlg.cmbGenotype.SelectedIndex;
                    // Each combo's SelectedItem is cast to ListItem, and only its Id is passed on.
                    Models = Report.GetPatientList(from, to, ((ListItem)dlg.cmbGender.SelectedItem).Id,
                        ((ListItem)dlg.cmbMarital.SelectedItem).Id, ((ListItem)dlg.cmbBloodGroup.SelectedItem).Id,
                        ((ListItem)dlg.cmbGenotype.SelectedItem).Id).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rows are projected to the shared ReportData shape. Filter stays empty because
                // this view keeps no filter heading.
                var data = Models.Select(x => new ReportData
                {
                    Code = x.Code,
                    FullName = x.FullName,
                    EmailAddress = x.EmailAddress,
                    MobileNo = x.MobileNo,
                    Gender = x.Gender,
                    Marital = x.Marital,
                    Age = x.Age,
                    Genotype = x.Genotype,
                    BloodGroup = x.BloodGroup,
                    Filter = string.Empty
                });
                // The clicked MenuItem's Uid holds the numeric PrintMode value, so one handler can
                // serve several print modes.
                Common.Print("Patients", data, (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid));
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves 100 units for the rest of the layout. Math.Max keeps the height at 0 when,
            // say, ActualHeight is 80.
            lst.Height = Math.Max(0, this.ActualHeight - 100);
        }
    }

    public partial class PatientsFilter : ModernDialog
    {
        public PatientsFilter()
        {
            InitializeComponent();
            Buttons = new Button[]
            {
                new Button { Content = "Submit",IsDefault=true},
                CancelButton
            };

            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Non-numeric range text is reset to the same 0 and 200 that Patients starts with,
                // before the dialog closes with a true result.
                if (!App.IsNumeric(txtFrom.Text))
                {
                    txtFrom.Text = "0";
                }
                if (!App.IsNumeric(txtTo.Text))
                {
                    txtTo.Text = "200";
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
