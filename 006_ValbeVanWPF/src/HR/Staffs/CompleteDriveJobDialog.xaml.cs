/*
 * Marks one drive job as completed. The constructor stores the repository and job id and adds a
 * default Submit button. Submit_Click requires an end date, then passes the id, the parsed date
 * and the current username to the repository. It closes with a true result; on any error it shows
 * an alert and stays open.
 */
using System;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;

namespace ValbeVan.WPF.HR.Staffs
{
    /// <summary>
    /// Interaction logic for CompleteDriveJobDialog.xaml
    /// </summary>
    public partial class CompleteDriveJobDialog : ModernDialog
    {
        private readonly Repository.Staffs _rep;
        private readonly int _id;
        public CompleteDriveJobDialog(Repository.Staffs rep, int id)
        {
            InitializeComponent();
            _rep = rep;
            _id = id;
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }
         
        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if(string.IsNullOrEmpty(txtEndDate.Text.Trim()))
                {
                    throw new InvalidOperationException("you must select start date");
                }

                // Convert.ToDateTime throws a FormatException on text it cannot parse, and the
                // catch below shows that as an alert.
                _rep.CompleteDriveJob(_id, Convert.ToDateTime(txtEndDate.Text), App.CurrentUser.Username);

                DialogResult = true;
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
