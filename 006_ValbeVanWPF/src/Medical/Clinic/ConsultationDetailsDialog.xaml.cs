/*
 * Shows one clinic consultation with its patient, start and end dates, doctor, bill balance,
 * ledger balance and billed items, and shows or hides action buttons according to the
 * consultation's state. The constructor loads the stored Consultation for the passed view, and
 * SetView then fills every field and button from it. Each action handler opens another dialog or
 * calls the repository. On success it calls Refresh, which reloads the view and the entity by id
 * before SetView runs again, so the screen is redrawn from stored data after each change.
 * Exceptions in handlers are caught and shown through App.Alert.
 */
using FirstFloor.ModernUI.Presentation;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ValbeVan.WPF.Medical.Clinic
{
	/// <summary>
	/// Interaction logic for ConsultationDetailsDialog.xaml
	/// </summary>
	public partial class ConsultationDetailsDialog : ModernDialog
	{
		private readonly ValbeVan.Repository.Medical _rep;
		private readonly Stocks _stockRep;
		private ConsultationView _consultationView;
		private Consultation _consultation;
		/// <summary>
		/// Copied from the entity on each SetView pass; the discharge check reads this copy, so it
		/// reflects the last refresh.
		/// </summary>
		private decimal _outstanding;
		public ConsultationDetailsDialog(ValbeVan.Repository.Medical rep, Stocks stockRep, ConsultationView consultation)
		{
			InitializeComponent();
			_rep = rep;
			_stockRep = stockRep;
			_consultationView = consultation;
			// Only the view's Id is used here; the stored Consultation entity supplies the state
			// flags, balances and the code appended to the title.
			this._consultation = _rep.GetConsultation(consultation.Id);
			this.Title += " " + this._consultation.Code;
			SetView();
		}

		public bool IsDirty { get; private set; }

		private void SetView()
		{
			// Every button is hidden first so each pass starts blank; without this, a button shown
			// earlier, such as Add Item, would stay visible after the state no longer allows it.
			btnVitals.Visibility = Visibility.Collapsed;
			btnAssignDoctor.Visibility = Visibility.Collapsed;
			btnAddItem.Visibility = Visibility.Collapsed;
			btnCheckIn.Visibility = Visibility.Collapsed;
			btnBill.Visibility = Visibility.Collapsed;
			btnGenerateBill.Visibility = Visibility.Collapsed;
			btnDeposit.Visibility = Visibility.Collapsed;
			btnTransfer.Visibility = Visibility.Collapsed;
			btnCheckOut.Visibility = Visibility.Collapsed;
			btnPrint.Visibility = Visibility.Collapsed;
			stkItems.Visibility = Visibility.Collapsed;
			stkLogs.Children.Clear();
			_outstanding = _consultation.OutstandingBalance;
			if (!_consultation.Vitals)
			{
				btnVitals.Visibility = Visibility.Visible;
			}
			if (!_consultation.IsClosed)
			{
				btnAddItem.Visibility = Visibility.Visible;
				btnAssignDoctor.Visibility = Visibility.Visible;
				btnCheckOut.Visibility = Visibility.Visible;
				// Headers are not reset at the top, so once changed to Change Doctor or Discharge
				// Patient they keep that text on later passes.
				if (_consultation.DoctorId != null)
					btnAssignDoctor.Header = "Change Doctor";
			}
			// An admitted consultation shows Add Item and the checkout button even when it is
			// closed, with checkout relabelled for discharge.
			if (_consultation.IsAdmitted)
			{
				btnAddItem.Visibility = Visibility.Visible;
				btnCheckOut.Visibility = Visibility.Visible;
				btnCheckOut.Header = "Discharge Patient";
			}
			// Billing buttons appear only while something is owed; a zero or negative balance
			// hides them.
			if (_outstanding > 0)
			{
				btnBill.Visibility = Visibility.Visible;
				btnGenerateBill.Visibility = Visibility.Visible;
			}
			btnDeposit.Visibility = Visibility.Visible;
			if (_consultation.IsClosed)
			{
				btnPrint.Visibility = Visibility.Visible;
			}
			txRoom.Text = _consultation.Patient.FullName.ToUpper();
			txCheckIn.Text = _consultation.StartDate.ToString("ddd MMM dd, yyy hh:mm tt").ToUpper();
			if (_consultation.EndDate != null)
			{
				imgArrow.Visibility = Visibility.Visible;
				txCheckOut.Visibility = Visibility.Visible;
				txCheckOut.Text = _consultation.EndDate.Value.ToString("ddd MMM dd, yyy hh:mm tt").ToUpper();
			}
			if (_consultation.DoctorId != null)
			{
				// The doctor's name comes from the view object, not the entity, which only holds
				// DoctorId.
				txDoctor.Text = _consultationView.Doctor.ToUpper();
			}
			txBalance.Text = _outstanding.ToString("N2");
			txBalance.Foreground = (_outstanding > 0) ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
			// Ledger balance is fetched per patient; a negative value is shown in red and enables
			// debt transfer.
			var balance = _rep.GetLedgerBalance(_consultation.PatientId);
			txLedger.Text = balance.ToString("N2");
			if (balance < 0)
			{
				txLedger.Foreground = new SolidColorBrush(Colors.Red);
				btnTransfer.Visibility = Visibility.Visible;
			}
			else
			{
				txLedger.Foreground = new SolidColorBrush(Colors.Black);
			}
			// Net figure is ledger minus outstanding; for a ledger of 500.00 and outstanding
			// 800.00 it shows -300.00 in red because 800 exceeds 500.
			txOBalance.Text = (balance - _outstanding).ToString("N2");
			txOBalance.Foreground = (_outstanding > balance) ? new SolidColorBrush(Colors.Red) : new SolidColorBrush(Colors.Black);
			lstItems.ItemsSource = _rep.GetConsultationItems(_consultationView);
			// Checked after ItemsSource is set, so the item panel stays collapsed when the
			// consultation has no items.
			stkItems.Visibility = (lstItems.Items.Count > 0) ? Visibility.Visible : Visibility.Collapsed;
		}

		private void lmVitals_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Window dialog = new VitalsDialog(_rep, _consultation);
				dialog.ShowDialog();
				// GetValueOrDefault treats a dialog closed without a result (null) the same as
				// cancel.
				if (dialog.DialogResult.GetValueOrDefault())
				{
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void lmAssignDoctor_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var list = _rep.GetDoctors();
				var dlg = new Dialogs.SelectDialog(list);
				dlg.txDescription.Text = ((_consultation.DoctorId == null) ? "Assign" : "Change") + " doctor for " + _consultationView.FullName;
				dlg.lbl.Content = "Select Doctor";
				dlg.Title = (_consultation.DoctorId == null) ? "Assign Doctor" : "Change Doctor";
				dlg.ShowDialog();
				if (dlg.DialogResult.GetValueOrDefault())
				{
					_rep.AssignDoctor(_consultation.Id, dlg.Item.Id);
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void lmAddItem_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var dialog = new ItemsDialog(_stockRep, _consultation);
				dialog.ShowDialog();
				if (dialog.DialogResult.GetValueOrDefault())
				{
					_rep.Save(dialog.ConsultationItem);
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void lmUpdateItem_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (lstItems.SelectedIndex >= 0)
				{
					var item = (ConsultationItemModel)lstItems.SelectedItem;
					// Settled items are skipped without any message, unlike removal, which reports
					// an error.
					if (item.IsSettled)
					{
						return;
					}
					var dlg = new Sales.Sales.RecountQuantityDialog(item.Quantity, false);
					dlg.ShowDialog();
					if (dlg.DialogResult.Value)
					{
						// The new quantity is written to the list model first, and a fresh
						// ConsultationItem is then built from the model's fields for saving.
						item.Quantity = dlg.Quantity;
						_rep.Save(new ConsultationItem { ConsultationId = _consultation.Id, ItemId = item.ItemId, Price = item.Price, TypeId = item.TypeId, Quantity = item.Quantity });
						Refresh();
					}
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void lmRemoveItem_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (lstItems.SelectedIndex >= 0)
				{
					var item = (ConsultationItemModel)lstItems.SelectedItem;
					if (item.IsSettled)
					{
						// Thrown inside the try so the catch below shows this message through
						// App.Alert instead of deleting.
						throw new InvalidOperationException("Can't remove item because it is settled,\nplease consider making a refund instead.");
					}
					_rep.Delete(item);
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void lmRefreshItems_Click(object sender, RoutedEventArgs e)
		{
			Refresh();
		}
		/// <summary>
		/// Both the view and the entity are reloaded by the current entity's id before SetView,
		/// because SetView reads fields from each.
		/// </summary>
		void Refresh()
		{
			_consultationView = _rep.GetConsultationView(_consultation.Id);
			this._consultation = _rep.GetConsultation(_consultation.Id);
			SetView();
		}
		private void btnCheckIn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// A new Hotel repository is created on each click rather than reusing a field.
				Window dlg = new Hotel.FrontDesk.NewReservationDialog(new ValbeVan.Repository.Hotel(), _consultationView);
				dlg.ShowDialog();
				if (dlg.DialogResult.GetValueOrDefault())
				{
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void btnBill_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var dlg = new GenerateBillDialog(_rep, _stockRep, _consultationView.Id);
				dlg.ShowDialog();
				// Comparing to true is null-safe, so a dialog closed without a result does not
				// refresh.
				if (dlg.DialogResult == true)
				{
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void btnDeposit_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// A new Account repository is created per click; on success the confirmation alert
				// is shown before the screen refreshes.
				Window dlg = new Accounting.Accounts.DepositDialog(new ValbeVan.Repository.Account(), _consultationView, false);
				dlg.ShowDialog();
				if (dlg.DialogResult.GetValueOrDefault())
				{
					App.Alert("Account was successfully credited");
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void btnTransfer_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				Window dlg = new Accounting.Accounts.TransferDebitDialog(new ValbeVan.Repository.Account(), _consultationView);
				dlg.ShowDialog();
				if (dlg.DialogResult.GetValueOrDefault())
				{
					App.Alert("Debt was successfully transfered");
					Refresh();
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void btnCheckOut_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Discharge is refused while the outstanding amount from the last SetView is above
				// zero; the message shows it with two decimals, e.g. 1,250.00.
				if (_outstanding > 0)
				{
					throw new InvalidOperationException(string.Format("Please settle the outstanding bill of \n{0:N2} first", _outstanding));
				}
				_rep.Discharge(_consultation.Id);
				App.Alert("Patient successfully dischaged");
				Refresh();
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{

		}
	}
}
