/*
 * Lets a user open or close cashiers' tills by ticking one check box per cashier, and each click
 * saves straight to the repository. _cashiers holds every cashier, loaded once, and Cashiers is
 * the filtered subset the panel is built from. Both lists hold the same objects, so an OpenTill
 * change survives refiltering. The close button reports through DialogResult whether anything was
 * changed.
 */
namespace ValbeVan.WPF.Accounting.CashControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using Account = ValbeVan.Repository.Account;

    /// <summary>
    /// Interaction logic for TillDialog.xaml
    /// </summary>
    public partial class TillDialog
    {
        private readonly Account _rep;
        private bool _somethingChanged;

        /// <summary>
        /// Filtered list that SetView builds the panel from; the clear button resets it to
        /// _cashiers.
        /// </summary>
        List<UserView> Cashiers { get; set; }
        readonly List<UserView> _cashiers;

        public TillDialog(Account rep)
        {
            InitializeComponent();
            _rep = rep;
            _cashiers = _rep.GetCashiers();
            Cashiers = _cashiers;
            this.Buttons = new[] {
                new System.Windows.Controls.Button { Content = "Close", IsDefault = false, IsCancel = true  }
            };

            // The only button is a cancel button routed to Submit_Click, so closing the dialog
            // still reports whether changes were made.
            this.Buttons.First().Click += this.Submit_Click;
        }

        private void ModernDialog_Loaded(object sender, RoutedEventArgs e)
        {
            SetView();
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                txtQ.Text = "";
                Cashiers = _cashiers;
                SetView();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e) 
        {
            try
            {
                // Filtering always starts from the full list and matches Tags without regard to
                // case.
                Cashiers = _cashiers.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
                SetView();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        } 

        void SetView()
        {
            try
            {
                // Rebuilds the panel from scratch, ordered by username; each box's Uid carries the
                // user id that ChangeStatus reads back.
                pnRoles.Children.Clear();
                foreach (var x in Cashiers.OrderBy(x => x.Username))
                {
                    var chk = new System.Windows.Controls.CheckBox
                    {
                        Name = $"chk{x.UserId}",
                        Content = x.FullName,
                        IsChecked = x.OpenTill,
                        Uid = x.UserId.ToString(),
                        Margin = new Thickness(0, 0, 0, 5),
                        Width = 249
                    };
                    chk.Click += ChangeStatus;
                    pnRoles.Children.Add(chk);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ChangeStatus(object sender, RoutedEventArgs e)
        {
            try
            {
                var chk = (System.Windows.Controls.CheckBox)sender;
                // The new state is saved first and then copied into the cached cashier, so a later
                // rebuild shows it; App.Config is then reloaded through Shared.GetAppConfig.
                _rep.UpdateTill(chk.IsChecked.Value, Convert.ToInt32(chk.Uid));
                var cashier = _cashiers.FirstOrDefault(x => x.UserId == Convert.ToInt32(chk.Uid));
                if (cashier != null) cashier.OpenTill = chk.IsChecked.Value;
                App.Config = Shared.GetAppConfig();
                _somethingChanged = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void chk_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Copies the sender's state to every box shown, but the save and the cache update
                // below cover every cashier in _cashiers, including those hidden by the filter.
                foreach (System.Windows.Controls.CheckBox box in pnRoles.Children) box.IsChecked = ((System.Windows.Controls.CheckBox)sender).IsChecked;
                _rep.UpdateTill(chk.IsChecked.Value, _cashiers.Select(x => x.UserId).ToList());
                _cashiers.ForEach(x => x.OpenTill = chk.IsChecked.Value);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // DialogResult follows _somethingChanged, so a caller sees true only after at
                // least one per-cashier change made through ChangeStatus.
                if (_somethingChanged) App.Alert("Your changes have been saved, we recommend that you restart ValbeVan\non other systems for changes to fully take effect.");
                DialogResult = _somethingChanged;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
