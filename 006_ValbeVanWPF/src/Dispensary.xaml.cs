/*
 * Shows staff members as buttons and records dispensing or picking work against the one clicked.
 * Loaded fetches the staff views once into _staffs. The write-only Staffs property rebuilds the
 * button panel from whatever list it is given, and the search box filters the cached list by Tags.
 * Clicking a button asks for a code. Numeric codes are read as staff score codes and either open a
 * batch picking dialog or are processed as sales codes. Other codes are dispensed as receipts.
 * Afterwards the full list is redrawn and focus returns to the search box.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Sales;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF
{
    using StaffView = ValbeVan.Entities.StaffView;
    public partial class Dispensary
    {
        /// <summary>
        /// Filled once on load; searching and refresh reuse it without querying again.
        /// </summary>
        List<StaffView> _staffs;
        #region Constructor

        public Dispensary()
        {
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigning a list clears the panel and creates one button per staff member, sorted by
        /// FullName.
        /// </summary>
        List<StaffView> Staffs
        {
            set
            {
                mPanel.Children.Clear();
                foreach (StaffView staff in value.OrderBy(x => x.FullName))
                {
                    // Uid carries the staff id that btn_Click parses back; width is a third of the
                    // control's current ActualWidth minus 20.
                    Button btn = new Button
                    {
                        Name = string.Format("btn{0}", staff.StaffId),
                        Uid = staff.StaffId.ToString(),
                        Content = staff.FullName,
                        Width = (ActualWidth / 3) - 20,
                        Margin = new Thickness(0, 0, 10, 10),
                        Height = 40,
                        FontSize = 14
                    };
                    btn.Click += btn_Click;
                    mPanel.Children.Add(btn);
                }
            }
        }

        #endregion

        #region Events

        void btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ReceiptDialog dlg = new ReceiptDialog
                {
                    Title = "Enter Sales Code"
                };
                dlg.txHeader.Text = "Scan the Barcode on the receipt / invoice or enter the code below.";
                dlg.lbl.Content = "Sales Code";

                dlg.ShowDialog();
                // Nothing is recorded unless the dialog closes with a true result.
                if (dlg.DialogResult == true)
                {
                    //---- Get Sales Score Code
                    if (App.IsNumeric(dlg.ReceiptNo))
                    {
                        StaffScoreItem activity = Shared.ReadStaffScoreCode(dlg.ReceiptNo);
                        // A picking order opens the batch dialog with the code's Id and Page;
                        // every other score type is processed directly.
                        if (activity.Type == StaffScoreType.PickingOrder)
                        {
                            HandlePickItems(activity, int.Parse((sender as Button).Uid));
                        }
                        else
                        {
                            Shared.ProcessSalesCode(activity, int.Parse((sender as Button).Uid));
                            App.Alert("Completed!");
                        }
                    }
                    else
                    {
                        // A non-numeric code is treated as a receipt number and dispensed for the
                        // clicked staff member.
                        Shared.DispenseReceipt(dlg.ReceiptNo, int.Parse((sender as Button).Uid), true);
                        App.Alert("Completed!");
                    }
                    // Redraws the whole cached list, so any earlier search filter no longer
                    // applies to the buttons.
                    Staffs = _staffs;
                    txtQ.Focus();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
                txtQ.Focus();
            }
        }

        void HandlePickItems(StaffScoreItem activity, int staffId)
        {
            PickBatchDialog dlg = new PickBatchDialog(activity.Id, activity.Page, staffId, new Stocks());
            dlg.ShowDialog();
        }

        void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Tags, rerun on every key release; empty text
                // matches every staff member.
                Staffs = _staffs.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Staffs rep = new Staffs();
                _staffs = rep.GetStaffViews(0);

                Staffs = _staffs;   
                txtQ.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the search and redraws from the cached list rather than fetching the
                // staff again.
                txtQ.Text = string.Empty;
                Staffs = _staffs;
                txtQ.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion
    }
}
