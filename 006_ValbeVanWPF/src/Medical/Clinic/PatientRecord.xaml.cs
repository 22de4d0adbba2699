/*
 * Shows a clinic's open consultations in a list, filters them by tag text, and shows the selected
 * consultation's patient name, a vitals panel and its health records. Selecting a consultation
 * loads the full Consultation from the shared Medical repository. The Consultation setter fills
 * the header and vitals, and DisplayRecords splits the records between lstRecords and lstHistory.
 * UpdateRecord works out a record type and id from a list or menu item and opens one of two dialog
 * kinds. A confirmed dialog leads to RefreshConsultations, which reloads the list and reselects
 * the same consultation so its records are fetched again.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.WPF.Admin.Transactors;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Desktop.Utilities;
using ValbeVan.Data;
using ValbeVan.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF.Medical.Clinic
{
	/// <summary>
	/// Interaction logic for PatientRecord.xaml
	/// </summary>
	public partial class PatientRecord : UserControl
	{
		/// <summary>
		/// Full list from the last repository load, kept unfiltered so each search keystroke
		/// filters from all open consultations rather than from the previous result.
		/// </summary>
		List<ConsultationView> _consultations;
		/// <summary>
		/// The visible list lives only in lstConsultations.ItemsSource; the getter returns that,
		/// which may be a filtered subset of _consultations.
		/// </summary>
		protected List<ConsultationView> Consultations {
			get { return (List<ConsultationView>)lstConsultations.ItemsSource; }
			set {
				// Clearing ItemsSource first makes the ListView rebind even when a list is
				// assigned again. The setter always shows a new list sorted by FullName, so null
				// input throws.
				lstConsultations.ItemsSource = null;
				lstConsultations.ItemsSource = value.OrderBy(x => x.FullName).ToList();
				System.Windows.Data.CollectionViewSource.GetDefaultView(lstConsultations.ItemsSource).Refresh(); }
		}
		Consultation _consultation;
		protected Consultation Consultation
		{
			get { return _consultation; }
			set
			{
				// Expects a consultation with Patient and HealthRecords available; a null value
				// throws when the name is read.
				_consultation = value;
				txPatient.Text = value.Patient.FullName;
				// The vitals panel shows when the consultation is flagged for vitals or already
				// holds a vitals record. With the flag set but no record, the five boxes are
				// cleared rather than left showing the previous consultation's values.
				if (_consultation.Vitals || _consultation.HealthRecords.Any(x => x.Type == HealthRecordType.Vitals)) {
					wrpVitals.Visibility = Visibility.Visible;
					HealthRecord vitalsRecord = _consultation.HealthRecords.FirstOrDefault(x => x.Type == HealthRecordType.Vitals);
					// Only the first vitals record is used; its JsonData goes to VitalsModel,
					// whose properties fill the boxes.
					VitalsModel model = vitalsRecord != null ? new VitalsModel(vitalsRecord.JsonData) : null;
					txTemperature.Text = model != null ? model.Temperature : string.Empty;
					txBloodPressure.Text = model != null ? model.BloodPressure : string.Empty;
					txBodyWeight.Text = model != null ? model.Weight : string.Empty;
					txBreathingRate.Text = model != null ? model.Breathing : string.Empty;
					txPulseRate.Text = model != null ? model.PulseRate : string.Empty;
				}
				else { wrpVitals.Visibility = Visibility.Collapsed; }
				var hist = value.HealthRecords.Where(x => x.Type == HealthRecordType.ClinicalNote || x.Type == HealthRecordType.Prescription).OrderByDescending(x => x.Date).ToList();
			}
		}
		/// <summary>
		/// Reads _consultation, so Consultation must have been set first; with nothing loaded the
		/// null access throws and the caller shows it as an alert.
		/// </summary>
		void DisplayRecords()
		{
			var records = _consultation.HealthRecords;
			// Records gets every type except clinical notes and the types in Tools.HistoryRecords;
			// History gets those history types. Both lists are ordered newest first by Date.
			Records = records.Where(x => x.Type != HealthRecordType.ClinicalNote && !Tools.HistoryRecords.Contains(x.Type) ).OrderByDescending(x => x.Date).ToList();
			History = records.Where(x => Tools.HistoryRecords.Contains(x.Type)).OrderByDescending(x => x.Date).ToList();
		}
		protected List<HealthRecord> Records {
			set {
				// Rebinding through null forces a fresh display, and resetting the selection to -1
				// keeps no old selection pointing into the new list.
				lstRecords.ItemsSource = null;
				lstRecords.ItemsSource = value;
				System.Windows.Data.CollectionViewSource.GetDefaultView(lstRecords.ItemsSource).Refresh();
				lstRecords.SelectedIndex = -1;
			}
		}
		protected List<HealthRecord> History
		{
			set
			{
				lstHistory.ItemsSource = null;
				lstHistory.ItemsSource = value;
				System.Windows.Data.CollectionViewSource.GetDefaultView(lstHistory.ItemsSource).Refresh();
				lstHistory.SelectedIndex = -1;
			}
		}
		/// <summary>
		/// One repository instance, used for every load here and passed into each dialog.
		/// </summary>
		readonly Repository.Medical _rep = new Repository.Medical();
		public PatientRecord()
		{
			// Each resource key is an enum member's name and its value is that member's number as
			// a string, the form UpdateRecord parses back from a MenuItem Uid. They are added
			// before InitializeComponent so the resources exist when the markup is loaded.
			Resources.Add(HealthRecordType.ClinicalNote.ToString(), ((int)HealthRecordType.ClinicalNote).ToString());
			Resources.Add(HealthRecordType.Prescription.ToString(), ((int)HealthRecordType.Prescription).ToString());
			Resources.Add(HealthRecordType.ClinicalFindings.ToString(), ((int)HealthRecordType.ClinicalFindings).ToString());
			Resources.Add(nameof(HealthRecordType.CompliantAssessment), ((int)HealthRecordType.CompliantAssessment).ToString());
			Resources.Add(nameof(HealthRecordType.Compliant), ((int)HealthRecordType.Compliant).ToString());
			Resources.Add(nameof(HealthRecordType.CurrentMedication), ((int)HealthRecordType.CurrentMedication).ToString());
			Resources.Add(nameof(HealthRecordType.Diet), ((int)HealthRecordType.Diet).ToString());
			Resources.Add(HealthRecordType.FinancialClearance.ToString(), ((int)HealthRecordType.FinancialClearance).ToString());
			Resources.Add(nameof(HealthRecordType.LaboratoryTest), ((int)HealthRecordType.LaboratoryTest).ToString());
			Resources.Add(nameof(HealthRecordType.ParaclinicalFindings), ((int)HealthRecordType.ParaclinicalFindings).ToString());
			Resources.Add(HealthRecordType.RadiologyTest.ToString(), ((int)HealthRecordType.RadiologyTest).ToString());
			Resources.Add(HealthRecordType.PersonaHistory.ToString(), ((int)HealthRecordType.PersonaHistory).ToString());
			Resources.Add(HealthRecordType.PresentingProblem.ToString(), ((int)HealthRecordType.PresentingProblem).ToString());
			Resources.Add(nameof(HealthRecordType.ReviewOfSystem), ((int)HealthRecordType.ReviewOfSystem).ToString());
			Resources.Add(nameof(HealthRecordType.VaccinationHistory), ((int)HealthRecordType.VaccinationHistory).ToString());
			Resources.Add(HealthRecordType.TreatmentPlan.ToString(), ((int)HealthRecordType.TreatmentPlan).ToString());
			Resources.Add(HealthRecordType.DentalChart.ToString(), ((int)HealthRecordType.DentalChart).ToString());
			Resources.Add(HealthRecordType.DentalExamination.ToString(), ((int)HealthRecordType.DentalExamination).ToString());
			Resources.Add(HealthRecordType.Vitals.ToString(), ((int)HealthRecordType.Vitals).ToString());

			Resources.Add(HealthRecordType.Institution.ToString(), ((int)HealthRecordType.Institution).ToString());
			Resources.Add(HealthRecordType.DifferentialDiagnosis.ToString(), ((int)HealthRecordType.DifferentialDiagnosis).ToString());
			Resources.Add(HealthRecordType.Examination.ToString(), ((int)HealthRecordType.Examination).ToString());
			Resources.Add(HealthRecordType.MedicalCondition.ToString(), ((int)HealthRecordType.MedicalCondition).ToString());
			Resources.Add(HealthRecordType.MedicalHistory.ToString(), ((int)HealthRecordType.MedicalHistory).ToString());
			Resources.Add(HealthRecordType.SocialHistory.ToString(), ((int)HealthRecordType.SocialHistory).ToString());
			Resources.Add(HealthRecordType.SurgicalHistory.ToString(), ((int)HealthRecordType.SurgicalHistory).ToString());
			InitializeComponent();
		}
		
		private void this_loaded(object sender, RoutedEventArgs e)
		{
			RefreshList();
		}
		void RefreshList()
		{
			try
			{
				// Reloads open consultations and shows them unfiltered, so text left in txtQ is
				// not applied again until the next key release.
				_consultations = _rep.GetOpenConsultationViews(); 
				Consultations = _consultations;
				lstConsultations.Focus();
				// The list is hidden when the reload returns no consultations.
				lstConsultations.Visibility = lstConsultations.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
			}
			catch (Exception ex) {
				App.Alert(ex.Message);
			}
		}

		private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Matches are case-insensitive substring matches on Tags. An empty query matches every
			// consultation. Nothing is filtered while no list has loaded.
			if (_consultations == null) return;
			// Goes through the Consultations setter, so the filtered result is sorted by FullName
			// again.
			Consultations = _consultations.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
		}

		private void lmRefreshPatients_Click(object sender, RoutedEventArgs e)
		{
			// Setting the text does not raise KeyUp; the box is emptied so it matches the
			// unfiltered list RefreshList shows.
			txtQ.Text = string.Empty;
			RefreshList();
		}

		private void btnSearchPatient_Click(object sender, RoutedEventArgs e)
		{
			RefreshList();
		}

		private void lmAddPatient_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				PatientDialog dialog = new PatientDialog(_rep);
				dialog.ShowDialog();
				// The list is reloaded only when the dialog reports success.
				if (dialog.DialogResult.Value) { RefreshList(); }
			}
			catch (System.Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		private void lmEditPatient_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (lstConsultations.SelectedIndex >= 0)
				{
					ConsultationView itm = lstConsultations.SelectedItem as ConsultationView;
					// The patient is fetched again by the selected row's PatientId, so the dialog
					// edits stored data rather than the list row.
					PatientDialog dialog = new PatientDialog(_rep,_rep.GetPatientView(itm.PatientId));
					dialog.ShowDialog();
					if (dialog.DialogResult.Value) { RefreshList(); }
				}
			}
			catch (System.Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void lstConsultations_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			try
			{
				// Selection can be -1 while the list is rebound or cleared; the previously loaded
				// consultation then stays in Consultation.
				if(lstConsultations.SelectedIndex>=0)
				{
					int id = ((ConsultationView)lstConsultations.SelectedItem).Id;
					Consultation = _rep.GetConsultation(id);
					// Fills lstRecords with every record, unordered; DisplayRecords, when it runs,
					// replaces this with the filtered split ordered by date.
					lstRecords.ItemsSource = Consultation.HealthRecords.ToList();
				}
				
			}
			catch (System.Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void LstConsultations_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// Relies on Consultation already holding the selected consultation; any failure is
				// shown as an alert.
				DisplayRecords();
			}
			catch (System.Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		private void UpdateRecord(object sender, RoutedEventArgs e)
		{
			try
			{

				// Every record action needs a loaded consultation, since the dialogs take its
				// patient id and consultation id.
				if (lstConsultations.SelectedIndex < 0) { throw new InvalidOperationException("Please select a consultation"); }
				
				HealthRecordType rType; int recordId=0;
				// A ListView sender, or a MenuItem with a blank Uid, edits the selected record of
				// that list; a blank-Uid menu item always uses lstRecords. A MenuItem with a Uid
				// opens by type with recordId left at 0. The type check is exact, so any other
				// sender reaches the MenuItem cast, and the cast failure is shown as an alert.
				if(sender.GetType()==typeof(ListView) || string.IsNullOrWhiteSpace(((MenuItem)sender).Uid))
				{
					string name = sender is ListView ? ((ListView)sender).Name : lstRecords.Name;
					if (name == lstRecords.Name) {
						// TypeId is cast to the enum; with no selection the action ends quietly.
						if (lstRecords.SelectedIndex >= 0) { HealthRecord rec = (HealthRecord)lstRecords.SelectedItem; recordId = rec.RecordId;rType = (HealthRecordType)rec.TypeId; }
						else { return; }
					}
					else if (name == lstHistory.Name && lstHistory.SelectedIndex >= 0) { HealthRecord rec = (HealthRecord)lstHistory.SelectedItem; recordId = rec.RecordId; rType = (HealthRecordType)rec.TypeId; }
					else
					{
						return;
					}
				}
				else { rType = (HealthRecordType)Convert.ToInt16(((MenuItem)sender).Uid); }
				// Five types (FinancialClearance, LaboratoryTest, ReviewOfSystem, DentalChart,
				// DentalExamination) use the item-list dialog; the rest use the list dialog, some
				// with a fixed title. Types without a case, such as ClinicalNote and Prescription,
				// do nothing. For example, a menu Uid holding Diet's number parses to Diet and
				// opens the list dialog titled "Dietry Information".
				switch (rType)
				{
					case HealthRecordType.Institution:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.ClinicalFindings:
						UpdateRecordWithList(rType, recordId, "Clinical Findings"); break;
					case HealthRecordType.CompliantAssessment:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.Compliant:
						UpdateRecordWithList(rType, recordId, "Compliance Assessment"); break;
					case HealthRecordType.CurrentMedication:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.Diet:
						UpdateRecordWithList(rType, recordId, "Dietry Information"); break;
					case HealthRecordType.DifferentialDiagnosis:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.Examination:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.FinancialClearance:
						UpdateRecordWithItems(rType, recordId); break;
					case HealthRecordType.MedicalCondition:
						UpdateRecordWithList(rType, recordId, "Medical Condition"); break;
					case HealthRecordType.MedicalHistory:
						UpdateRecordWithList(rType, recordId, "Medical History"); break;
					case HealthRecordType.LaboratoryTest:
						UpdateRecordWithItems(rType, recordId); break;
					case HealthRecordType.ParaclinicalFindings:
						UpdateRecordWithList(rType, recordId, "Para-clinical Findings"); break;
					case HealthRecordType.RadiologyTest:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.PersonaHistory:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.PresentingProblem:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.SocialHistory:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.ReviewOfSystem:
						UpdateRecordWithItems(rType, recordId); break;
					case HealthRecordType.SurgicalHistory:
						UpdateRecordWithList(rType, recordId, "Surgical History"); break;
					case HealthRecordType.VaccinationHistory:
						UpdateRecordWithList(rType, recordId); break;
					case HealthRecordType.TreatmentPlan:
						UpdateRecordWithList(rType, recordId, "Treatment Plan"); break;
					case HealthRecordType.DentalChart:
						UpdateRecordWithItems(rType, recordId); break;
					case HealthRecordType.DentalExamination:
						UpdateRecordWithItems(rType, recordId); break;
					case HealthRecordType.Vitals:
						UpdateRecordWithList(rType, recordId); break;
				}
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}

		}
		/// <summary>
		/// Opens MedicalListDialog for one record type, editing an existing record when one applies
		/// and starting a new one otherwise.
		/// </summary>
		protected void UpdateRecordWithList(HealthRecordType type,int id=0,string title=null)
		{
			try
			{
				title = title ?? type.GetName();
				// History types keep one record per consultation: an existing record of that type
				// replaces the passed id, so a second one is never started beside it.
				if (Tools.HistoryRecords.Contains(type) && Consultation.HealthRecords.Any(x => x.Type == type)) { id = Consultation.HealthRecords.First(x => x.Type == type).RecordId; }
				MedicalListDialog dialog;
				// Even with id 0, an existing record of the type is opened instead of starting a
				// new one. Example: a menu action for Diet on a consultation holding a Diet record
				// with RecordId 12 passes id 0, the Any test is true, and the dialog gets that
				// record. An id with no matching record makes First throw, which is shown as an
				// alert.
				if (id > 0 || Consultation.HealthRecords.Any(x => x.Type == type))
				{
					dialog = new MedicalListDialog(_rep, Consultation.PatientId, type, title, id > 0 ? Consultation.HealthRecords.First(x => x.RecordId == id) : Consultation.HealthRecords.First(x => x.TypeId == (int)type), Consultation.Id);
				}
				else
				{
					dialog = new MedicalListDialog(_rep, Consultation.PatientId, type, title, Consultation.Id);
				}
				// History dialogs get the type's name in capitals as their description.
				if (Tools.HistoryRecords.Contains(type)) { dialog.txtDescription.Text = type.GetName().ToUpper(); }
				dialog.ShowDialog();
				// A cancelled or closed dialog leaves the view unchanged.
				if (dialog.DialogResult.GetValueOrDefault()) { RefreshConsultations(); }
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}
		/// <summary>
		/// Makes the same choice of existing or new record as UpdateRecordWithList, but for
		/// MedicalItemListDialog and without the description preset.
		/// </summary>
		protected void UpdateRecordWithItems(HealthRecordType type, int id = 0, string title = null)
		{
			try
			{
				title = title ?? type.GetName();
				if (Tools.HistoryRecords.Contains(type) && Consultation.HealthRecords.Any(x => x.Type == type)) { id = Consultation.HealthRecords.First(x => x.Type == type).RecordId; }
				MedicalItemListDialog dialog;
				if (id > 0 || Consultation.HealthRecords.Count(x=>x.Type==type) > 0)
				{
					dialog = new MedicalItemListDialog(_rep, Consultation.PatientId, type, title, id > 0 ? Consultation.HealthRecords.First(x => x.RecordId == id) : Consultation.HealthRecords.First(x => x.Type == type), Consultation.Id);
				}
				else
				{
					dialog = new MedicalItemListDialog(_rep, Consultation.PatientId, type, title, Consultation.Id);
				}
				dialog.ShowDialog();
				if (dialog.DialogResult.GetValueOrDefault()) { RefreshConsultations(); }
			}
			catch (Exception ex)
			{
				App.Alert(ex.Message);
			}
		}

		/// <summary>
		/// Reloads the list after a dialog saved and reselects the consultation that was shown.
		/// Setting SelectedItem raises the selection handler, which fetches the consultation and
		/// its records again.
		/// </summary>
		protected void RefreshConsultations()
		{
			try
			{
				int id = 0;
				// The id is read before RefreshList because rebinding the list clears the
				// selection.
				if (lstConsultations.SelectedIndex >= 0) { id = Consultation.Id; }
				RefreshList();
				// With no prior selection, or when the consultation is no longer open, First finds
				// no match and throws. The empty catch then leaves nothing selected and shows no
				// alert.
				lstConsultations.SelectedItem = ((List<ConsultationView>)lstConsultations.ItemsSource).First(x => x.Id == id);
			}
			catch { }
		}

		private void this_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Sizes follow the control's height minus fixed margins, clamped at zero except for
			// tab. For ActualHeight 600, lstConsultations and lstRecords end at 517 (the later
			// lstRecords assignment sets the final value) and tab at 385.
			lstRecords.Height = Math.Max(0, this.ActualHeight - 155);
			lstConsultations.Height = Math.Max(0, this.ActualHeight - 83);
			lstRecords.Height = Math.Max(0, this.ActualHeight - 83);
			tab.Height= this.ActualHeight - 215;
			lstRecords.Width = pnRecords.ActualWidth-1;
		}
	}
}
