/*
 * Shows a read-only stats summary for either an invoice or a sales journal entry, as rows of label
 * and value. Both public constructors chain to the parameterless one, so the XAML, including the
 * wrapper panel, exists before any row is added. Each row is built by AddWrapPanel: the string
 * overload wraps the text in a TextBlock, and the UIElement overload pairs that element with a
 * medium-weight label and appends the pair to wrapper. Staff names come from Report.GetStaffs and
 * are matched by Id.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    /// <summary>
    /// Interaction logic for SalesStatsDialog.xaml
    /// </summary>
    public partial class SalesStatsDialog : ModernDialog
    {
        public SalesStatsDialog()
        {
            InitializeComponent();
        }

        public SalesStatsDialog(InvoiceView invoice, Stocks rep) : this()
        {
            Title = "Invoice " + invoice.InvoiceNo + " Stats";
            var staffs = Report.GetStaffs();
            AddWrapPanel("Invoice number", invoice.InvoiceNo);
            AddWrapPanel("Invoice Entered by", invoice.EnteredBy);
            AddWrapPanel("Invoice Status", invoice.StatusDescription);
            AddWrapPanel("Invoice Export Count", invoice.PrintCount.ToString());
            // A processor Id of 0 or less means no processor; otherwise First throws if the Id is
            // not in the staff list.
            if (invoice.ProcessorId > 0)
            {
                AddWrapPanel("Processed by", staffs.First(x => x.Id == invoice.ProcessorId).Description);
            }
            AddWrapPanel("Number of pages / batches", invoice.Pages.ToString());
            // Picker names come from the stock repository for this invoice, and the row is skipped
            // when there are none.
            var pickers = rep.GetPickers(invoice.Id).Select(x => x.Staff).ToList();
            if (pickers.Count > 0)
            {
                AddWrapPanel("Picked by", string.Join(", ", pickers));
            }
            var checkers = new List<string>();
            // A non-numeric entry makes Convert.ToInt32 throw before AddRange runs; the empty
            // catch swallows the exception, so checkers stays empty and no Checked by row appears.
            try
            {
                if (!string.IsNullOrEmpty(invoice.CheckerIds))
                {
                    // CheckerIds is a comma-separated Id list, so "3,7" keeps staff 3 and 7. Names
                    // come out in staff-list order, not CheckerIds order, and the string is split
                    // again for each staff member.
                    checkers.AddRange(staffs.Where(x => invoice.CheckerIds.Split(',').Select(o => Convert.ToInt32(o))
                    .ToList().Contains(x.Id)).Select(x => x.Description).ToList());
                }
            }
            catch { }
            if (checkers.Count > 0)
            {
                AddWrapPanel("Checked by", string.Join(", ", checkers));
            }
        }

        public SalesStatsDialog(Journal trn) : this()
        {
            Title = "Sales " + trn.ReceiptNo + " Stats";
            var staff = Report.GetStaffs();
            AddWrapPanel("Receipt number", trn.ReceiptNo);
            AddWrapPanel("Sales Entered by", trn.EnteredBy);
            AddWrapPanel("Sales Entered on", trn.PointOfSale.Description);
            AddWrapPanel("Sales Completed by", trn.Staff.FullName);
            if (trn.JournalAssists != null && trn.JournalAssists.Any())
            {
                // Assists are grouped by type, giving one row per type that lists every staff name
                // of that type, joined by commas.
                foreach (var item in trn.JournalAssists.GroupBy(x => x.Type))
                {
                    AddWrapPanel(GetAssistTypeDescription(item.Key), string.Join(", ", item.Select(x => x.Staff.FullName)));
                }
            }
        }

        /// <summary>
        /// Places each string in its own 300-wide TextBlock, stacked in a 300-wide panel.
        /// </summary>
        private StackPanel GetDetailsPanel(List<string> list)
        {
            var panel = new StackPanel()
            {
                Width = 300,
            };
            foreach (var item in list)
            {
                panel.Children.Add(new TextBlock()
                {
                    Text = item,
                    Width = 300,
                    Padding = new Thickness(4)
                });
            }
            return panel;
        }

        private void AddWrapPanel(JournalAssist assist)
        {
            AddWrapPanel(GetAssistTypeDescription(assist.Type), new TextBlock()
            {
                Text = assist.Staff.FullName,
                Width = 300,
                Padding = new Thickness(4)
            });
        }

        /// <summary>
        /// Maps each assist type to its row label. The default branch always throws, so an unknown
        /// type makes the journal constructor fail.
        /// </summary>
        private static string GetAssistTypeDescription(StaffScoreType type)
        {
            var messages = new List<string>();
            switch (type)
            {
                case StaffScoreType.Sold:
                    return "Items sold by";
                case StaffScoreType.Entered:
                    return "Items posted by";
                case StaffScoreType.Checked:
                    return "Items checked by";
                case StaffScoreType.Packed:
                    return "Plates packed by";
                case StaffScoreType.Picked:
                    return "Items picked by";
                case StaffScoreType.Cooked:
                    return "Meal was served by";
                case StaffScoreType.Generated:
                    return "Presale / Invoice Generated by";
                case StaffScoreType.Dispensed:
                    return "Items dispensed by";
                default:
                    messages.Add("Unrecognized action type");
                    if (messages.Count > 0)
                    {
                        throw new InvalidOperationException(string.Join(Environment.NewLine, messages));
                    }
                    return string.Empty;
            }
        }

        /// <summary>
        /// Text wraps inside the 300-wide block, so a long list of names spans several lines.
        /// </summary>
        private void AddWrapPanel(string label, string value)
        {
            AddWrapPanel(label, new TextBlock()
            {
                Text = value,
                Width = 300,
                Padding = new Thickness(3),
                TextWrapping = TextWrapping.Wrap,
            });
        }

        private void AddWrapPanel(string label, UIElement element)
        {
            // The label is fixed at 200 wide, and the WrapPanel moves the value below it when the
            // row is too narrow for both.
            var wrapPanel = new WrapPanel();
            wrapPanel.Children.Add(new Label()
            {
                Content = label + ":",
                Width = 200,
                Padding = new Thickness(3),
                FontWeight = FontWeights.Medium
            });
            wrapPanel.Children.Add(element);
            wrapper.Children.Add(wrapPanel);
        }
    }
}
