/*
 * Lists suppliers from Report.GetSuppliersReport, filtered by a text filter and selected tag ids
 * and ordered by full name. The available tags are loaded once when the control is built. Header
 * clicks sort the loaded rows, and Print sends their contact fields to Common.Print.
 * CustomersFilter is a dialog that reports which tag checkboxes are ticked, reading each tag id
 * from the checkbox's Uid.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactors
{
    /// <summary>
    /// Interaction logic for Suppliers.xaml
    /// </summary>
    public partial class Suppliers : UserControl
    {
        #region Attributes & Properties

        /// <summary>
        /// Loaded once in the constructor from Report.GetTags.
        /// </summary>
        private readonly List<CustomTag> _tags;

        protected List<SupplierView> Models
        {
            get { return (List<SupplierView>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// Passed to the report query on each Filter click, as the text filter and as an array of
        /// tag ids.
        /// </summary>
        private string filter = "";
        private List<int> _selectedTags = new List<int>();

        #endregion

        public Suppliers()
        {
            InitializeComponent();
            _tags = Report.GetTags().ToList();
        }

        #region List Sorting

        /// <summary>
        /// Sort state shared across header clicks through the ref arguments of
        /// Common.OrderGridView.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        #endregion

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rows are ordered by FullName ascending before binding, so a fresh load ignores
                // any earlier column sort.
                Models =
                    Report.GetSuppliersReport(filter, _selectedTags.ToArray())
                    .OrderBy(x => x.FullName).ToList();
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
                // Prints only name, mobile, email and address for each row under the "Suppliers"
                // report, with an empty filter caption; the MenuItem's Uid gives the PrintMode.
                Common.Print("Suppliers", Models.Select(x => new ReportData

                {
                    FullName = x.FullName,
                    MobileNo = x.MobileNo,
                    EmailAddress = x.EmailAddress,
                    Address = x.Address,
                    Filter = ""

                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid),

                PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height minus 108 for the surrounding layout.
            lst.Height = (ActualHeight - 108);
        }
    }


    public partial class CustomersFilter : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public CustomersFilter(List<CustomTag> tags, params int[] selectedTags)
        {
            // The selected tag ids are stored before InitializeComponent runs.
            _selectedTags = selectedTags;
            InitializeComponent();
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Walks each WrapPanel inside pnRoles and collects the Uid, parsed as an int, of every
        /// ticked checkbox, in panel order. The exact type comparison skips controls that merely
        /// derive from CheckBox.
        /// </summary>
        public List<int> SelectedTags
        {
            get
            {
                var element = new System.Windows.Controls.CheckBox();
                List<int> sels = new List<int>();
                foreach (var wrp in pnRoles.Children)
                {
                    foreach (var widget in ((System.Windows.Controls.WrapPanel)wrp).Children)
                    {
                        if (widget.GetType() == element.GetType())
                        {
                            var chk = (System.Windows.Controls.CheckBox)widget;
                            if (chk.IsChecked.Value)
                            {
                                sels.Add(Convert.ToInt32(chk.Uid));
                            }
                        }
                    }
                }
                return sels;
            }
        }

        private readonly int[] _selectedTags; //pass is selected tags

        /// <summary>
        /// Closes with a true result without validating anything; the caller reads SelectedTags
        /// afterwards.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
