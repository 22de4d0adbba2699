/*
 * Shows one meal's details and moves it through its kitchen stages: Pending, Started, Completed,
 * Served, Packed. `SetView` rebuilds the display from the fetched `Meal` entity and the `MealView`
 * passed in, and shows only the button for the next stage. Each button handler checks the current
 * status, calls the matching repository method, then runs `Refresh`. `Refresh` fetches the meal
 * again, sets `IsDirty` and redraws, so the caller knows to reload its list. Serving and packing
 * first ask for a staff member, chosen from staff of the current user's outlet that were loaded
 * once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Repository;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using ValbeVan.Data;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF.Hotel.FrontDesk
{
    using StaffView = ValbeVan.Entities.StaffView;
    /// <summary>
    /// Interaction logic for MealDialog.xaml
    /// </summary>
    public partial class MealDialog : ModernDialog
    {
        private readonly ValbeVan.Repository.Hotel _rep;
        private readonly MealView _mealView;
        private Meal _meal;
        private readonly List<StaffView> _staffs;
        /// <summary>
        /// True after any stage change succeeds in this dialog; the caller uses it to decide
        /// whether to reload.
        /// </summary>
        public bool IsDirty { get; private set; }

        public MealDialog(MealView meal, ValbeVan.Repository.Hotel rep)
        {
            InitializeComponent();
            _rep = rep;

            _mealView = meal;

            // The view supplies the quantity, description, customer and logs. The entity
            // fetched here supplies dates, amount, status and items. The view is never reloaded, so those
            // fields keep their values from when the dialog opened.
            _meal = _rep.GetMeal(meal.Id);
            // Loaded once and reused by both the serve and pack pickers.
            _staffs = new Staffs().GetStaffViews(App.CurrentUser.Staff.OutletId);

            SetView();
        }
        private void SetView()
        {
            // Every action button is hidden first, so after a stage change only the button for the
            // new status stays visible.
            btnStart.Visibility = Visibility.Collapsed;
            btnComplete.Visibility = Visibility.Collapsed;
            btnPack.Visibility = Visibility.Collapsed;
            btnServe.Visibility = Visibility.Collapsed;

            stkItems.Visibility = Visibility.Collapsed;

            // Cleared because `SetView` runs again on each `Refresh` and would otherwise append
            // the logs a second time.
            stkLogs.Children.Clear();
            // A Packed meal has no next stage, so no button is shown for it.
            switch (_meal.Status)
            {
                case MealStatus.Pending:
                    btnStart.Visibility = Visibility.Visible;
                    txStatus.Background = Application.Current.FindResource("LightBGColor") as SolidColorBrush;

                    break;
                case MealStatus.Started:
                    btnComplete.Visibility = Visibility.Visible;
                    txStatus.Background = Application.Current.FindResource("SecondaryBGColor") as SolidColorBrush;

                    break;
                case MealStatus.Completed:
                    btnServe.Visibility = Visibility.Visible;
                    txStatus.Background = Application.Current.FindResource("InfoBGColor") as SolidColorBrush;

                    break;
                case MealStatus.Served:
                    btnPack.Visibility = Visibility.Visible;
                    txStatus.Background = Application.Current.FindResource("SuccessBGColor") as SolidColorBrush;

                    break;
                case MealStatus.Packed:
                    txStatus.Background = Application.Current.FindResource("SuccessBGColor") as SolidColorBrush;

                    break;
            }

            txDate.Text = _meal.ComboSale.Journal.Date.ToString("ddd MMM dd, yyy").ToUpper();
            txDescription.Text = string.Format("{0} x {1}", _mealView.Quantity, _mealView.Description.ToUpper());
            // The date controls are only ever made visible here, never hidden, which suits
            // statuses that only move forward.
            if (_meal.StartDate != null)
            {
                txStartDate.Visibility = Visibility.Visible;
                txStartDate.Text = _meal.StartDate.Value.ToString("ddd MMM dd, yyy").ToUpper();
                if (_meal.EndDate != null)
                {
                    imgArrow.Visibility = Visibility.Visible;
                    txEndDate.Visibility = Visibility.Visible;
                    txDuration.Visibility = Visibility.Visible;
                    txEndDate.Text = _meal.EndDate.Value.ToString("ddd MMM dd, yyy").ToUpper();
                    txDuration.Text = "(" + _meal.Duration + ")";
                }
                else
                {
                    // While the meal is in progress, the elapsed time from `Shared.TimeAgo` is
                    // appended to the start date instead of an end date.
                    txStartDate.Text = txStartDate.Text + " - " + Shared.TimeAgo(_meal.StartDate.Value);
                    txStartDate.Text = txStartDate.Text.ToUpper();
                }
            }

            txCustomer.Text = _mealView.Transactor.ToUpper();

            txAmount.Text = _meal.ComboSale.Journal.Amount.ToString("N2");
            txStatus.Text = _meal.Status.GetName();

            lstItems.ItemsSource = _meal.ComboSale.ComboStocks;
            // Checked after binding, so the items panel stays hidden when the combo sale has no
            // stock items.
            stkItems.Visibility = lstItems.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            foreach (var item in _mealView.Logs)
            {
                stkLogs.Children.Add(new System.Windows.Controls.TextBlock() { Text = "• " + item });
            }
        }

        /// <summary>
        /// The lookup uses the id of the last fetched entity, and only the entity is reloaded, not
        /// the view.
        /// </summary>
        private void Refresh()
        {
            _meal = _rep.GetMeal(_meal.Id);
            IsDirty = true;
            SetView();
        }
        #region CONTROL EVENTS

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The guard uses the status from the last fetch, so a stale button cannot move a
                // meal twice from this dialog.
                if (_meal.Status != MealStatus.Pending) throw new InvalidOperationException("Meal preparation already started or completed");


                // Starting passes the current user, while serve and pack pass the staff member
                // picked in the dialog.
                _rep.StartMeal(_meal.Id, App.CurrentUser);
                App.Alert("Meal preparation successfully started");
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void btnComplete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_meal.Status != MealStatus.Started) throw new InvalidOperationException("Meal preparation either not started or already completed");

                _rep.CompleteMeal(_meal.Id);
                App.Alert("Meal preparation successfully completed");
                Refresh();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void btnServe_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_meal.Status != MealStatus.Completed) throw new InvalidOperationException("Meal is either not prepared or already served");

                var dialog = new SelectDialog(_staffs) { lbl = { Content = "Served by:" } };
                dialog.ShowDialog();

                // Cancelling the staff picker leaves the meal unchanged and does not set
                // `IsDirty`.
                if (dialog.DialogResult == true)
                {
                    _rep.ServeMeal(_meal.Id, dialog.Item.Id);
                    App.Alert("Meal successfully served");
                    Refresh();
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void btnPack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_meal.Status != MealStatus.Served) throw new InvalidOperationException("Meal has not been served");

                // Packing is allowed only from Served, and it reuses the same staff list as
                // serving under a different label.
                var dialog = new SelectDialog(_staffs) { lbl = { Content = "Plates Packed by:" } };
                dialog.ShowDialog();

                if (dialog.DialogResult == true)
                {
                    _rep.PackMeal(_meal.Id, dialog.Item.Id);
                    App.Alert("Plates successfully packed");
                    Refresh();
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion
    }
}
