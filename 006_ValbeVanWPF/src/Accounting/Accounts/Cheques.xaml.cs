/*
 * Lists cheque payments and lets the user move one to a new status through ChequeDialog. The list
 * loads with the page and reloads from the repository after every accepted dialog. A double-click
 * opens the dialog with the row's id, status, amount and log history. On OK, the chosen status
 * decides which UpdateChequeLog overload is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;

using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using ValbeVan.Entities;
using System.Windows.Controls;

namespace ValbeVan.WPF.Accounting.Accounts
{
    public partial class Cheques
    {
        /// <summary>
        /// One repository instance serves every load and update on this page.
        /// </summary>
        private readonly Repository.Account _rep = new Repository.Account();

        public Cheques()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing ItemsSource before assigning and refreshing the default view makes the list
        /// redraw from the new data.
        /// </summary>
        protected List<ValbeVan.Entities.Payment> Models
        {
            set {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            this.Models = _rep.GetCheques().ToList();
        }

        private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try {
                if (this.lst.SelectedIndex >= 0) {
                    var row = (ValbeVan.Entities.Payment)this.lst.SelectedItem;
                    var dialog = new ChequeDialog(row.PaymentId, row.ChequeStatus, _rep.GetChequeStatus(), row.Amount);
                    // Fills the dialog's history list with the cheque's existing log entries
                    // before it is shown.
                    dialog.lst.ItemsSource = _rep.GetChequeLogs(row.PaymentId);
                    dialog.ShowDialog();

                    // True only when Submit passed its checks; cancel or close leaves it false or
                    // null and nothing is saved.
                    if (dialog.DialogResult.GetValueOrDefault()) {
                        // Each read of dialog.Model builds a new ChequeLog stamped with the time
                        // of that read.
                        switch ((ChequeStatus)dialog.Model.StatusId) {
                            case ChequeStatus.Destroyed:
                            case ChequeStatus.Fulfilled:
                            case ChequeStatus.Dishonored:
                            case ChequeStatus.Submitted:
                                _rep.UpdateChequeLog(row.PaymentId, dialog.Model);
                                break;
                            case ChequeStatus.Replaced:
                                // Only cheque or card replacements pass NewPayment for storing;
                                // cash, like any other mode index, records just the log entry.
                                switch ((PaymentMode)dialog.cmbReplacement.SelectedIndex) {
                                    case PaymentMode.Cheque:
                                    case PaymentMode.Card:
                                        _rep.UpdateChequeLog(row.PaymentId, dialog.Model, dialog.NewPayment);
                                        break;
                                    default:
                                        _rep.UpdateChequeLog(row.PaymentId, dialog.Model);
                                        break;
                                }
                                break;
                        }
                        // Reloads so the edited row shows its new status.
                        this.Models = _rep.GetCheques().ToList();
                    }
                }
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }
    }
}
