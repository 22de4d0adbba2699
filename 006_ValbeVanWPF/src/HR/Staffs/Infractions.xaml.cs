/*
 * Backs two WPF screens. The first is an infraction list that loads recent infractions from the
 * staff repository, filters them by tag text and sorts them by column header. From that list the
 * user can add, charge or resolve an infraction, and the list reloads after each change. The
 * second is a staff details dialog that shows one staff record with photo and guarantors, and lets
 * the user edit the record, manage guarantors and replace the photo. Both screens bind their lists
 * through a property setter that clears ItemsSource before assigning and then refreshes the
 * default view.
 */
using FirstFloor.ModernUI.Presentation;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.HR.Staffs
{
    public partial class Infractions
    {
        /// <summary>
        /// One repository instance serves every query and update on this page, and it is also
        /// handed to the add dialog.
        /// </summary>
        private readonly Repository.Staffs _rep = new Repository.Staffs();
        /// <summary>
        /// The sort column and direction persist between header clicks because Common.OrderGridView
        /// receives them by ref.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;

        public Infractions()
        {
            InitializeComponent();
            // The user record is fetched again by id before the role check, so visibility follows
            // the record Shared.GetUser returns.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.UserId);
            // Charge is shown to holders of either role.
            lmCharge.Visibility = App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.HRManager) || App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.Developer) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Holds the unfiltered list from the last Reload; the search filters from this list, not
        /// from Models, so narrowing and then widening the text brings back the hidden items.
        /// </summary>
        protected List<Data.InfractionView> _models;
        /// <summary>
        /// Setting ItemsSource to null first makes assigning the same list instance still replace
        /// the binding, and the view refresh redraws the rows.
        /// </summary>
        protected List<Data.InfractionView> Models { get => (List<Data.InfractionView>)lst.ItemsSource; set { lst.ItemsSource = null; lst.ItemsSource = value; CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); } }

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The ordered list returned by OrderGridView is assigned back, so the rebind in the
            // Models setter shows the new order.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void Reload()
        {
            try
            {
                // The search box is cleared because the freshly loaded list below is shown
                // unfiltered.
                txtSearch.Text = "";
                _models = _rep.GetRecentInfractions();
                Models = _models;
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the list keeps whatever it showed before.
                App.Alert(ex.Message);
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            Reload();
        }

        private void txtSearch_OnTextChanged(object sender, string e)
        {
            // Contains is a case-sensitive substring match on Tags, so an empty search text
            // matches every item and shows the full list again.
            Models = _models.Where(x => x.Tags.Contains(e)).ToList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The staff combo is limited to the current user's outlet and sorted by full name;
                // infraction types come straight from the repository.
                var dlg = new InfractionDialog(_rep)
                {
                    cmbStaffs = { ItemsSource = _rep.GetStaffs(App.CurrentUser.Staff.OutletId).OrderBy(x => x.FullName) },
                    cmbTypes = { ItemsSource = _rep.GetInfractionTypes() }
                };

                dlg.ShowDialog();
                // The list reloads only when the dialog reports true.
                if (dlg.DialogResult.Value) Reload();
            }

            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmCharge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected the handler does nothing.
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Data.InfractionView)lst.SelectedItem;
                    var msg =
                        $"Are you sure you want to approve and charges on:\n\n{model.Description }\nStaff: {model.Staff}\n" +
                        $"Date: {model.Date:dddd dd MMM yyy}\n" +
                        $"Entered by: {model.User}\n" +
                        $"Entered on: {model.Date:dddd dd MMM yyy}\n\n" +
                        $"This process cannot be reversed";
                    // The status checks run only after the user confirms; a refused charge
                    // surfaces as an exception and is reported by the catch below.
                    if (App.Alert(msg, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Only a pending infraction can be charged, and the next check also
                        // requires that the staff member was notified.
                        if (model.Status != ValbeVan.Common.Enums.InfractionStatus.Pending)
                            throw new InvalidOperationException("You can only charge a pending infraction");

                        if (!model.Notified)
                            throw new InvalidOperationException($"{model.Staff} has not been notified of this infraction, therefore cannot be charged");
                        
                        // The charge is recorded against the current user, then the list reloads
                        // to show the new status.
                        _rep.ApplyInfraction(model, App.CurrentUser);
                        Reload();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmResolve_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (Data.InfractionView)lst.SelectedItem;
                    var msg =
                        $"Are you sure you want to resolve and charges on:\n\n{model.Description }\nStaff: {model.Staff}\n" +
                        $"Date: {model.Date:dddd dd MMM yyy}\n" +
                        $"Entered by: {model.User}\n" +
                        $"Entered on: {model.Date:dddd dd MMM yyy}\n\n" +
                        $"This process cannot be reversed";
                    if (App.Alert(msg, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Any status except Resolved passes, so pending and charged infractions
                        // can both be resolved.
                        if (model.Status == ValbeVan.Common.Enums.InfractionStatus.Resolved)
                            throw new InvalidOperationException("The selected infraction is already resolved");
                        
                        var dlg = new Dialogs.TextDialog(false);
                        dlg.ShowDialog();
                        // GetValueOrDefault treats a dialog closed without a result as cancel, so
                        // nothing is saved.
                        if (dlg.DialogResult.GetValueOrDefault())
                        {
                            
                            // The text typed in the dialog is stored as the resolution along with
                            // the current user.
                            _rep.ResolveInfraction(model, dlg.Text, App.CurrentUser);

                            Reload();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            Reload();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the page below the top panel with a 60-unit margin, clamped at zero;
            // for example, a height of 700 with a 100-high panel gives 540, while a height of 120
            // gives max(0, -40) = 0.
            lst.Height = Math.Max(0, ActualHeight - (TopPanel.ActualHeight + 60));
        }
    }

    public partial class StaffDetailsDialog
    {
        /// <summary>
        /// Set true only after a successful edit through StaffDialog, so a caller can tell the
        /// staff record changed; guarantor and photo changes do not set it.
        /// </summary>
        public bool IsDirty { get; private set; }

        private readonly Repository.Staffs _rep;
        private Entities.StaffView _staff;
        /// <summary>
        /// The view is filled at once from the staff passed in, so the dialog opens already
        /// populated.
        /// </summary>
        public StaffDetailsDialog(Repository.Staffs rep, Entities.StaffView staff)
        {
            InitializeComponent();
            _rep = rep;
            _staff = staff;
            IsDirty = false;
            SetView();
        }
        private void SetView()
        {
            txName.Text = _staff.FullName;
            // Mobile number and email share one line, separated by " | ".
            txContact.Text = _staff.MobileNo + " | " + _staff.EmailAddress;
            txAddress.Text = _staff.Address;
            txDesignation.Text = _staff.Designation;
            txQualification.Text = _staff.Qualification;

            txOutlet.Text = _staff.Outlet;
            // The resumption date is shown as relative time through Shared.TimeAgo.
            txResumption.Text = Shared.TimeAgo(_staff.ResumedOn);

            // The date-of-birth row is made visible only when a date exists; the text shows the
            // date followed by the age in brackets.
            if (_staff.DateOfBirth.HasValue)
            {
                stkDateOfBirth.Visibility = Visibility.Visible;
                txDateOfBirth.Text = $"{_staff.DateOfBirth.Value:dd/MMM/yyy} ({_staff.Age})";
            }

            // Photo and guarantors load last, after the text fields are set.
            SetLogo(_staff.Photo);

            LoadGuarantors();
        }
        #region context
        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new StaffDialog(_rep, _staff);
                dlg.ShowDialog();
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    IsDirty = true;
                    RefreshPage();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RefreshPage()
        {
            // The staff view is fetched again by id so the redraw shows what the repository now
            // holds, guarantors included.
            _staff = _rep.GetStaffView(_staff.StaffId);
            SetView();
        }
        #endregion

        private void LoadGuarantors()
        {
            // Guarantors come from the repository on each call, so every refresh reflects stored
            // data rather than the list on screen.
            Guarantors = _rep.GetGuarantors(_staff.StaffId);
        }

        #region Guarantors
        private void lmRefreshGuarantors_Click(object sender, RoutedEventArgs e)
        {
            LoadGuarantors();
        }
        private void lmAddGuarantor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new GuarantorDialog(_rep, "Add Guarantor for " + _staff.FullName, _staff.StaffId);
                dlg.ShowDialog();
                if (dlg.DialogResult.GetValueOrDefault())
                {
                    LoadGuarantors();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmUpdateGuarantor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstItems.SelectedIndex >= 0)
                {
                    // The selected guarantor object is handed to the dialog for editing; the list
                    // reloads only when the dialog returns true.
                    var dlg = new GuarantorDialog(_rep, "Update Guarantor for " + _staff.FullName, (Guarantor)lstItems.SelectedItem);
                    dlg.ShowDialog();
                    if (dlg.DialogResult.GetValueOrDefault())
                    {
                        LoadGuarantors();
                    }
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmRemoveGuarantor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstItems.SelectedIndex >= 0)
                {
                    // The staff entity is read fresh from the repository so the guarantor count
                    // check uses stored data.
                    ValbeVan.Entities.Staff staff = _rep.GetStaff(_staff.StaffId);
                    Guarantor model = (Guarantor)lstItems.SelectedItem;
                    // If no staff record is found, nothing is removed.
                    if (staff != null)
                    {
                        var lstError = new List<string>();
                        // Removal is allowed only when another guarantor remains; for example, a
                        // staff with guarantors A and B may lose A, but a staff with only A may
                        // not.
                        if (!staff.Guarantors.Any(x => x.GuarantorId != model.GuarantorId))
                        {
                            lstError.Add("This staff must have at-least one guarantor in their profile");
                        }
                        // Collected errors are joined by new lines into one exception, which the
                        // catch shows as a single alert.
                        if (lstError.Count > 0) throw new InvalidOperationException(string.Join(Environment.NewLine, lstError));

                        _rep.Delete(model);
                        LoadGuarantors();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Same rebind pattern as the infraction list: clear, assign, refresh.
        /// </summary>
        protected List<ValbeVan.Entities.Guarantor> Guarantors { get => (List<ValbeVan.Entities.Guarantor>)lstItems.ItemsSource; set { lstItems.ItemsSource = null; lstItems.ItemsSource = value; CollectionViewSource.GetDefaultView(lstItems.ItemsSource).Refresh(); } }

        #region Staff Image
        private void SetLogo(string string64)
        {
            // A null or empty photo string leaves the current image as it is.
            if (string.IsNullOrEmpty(string64))
                return;
            // The stored photo is a base64 string; Convert.FromBase64String throws FormatException
            // on invalid text, which reaches the caller.
            var bytes = Convert.FromBase64String(string64);
            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.StreamSource = new System.IO.MemoryStream(bytes);
            image.EndInit();
            imgId.Source = image;
        }

        private void Image_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // A Windows Forms file dialog is used, with its filter taken from Shared for image
                // mode.
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog() { Filter = Shared.GetSaveFileDialogFilter(ValbeVan.Common.Enums.PrintMode.Image) };
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen file is loaded as a System.Drawing.Bitmap and converted to base64
                    // before storing; the page refresh then redraws the photo from the stored
                    // value.
                    var base64 = Shared.ConvertImageTo64String(new System.Drawing.Bitmap(dlg.FileName));
                    _rep.UpdateStaffImage(_staff.StaffId, base64);
                    RefreshPage();
                }
            }
            catch (Exception ex)
            {
                ValbeVan.WPF.App.Alert(ex.Message);
            }
        }
        #endregion
    }
}
