/*
 * Reads and writes a clinic's patients, consultations, health records and lab data through the
 * statically imported Shared members (DataContext, GetGenericRepository, Now, SyncGenerator,
 * CreditOrDaysLimitExceeded). Some writes go through LINQ entity tracking and take effect at
 * SubmitChanges, and others are SQL strings sent at once with ExecuteCommand. Read-only lists come
 * from SQL views through the generic repository. Saving a patient runs in a fixed order: submit,
 * then SetUniversalIds, then SyncGenerator.Generate on the row read back from the database.
 */
namespace ValbeVan.Repository {
	using ValbeVan.Common.Enums;

	using ValbeVan.Common;
	using ValbeVan.Data;
	using ValbeVan.Desktop.Common;
	using ValbeVan.Entities;

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.Data;
	using SqlFactory = ValbeVan.Objects.SqlFactory;
	using StaffView = ValbeVan.Entities.StaffView;
	using Gender = ValbeVan.Entities.Gender;
	using Marital = ValbeVan.Entities.Marital;
	using BloodGroup = ValbeVan.Entities.BloodGroup;
	using Genotype = ValbeVan.Entities.Genotype;


	using static Shared;

	public class Medical {
		#region Patient
		/// <summary>
		/// First throws when no customer has this id, so callers get an exception rather than null;
		/// GetPatient behaves the same way.
		/// </summary>
		public Customer GetCustomer(int id) => DataContext.Customers.First(x => x.CustomerId == id);
		public Patient GetPatient(int id) => DataContext.Patients.First(x => x.PatientId == id);
		public PatientView GetPatientView(int id) => GetGenericRepository().Get<PatientView>($"SELECT * FROM vw_Patients WHERE Id = {id}");
		/// <summary>
		/// Single quotes in the query are doubled so the LIKE literal stays closed, e.g. O'Neil
		/// becomes O''Neil. A null query interpolates as empty, giving '%%', which matches every
		/// row with non-null Tags. count sets the TOP limit.
		/// </summary>
		public List<PatientView> SearchPatients(string query, int count = 1000) => GetGenericRepository().GetList<PatientView>($"SELECT TOP({count}) * FROM vw_Patients WHERE (Tags LIKE '%{query?.Replace("'", "''")}%')");
		/// <summary>
		/// Passing an empty query lists up to count patients without filtering by tag.
		/// </summary>
		public List<PatientView> GetPatients(int count = 1000) => SearchPatients("", count).ToList();
		public List<PatientView> GetPatientViews(string query, int count = 1000) => SearchPatients(query, count).ToList();
		public List<PatientModel> SearchPatientModels(string query) => GetGenericRepository().GetList<PatientModel>("SELECT PatientId AS Id, Code, FullName, IsLoyal, IsCredit, Tags FROM vw_Patients WHERE (Tags LIKE '%" + query?.Replace("'", "''") + "%')");
		public List<CustomerView> GetCustomerViews(string query) => GetGenericRepository().GetList<CustomerView>(SqlFactory.GetSelectQuery("vw_Customers", 1000) + " WHERE Tags LIKE '%" + query?.Replace("'", "''") + "%'");
		/// <summary>
		/// Returns one more than the number of patients created today, e.g. 4 gives 5 and none
		/// gives 1.
		/// </summary>
		public int GetPatientCountToday() => DataContext.ExecuteQuery<int>("SELECT COUNT(*)+1 FROM Patients WHERE CAST(CreatedOn as date) = CAST(GETDATE() as date)").First();
		#endregion

		#region Consultation
		public Consultation GetConsultation(int id) => DataContext.Consultations.First(x => x.Id == id);
		/// <summary>
		/// Lists consultations still open plus those whose EndDate falls on today's date, so
		/// patients discharged today stay visible.
		/// </summary>
		public List<ConsultationView> GetOpenConsultationViews() => GetGenericRepository().GetList<ConsultationView>($"SELECT * FROM vw_Consultations WHERE (IsClosed = 0) OR (CAST(EndDate AS date) = CAST(GETDATE() AS date))");
		public List<HealthRecord> GetAppointments() => DataContext.HealthRecords.Where(x => x.TypeId == (int)HealthRecordType.Appointment).ToList();
		public List<StaffView> GetDoctors() => DataContext.StaffViews.ToList();
		public IEnumerable<Gender> GetGenders() => DataContext.Genders;
		public List<ConsultationItemView> GetConsultationPendingItems(int id) => DataContext.ConsultationItemViews.Where(x => x.ConsultationId == id).ToList();
		/// <summary>
		/// Unions two grouped sets. Unsettled consultation items are summed per item, type,
		/// description and price and flagged IsSettled 0 with status '--'. Sales to the patient
		/// from StartDate up to EndDate (or now while open) are grouped per receipt and flagged 1
		/// with the receipt number as status. For example, two rows of one item with quantities 2
		/// and 3 at price 10 become one row with quantity 5 and gross 50. MIN(Id) stands in as the
		/// row's Id.
		/// </summary>
		public List<ConsultationItemModel> GetConsultationItems(ConsultationView c) {
			return GetGenericRepository().GetList<ConsultationItemModel>(
				"SELECT MIN(Id) AS Id, ItemId, TypeId, Description, SUM(Quantity) AS Quantity, Price, CAST(SUM(Quantity * Price) AS money) AS Gross, CAST(0 AS bit) AS IsSettled, '--' AS Status " +  
				$"FROM vw_ConsultationItems WHERE ConsultationId = {c.Id} " +
				"GROUP BY ItemId, TypeId, Description, Price\n" +
				"UNION\n" +
				"SELECT MIN(Id) AS Id, ItemId, TypeId, Description, SUM(Quantity) AS Quantity, Price, CAST(SUM(Gross) AS money) AS Gross, CAST(1 AS bit) AS IsSettled, ReceiptNo AS Status FROM vw_Sales " +
				$"WHERE (TransactorId = {c.PatientId}) AND (EnteredOn BETWEEN '{c.StartDate:dd/MMM/yyy}' " +
				"AND " + (!c.EndDate.HasValue ? "GETDATE()" : $"'{c.EndDate.Value:dd/MMM/yyy HH:mm:ss.fff}'") + ") GROUP BY ItemId, TypeId, Description, Price, ReceiptNo"
			);
		}
		public List<Marital> GetMaritals() => DataContext.Maritals.ToList();
		public List<BloodGroup> GetBloodGroups() => DataContext.BloodGroups.ToList();
		public List<Genotype> GetGenotypes() => DataContext.Genotypes.ToList();
		/// <summary>
		/// A fixed in-memory list with Ids 0 to 3; nothing is read from the database.
		/// </summary>
		public List<ListItem> GetConsultationTypes() => new[] {
			new ListItem { Id = 0, Description = "General Consultation" },
			new ListItem { Id = 1, Description = "Medical Check-up" },
			new ListItem { Id = 2, Description = "Antenatal / Prenatal care" },
			new ListItem { Id = 3, Description = "Baby Vaccination / Immunization" }
		}.ToList();
		/// <summary>
		/// Value throws if the balance function returns null.
		/// </summary>
		public decimal GetLedgerBalance(int patientId) => DataContext.GetCustomerBalance(patientId).Value;
		/// <summary>
		/// Upsert keyed on ConsultationId, ItemId and TypeId together. An existing row has its
		/// Quantity and Price replaced rather than added to; otherwise a new row is inserted.
		/// </summary>
		public void Save(ConsultationItem i) {
			using (var c = DataContext) {
				var sql = $"IF EXISTS (SELECT * FROM ConsultationItems WHERE ConsultationId = {i.ConsultationId} AND ItemId = {i.ItemId} AND TypeId = {i.TypeId}) \n" +
					$"BEGIN UPDATE ConsultationItems SET Quantity = {i.Quantity}, Price = {i.Price} WHERE ConsultationId = {i.ConsultationId} AND ItemId = {i.ItemId} AND TypeId = {i.TypeId} END \n" +
					"ELSE \n" +
					$"BEGIN INSERT INTO ConsultationItems(ConsultationId, ItemId, TypeId, Quantity, Price) VALUES ({i.ConsultationId}, {i.ItemId}, {i.TypeId}, {i.Quantity}, {i.Price}) END; ";

				c.ExecuteCommand(sql);
			}
		}
		/// <summary>
		/// Deletes only the single row whose Id matches. For a grouped model from
		/// GetConsultationItems, that is the row with the smallest Id in the group.
		/// </summary>
		public void Delete(ConsultationItemModel item) => DataContext.ExecuteCommand($"DELETE FROM ConsultationItems WHERE (Id = {item.Id})");
		public List<SalesItem> GetAllItems() => DataContext.SalesItems.ToList();
		public ConsultationView GetConsultationView(int id) => GetGenericRepository().Get<ConsultationView>(SqlFactory.GetSelectByIdQuery("vw_Consultations", id, "Id"));
		/// <summary>
		/// Sets the sync function to Add, switching to Update only when an existing customer is
		/// edited.
		/// </summary>
		public void Save(Patient model) {
			var c = DataContext;
			var sf = SyncFunctions.Add;

			// Updates when PatientId is positive and a matching customer exists. Otherwise it
			// throws if any patient already has the same code ignoring case, and inserts when none
			// does.
			if (model.PatientId > 0 && c.Customers.Any(x => x.CustomerId == model.PatientId)) {
				sf = SyncFunctions.Update;

				// Runs immediately, before SubmitChanges. The model's tags added further down
				// therefore replace the old set instead of joining it.
				c.ExecuteCommand($"DELETE FROM TransactorTags WHERE TransactorId = {model.PatientId};");

				var p = c.Customers.First(x => x.CustomerId == model.PatientId);
				var now = Now;
				// A customer without a patient record gets a new one sharing its id, so the field
				// copies below have a target.
				if (p.Patient == null) p.Patient = new Patient{ PatientId = p.CustomerId, CreatedOn = now };
				
				p.Patient.GenderId = model.GenderId;
				p.Patient.MaritalId = model.MaritalId;
				p.Patient.BloodGroupId = model.BloodGroupId;
				p.Patient.GenotypeId = model.GenotypeId;
				p.Patient.Insurrance = model.Insurrance;
				p.Patient.BirthDate = model.BirthDate;
				p.Patient.NOKName = model.NOKName;
				p.Patient.NOKPhone = model.NOKPhone;
				p.Patient.NOKRelationship = model.NOKRelationship;
				p.Patient.UpdatedOn = now;

				p.Code = model.Customer.Code;
				p.CreditLimit = model.Customer.CreditLimit;
				p.DaysLimit = model.Customer.DaysLimit;
				p.Birthday = model.BirthDate;
				p.PriceProfileId = model.Customer.PriceProfileId;
				p.Transactor.FirstName = model.Customer.Transactor.FirstName;
				p.Transactor.LastName = model.Customer.Transactor.LastName;
				p.Transactor.Address = model.Customer.Transactor.Address;
				p.Transactor.MobileNo = model.Customer.Transactor.MobileNo;
				p.Transactor.EmailAddress = model.Customer.Transactor.EmailAddress;
				p.Transactor.UpdatedBy = model.Customer.Transactor.UpdatedBy;
				p.Transactor.UpdatedOn = model.Customer.Transactor.UpdatedOn;
				p.Transactor.TransactorTags.AddRange(model.Customer.Transactor.TransactorTags);
			}
			else if (c.Patients.Count(x => x.Customer.Code.ToLower() == model.Customer.Code.ToLower()) > 0)
				throw new Exception("The test code already exists, please choose a different code!");
			else
				c.Patients.InsertOnSubmit(model);

			// Identity values and tracked changes are stored first, so SetUniversalIds and the
			// lookup below see the saved row.
			c.SubmitChanges();
			c.SetUniversalIds();

			c = DataContext;
			// Reads the patient again by model.PatientId after the submit and hands it to the sync
			// generator with Add or Update.
			SyncGenerator.Generate(c.Patients.First(x => x.PatientId == model.PatientId), sf);
		}
		public void ClearConsultationOutstanding(IEnumerable<int> ids) => DataContext.ExecuteCommand("DELETE FROM ConsultationItems WHERE Id IN (" + string.Join(",", ids) + ")");
		#endregion

		/// <summary>
		/// A positive RecordId updates Description, JsonData, Date and StaffId on the stored record
		/// and throws if none matches; any other value inserts the model.
		/// </summary>
		public void Save(HealthRecord model) {
			using (var c = DataContext) {
				if (model.RecordId > 0) {
					var r = c.HealthRecords.First(x => x.RecordId == model.RecordId);
					r.Description = model.Description;
					r.JsonData = model.JsonData;
					r.Date = model.Date;
					r.StaffId = model.StaffId;
				} else
					c.HealthRecords.InsertOnSubmit(model);

				c.SubmitChanges();
			}
		}
		public void Save(Consultation model) {
			using (var c = DataContext) {
				c.Consultations.InsertOnSubmit(model);
				c.SubmitChanges();
			}
		}
		/// <summary>
		/// Keeps one Vitals record per consultation. An existing one, or a consultation already
		/// flagged Vitals, is updated in place; otherwise a new record is inserted with the model's
		/// ToString output as JsonData.
		/// </summary>
		public void Save(VitalsModel model, int consultationId, DateTime date, int staffId, User user) {
			using (var c = DataContext) {
				var co = c.Consultations.FirstOrDefault(x => x.Id == consultationId);
				
				if (co.Vitals || co.HealthRecords.Any(x => x.Type == HealthRecordType.Vitals)) {
					var r = co.HealthRecords.First(x => x.Type == HealthRecordType.Vitals);
					r.JsonData = model.ToString();
					r.Date = date;
					r.StaffId = staffId;
				} else
					c.HealthRecords.InsertOnSubmit(new HealthRecord {
						PatientId = co.PatientId,
						Type = HealthRecordType.Vitals,
						ConsultationId = co.Id,
						Description = $"Vitals for {co.Description}",
						Date = date,
						JsonData = model.ToString(),
						EnteredOn = Now,
						EnteredBy = user.Username,
						StaffId = staffId
					});

				// Set on both paths so later calls for this consultation take the update path.
				co.Vitals = true;
				c.SubmitChanges();
			}
		}
		/// <summary>
		/// Closes a consultation and stamps EndDate with Now. It throws if the consultation is
		/// already closed, or if a positive outstanding balance would break the patient's credit or
		/// days limit. A zero balance skips the limit check.
		/// </summary>
		public void Discharge(int id) {
			using (var c = DataContext) {
				var co = c.Consultations.First(x => x.Id == id);

				if (co.IsClosed)
					throw new Exception("Patient has already been discharged");

				if (co.OutstandingBalance > 0 && CreditOrDaysLimitExceeded(co.PatientId, co.OutstandingBalance))
					throw new Exception($"There is an outstanding balance of {co.OutstandingBalance:N2}\n" + 
						$"that cannot be transferred to {co.Patient.FullName}'s account");

				co.IsClosed = true;
				co.EndDate = Now;

				c.SubmitChanges();
			}
		}
		public void AssignDoctor(int consultationId, int doctorId) => DataContext.ExecuteCommand($"UPDATE Consultations SET DoctorId = {doctorId} WHERE Id = {consultationId}");

		/// <summary>
		/// Any negative deptId, including the default -1, returns every lab test; otherwise it
		/// filters by the owning service's department.
		/// </summary>
		public IEnumerable<LabTest> GetLabTests(int deptId = -1) {
			if (deptId < 0) return DataContext.LabTests;
			return DataContext.LabTests.Where(x => x.Service.DepartmentId == deptId);
		} 
		public IEnumerable<LabReference> GetLabReferences() => DataContext.LabReferences;
		/// <summary>
		/// Lists services not yet registered as lab tests, which are the candidates for
		/// AddExistingService.
		/// </summary>
		public IEnumerable<Service> GetServices() => DataContext.ExecuteQuery<Service>("SELECT * FROM Services WHERE ServiceId NOT IN (SELECT Id FROM LabTests)");
		/// <summary>
		/// Builds one INSERT per id and sends them as one batch.
		/// </summary>
		public void AddExistingService(List<int> ids) => DataContext.ExecuteCommand(string.Join("\n", ids.Select(id => $"INSERT INTO LabTests (Id) VALUES ({id});")));
		public void Remove(IEnumerable<LabTest> tests) => DataContext.ExecuteCommand("DELETE FROM LabTests WHERE Id IN (" + string.Join(",", tests.Select(x => x.Id)) + ")");
		/// <summary>
		/// A positive Id updates the stored reference. A new one is rejected when its description
		/// is already in use; the {0} placeholder passes the description to ExecuteQuery as a
		/// parameter.
		/// </summary>
		public void Save(LabReference model) {
			var c = DataContext;

			if (model.Id > 0) {
				var r = c.LabReferences.First(x => x.Id == model.Id);

				r.Description = model.Description;
				r.MinValue = model.MinValue;
				r.MaxValue = model.MaxValue;
			}
			else if (c.ExecuteQuery<int>("SELECT Count(*) FROM LabReferences WHERE Description = {0}", model.Description).First() > 0)
				throw new Exception("The name - " + model.Description + " already existis!");
			else
				c.LabReferences.InsertOnSubmit(model);

			c.SubmitChanges();
		}
		/// <summary>
		/// Inserts the result, then prints one report row per result item with the header fields
		/// repeated on each row. A missing value prints as empty, and any print error is swallowed
		/// so the saved result stands.
		/// </summary>
		public void Save(LabResult model) {
			var c = DataContext;
			c.LabResults.InsertOnSubmit(model);
			c.SubmitChanges();

			//printing...
			try {
				var rd = new ReportDocument("LabResult", model.LabResultItems.Select(x => {
					return new ReportData {
						Date = model.Date,
						FullName = model.JournalService.Journal.Transactor.FullName,
						LabNo = model.LabNo,
						Sample = model.Sample,
						Request = model.Request,
						Details = model.Details,
						Description = x.LabReference.Description,
						Value = x.Value ?? "",
						Range = x.LabReference.Range,
						Filter = "Lab Test Result for " + model.JournalService.Journal.Transactor.FullName
					};
				})) { Orientation = PrintOrientations.Portrait };
				rd.Print();
			} catch { }
		}
		/// <summary>
		/// Returns journal services for lab-test services that have no completed LabResult whose Id
		/// equals the journal service's Id.
		/// </summary>
		public IEnumerable<JournalService> GetPendingTests() {
			return DataContext.ExecuteQuery<JournalService>("SELECT JournalServices.* FROM JournalServices INNER JOIN Services ON JournalServices.ServiceId = Services.ServiceId INNER JOIN LabTests ON Services.ServiceId = LabTests.Id WHERE JournalServices.Id NOT IN (SELECT Id FROM LabResults WHERE Completed = 1)");
		}
		/// <summary>
		/// Converts every patient view to a TransactorView and delegates to the shared Merge.
		/// </summary>
		public void Merge(List<PatientView> models, PatientView model) => Shared.Merge(models.Select(x => ConvertTo(x)).ToList(), ConvertTo(model));
		/// <summary>
		/// The view's Id becomes TransactorId; only these listed fields are carried over.
		/// </summary>
		public TransactorView ConvertTo(PatientView model) => new TransactorView {
			TransactorId = model.Id,
			UniversalId = model.UniversalId,
			FullName = model.FullName,
			FirstName = model.FirstName,
			LastName = model.LastName,
			MobileNo = model.MobileNo,
			EmailAddress = model.EmailAddress,
			Address = model.Address,
			Tags = model.Tags
		};
	}
}
