/*
 * Reads and writes hotel data (guests, rooms, room types, buildings, floors, meals, reservations
 * and their accounting journals) through Shared.DataContext, a LINQ to SQL context, plus the
 * generic repository and SqlFactory scripts. Most writes load an entity, copy fields or change a
 * status, and call SubmitChanges; in the Save overloads a positive Id means update and anything
 * else means insert. Check-in, check-out and cancel refuse a reserved room in the wrong state, and
 * each meal step requires the one before it: Pending, Started, Completed, Served, Packed. Booking
 * and extending insert a journal, submit it, then stamp a receipt number derived from its key
 * before any receipt printing.
 */
using ValbeVan.Data;
using ValbeVan.Desktop.Common;
using ValbeVan.Entities;
using ArrayList = System.Collections.ArrayList;
using DateTime = System.DateTime;
using Guest = ValbeVan.Entities.Guest;
using List = System.Collections.Generic.List<ValbeVan.Entities.ReservedRoomModel>;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System.IO;
using ValbeVan.Common.Extensions;
using SqlFactory = ValbeVan.Objects.SqlFactory;

namespace ValbeVan.Repository
{
	/// <summary>
	/// Holds no fields, so every method works only on its arguments and on what Shared returns when
	/// it is called.
	/// </summary>
	public class Hotel
	{
		public Customer GetCustomer(int id)
		{
			// First throws InvalidOperationException when no customer has this id, so callers get
			// an exception rather than null.
			return Shared.DataContext.Customers.First(x => x.CustomerId == id);
		}

		public CustomerView GetCustomerView(int id)
		{
			return Shared.GetGenericRepository().Get<CustomerView>(SqlFactory.GetSelectByIdQuery("vw_Customers", id));
		}

		public List<RoomType> GetRoomTypes()
		{
			return Shared.DataContext.RoomTypes.ToList();
		}

		public Meal GetMeal(int id)
		{
			return Shared.DataContext.Meals.First(x => x.Id.Equals(id));
		}

		/// <summary>
		/// The row selection comes from SqlFactory's active-products script, and the generic
		/// repository maps the rows to ProductView.
		/// </summary>
		public IEnumerable<ProductView> GetProductViews()
		{
			var script = SqlFactory.GetActiveProductsScript();
			return Shared.GetGenericRepository().GetList<ProductView>(script);
		}

		public List<GuestView> GetGuests(string text)
		{
			// The search text is handed to SqlFactory, which builds the query; matching rules live
			// in that script.
			return Shared.GetGenericRepository().GetList<GuestView>(SqlFactory.GetGuestViewsScript(text)).ToList();
		}

		public List<ListItem> GetPriceProfilesAsListItem()
		{
			var sql = SqlFactory.GetPriceProfileAsListItemScript();
			return Shared.DataContext.ExecuteQuery<ListItem>(sql).ToList();
		}

		/// <summary>
		/// Equal dates pass the check; only a check-out strictly before check-in is rejected.
		/// Availability itself is decided by the SqlFactory script.
		/// </summary>
		public List<RoomView> GetAvailableRooms(DateTime checkIn, DateTime checkOut)
		{
			if (checkOut < checkIn)
			{
				throw new InvalidOperationException("Check-out date cannot be earlier than the check-in date!");
			}

			var script = SqlFactory.GetAvailableRoomsScript(checkIn,checkOut);
			return Shared.DataContext.ExecuteQuery<RoomView>(script).ToList();
		}

		/// <summary>
		/// Same date rule as GetAvailableRooms, but the script returns room types instead of
		/// individual rooms.
		/// </summary>
		public List<RoomType> GetAvailableRoomTypes(DateTime checkIn, DateTime checkOut)
		{
			if (checkOut < checkIn)
			{
				throw new InvalidOperationException("Check-out date cannot be earlier than the check-in date!");
			}

			var script = SqlFactory.GetAvailableRoomTypesScript(checkIn, checkOut);
			return Shared.DataContext.ExecuteQuery<RoomType>(script).ToList();
		}

		/// <summary>
		/// GETDATE()-{0} subtracts whole days on the server, so days = 7 keeps meals entered after
		/// the moment seven days before now. The default is 30.
		/// </summary>
		public List<MealView> GetRecentMeals(int days = 30)
		{
			const string format = "SELECT * FROM vw_Meals WHERE (EnteredOn > GETDATE()-{0})";

			var sql = string.Format(format, days);

			return Shared.DataContext.ExecuteQuery<MealView>(sql).ToList();
		}

		public List<SupplierView> GetSuppliers()
		{
			return Shared.DataContext.SupplierViews.OrderBy(x => x.FullName).ToList();
		}

		/// <summary>
		/// Newest reservations come first, ordered by Date descending.
		/// </summary>
		public List<ReservedRoomView> GetRecentReservations(int guestId)
		{
			return Shared
				.DataContext
				.ReservedRoomViews
				.Where(x => x.GuestId == guestId)
				.OrderByDescending(x => x.Date)
				.ToList();
		}

		/// <summary>
		/// Ordered by check-in, earliest first.
		/// </summary>
		public List<CurrentReservation> GetCurrrentReservations()
		{
			return Shared
				.DataContext
				.CurrentReservations
				.OrderBy(x => x.CheckIn).ToList();
		}

		public ReservedRoom GetReservedRoom(int id)
		{
			return Shared.DataContext.ReservedRooms.First(x => x.Id == id);
		}

		public List<Building> GetBuildings()
		{
			return Shared.DataContext.Buildings.ToList();
		}

		public List<Floor> GetFloors()
		{
			return Shared.DataContext.Floors.ToList();
		}

		public List<Room> GetRooms()
		{
			return Shared.DataContext.Rooms.ToList();
		}

		public List<Room> GetRooms(params RoomStatus[] status)
		{
			// Matches rooms whose StatusId is any of the given statuses;
			// GetRooms(RoomStatus.Vacant, RoomStatus.Dirty) returns both kinds. An empty status
			// list returns no rooms.
			return Shared.DataContext.Rooms.Where(x => status.Contains((RoomStatus) x.StatusId)).ToList();
		}

		public IEnumerable GetHouseKeepers()
		{
			return Shared.DataContext.StaffViews.Where(x => x.StaffId > 7).ToList(); //first 7 users are org staff
		}

		public RoomView GetRoomView(int roomId)
		{
			// Throws through First when no room view has this id.
			return Shared.DataContext.RoomViews.First(x => x.Id == roomId);
		}

		public decimal GetLedgerBalance(int customerId)
		{
			// The stored function returns a nullable decimal, and .Value throws
			// InvalidOperationException when it comes back null.
			return Shared.DataContext.GetCustomerBalance(customerId).Value;
		}

		public void Save(RoomType model)
		{
			using (var dataContext = Shared.DataContext)
			{
				// Update path: only the copied fields change on the stored row; other columns keep
				// their database values.
				if (model.Id > 0)
				{
					var item = dataContext.RoomTypes.First(x => x.Id == model.Id);
					item.Description = model.Description;
					item.Price = model.Price;
					item.UpdatedBy = model.UpdatedBy;
					item.UpdatedOn = model.UpdatedOn;
					//check and delete then update consumables
					if (item.RoomConsumables.Any())
					{
						// All stored consumables are queued for deletion and the model's list
						// replaces them, so the model must carry the full set, not just the
						// changes.
						dataContext.RoomConsumables.DeleteAllOnSubmit(item.RoomConsumables);
					}
					item.RoomConsumables.AddRange(model.RoomConsumables);

					//check and save profiles
					var profiles = model.RoomTypeProfilePrices.ToList();
					// Profile prices are matched on the pair (RoomTypeId, ProfileId). Stored pairs
					// missing from the model are deleted, matching pairs take the model's price,
					// and new pairs are added. With stored A and B and a model holding B and C, A
					// is deleted, B is repriced and C is added.
					dataContext.RoomTypeProfilePrices.DeleteAllOnSubmit(
						item.RoomTypeProfilePrices.Where(
							itemA =>
								!profiles.Any(
									itemB => itemB.RoomTypeId == itemA.RoomTypeId && itemB.ProfileId == itemA.ProfileId)));
					foreach (var profile in profiles)
					{
						//has been updated on the client side
						if (item.RoomTypeProfilePrices.Any(a => a.RoomTypeId == profile.RoomTypeId && a.ProfileId == profile.ProfileId))
						{
							item.RoomTypeProfilePrices.First(a => a.RoomTypeId == profile.RoomTypeId && a.ProfileId == profile.ProfileId).Price
								= profile.Price;
						}
						else
						{
							item.RoomTypeProfilePrices.Add(profile);
						}
					}
				}
				else
					dataContext.RoomTypes.InsertOnSubmit(model);
				// A single SubmitChanges applies the field copies, deletions and additions
				// together.
				dataContext.SubmitChanges();
			}
		}

		public void Save(Floor model)
		{
			using (var dataContext = Shared.DataContext)
			{
				if (model.Id > 0)
				{
					var item = dataContext.Floors.First(x => x.Id == model.Id);
					item.Description = model.Description;
					item.No = model.No;
					// Only these three fields are copied on update.
					item.BuildingId = model.BuildingId;
				}
				else
					dataContext.Floors.InsertOnSubmit(model);
				dataContext.SubmitChanges();
			}
		}

		public void Save(Building model)
		{
			using (var dataContext = Shared.DataContext)
			{
				if (model.Id > 0)
				{
					var item = dataContext.Buildings.First(x => x.Id == model.Id);
					item.Description = model.Description;
					// Only Description and No are copied on update.
					item.No = model.No;
				}
				else
					dataContext.Buildings.InsertOnSubmit(model);
				dataContext.SubmitChanges();
			}
		}

		public void Save(Room model)
		{
			using (var dataContext = Shared.DataContext)
			{
				if (model.Id > 0)
				{
					var item = dataContext.Rooms.First(x => x.Id == model.Id);
					item.Description = model.Description;
					item.FloorId = model.FloorId;
					item.RoomTypeId = model.RoomTypeId;
					item.UpdatedBy = model.UpdatedBy;
					// FloorId and RoomTypeId move the room; its status is not touched here.
					item.UpdatedOn = model.UpdatedOn;
				}
				else
					dataContext.Rooms.InsertOnSubmit(model);
				dataContext.SubmitChanges();
			}
		}

		public void Save(ReservationCart cart, User user, PointOfSale pos, PrintSettings printSettings)
		{
			// An empty cart is rejected before any database work.
			if (!cart.Rooms.Any())
			{
				throw new InvalidOperationException("Reservation must contain rooms to be submitted!");
			}

			using (var dataContext = Shared.DataContext)
			{
				var now = Shared.Now;
				var config = dataContext.AppConfigs.First();
				// JournalFactory builds the reservation journal from the cart and config and also
				// receives the context. Nothing is stored until SubmitChanges below.
				var journal = JournalFactory.GetReservationJournal(cart, user, pos, now, config, dataContext);
				dataContext.Journals.InsertOnSubmit(journal);

				//check commission and save if there is
				if (cart.Commission > 0)
				{
					var comJournal = JournalFactory.GetCommissionJournal(cart.Commission, cart.Agent,
						cart.StoreId, now, user, pos);
					dataContext.Journals.InsertOnSubmit(comJournal);
				}

				//check for deposits and set to confirmed
				var depositIds = cart.Payments.Where(x => x.Type == PaymentMode.PosDeposit && x.DepositId > 0).Select(x => x.DepositId);
				if (depositIds.Any())
				{
					foreach (var deposit in dataContext.BankDeposits.Where(x => depositIds.Contains(x.Id)))
					{
						deposit.Status = BankDepositStatus.Confirmed;
					}
				}

				// Stores the journals and deposit changes first, because the receipt number below
				// is built from journal.JournalId.
				dataContext.SubmitChanges();

				var code = Shared.GenerateReceiptNo(journal.JournalId);
				var sql = "UPDATE Journals SET ReceiptNo = {0} WHERE JournalId = {1}";
				// ExecuteCommand turns {0} and {1} into query parameters, so the code and id are
				// passed as values rather than formatted into the text.
				dataContext.ExecuteCommand(sql, code, journal.JournalId);

				// Printing is skipped entirely when PrintSize is None.
				if (cart.PrintSize != PrintSize.None)
				{
					// Any exception raised while printing, loyalty handling included, is discarded
					// here, so the reservation already saved stays in place.
					try
					{
						var print = new ReceiptDocument();
						// The journal is read back from the context, giving the print the stored
						// record.
						journal = dataContext.Journals.First(x => x.JournalId == journal.JournalId);
						//Get the balance on linked loyalty card
						if (config.EnableLoyalty && journal.TransactorId > 0)
						{
							print.LoyaltyBalance = dataContext.GetLoyaltyBalance(journal.TransactorId).Value;
							// At most one coupon is issued per call. With a loyalty balance of
							// 1200 and a threshold of 1000, a coupon with RawValue 1000 is created
							// and the receipt shows 200; a balance of 2500 still gets one coupon
							// and shows 1500.
							if (print.LoyaltyBalance >= config.LoyaltyThreshold)
							{
								var coupon = new Coupon
								{
									Code = Shared.GenerateCouponCode(),
									CustomerId = journal.TransactorId,
									EnteredBy = user.Username,
									EnteredOn = now,
									RawValue = config.LoyaltyThreshold,
									Value = config.LoyaltyCouponValue,
								};
								dataContext.Coupons.InsertOnSubmit(coupon);
								// A separate submit stores the coupon so its code can be printed.
								dataContext.SubmitChanges();
								print.Coupon = coupon.Code;
								print.LoyaltyBalance -= coupon.RawValue;
							}
						}

						print.Journal = journal;
						// The receipt number was written through raw SQL, so it is set on the
						// loaded object as well for printing.
						print.Journal.ReceiptNo = code;
						print.PrinterName = printSettings.Name;
						print.CustomerName = cart.Customer.Name;
						print.Size = cart.PrintSize;
						print.PageWidth = printSettings.PageWidth;
						print.Copies = printSettings.Copies;
						if (config.DisplayCreditBalanceOnReceipt)
						{
							print.LedgerBalance = dataContext.GetCustomerBalance(journal.TransactorId).Value;
						}

						// Portrait becomes an A4 preview written to cart.FileName; every other
						// size prints directly.
						if (print.Size == PrintSize.Portrait)
						{
							print.Size = PrintSize.A4;
							print.Action = PrintMode.Preview;
							print.Print(cart.FileName);
						}
						else
							print.Print();
						print.Dispose();
					}
					catch
					{
					}
				}
				// Runs after printing and outside the try, using the journal id from the stored
				// journal.
				Shared.UpdateStocksMarginCostForJournalAsync(journal.JournalId);
			}
		}

		public void Save(Guest model, FileInfo idfile, string path)
		{
			var dataContext = Shared.DataContext;
			var function = SyncFunctions.Post;
			// Update only when the id is positive and a customer with that id exists; otherwise
			// the guest falls through to the code check and insert.
			if (model.Id > 0 && dataContext.Customers.Any(x => x.CustomerId == model.Id))
			{
				function = SyncFunctions.Put;

				//delete all tags
				dataContext.ExecuteCommand(string.Format("DELETE FROM TransactorTags WHERE TransactorId = {0};", model.Id));

				var item = dataContext.Customers.First(x => x.CustomerId == model.Id);
				// A customer without a guest row gets one sharing the customer's id before the
				// guest fields are copied.
				if (item.Guest == null)
				{
					item.Guest = new Entities.Guest { Id = item.CustomerId };
				}
				item.Guest.IdTypeId = model.IdTypeId;
				item.Guest.IdNo = model.IdNo;
				item.Guest.IssueDate = model.IssueDate;
				item.Guest.ExpiryDate = model.ExpiryDate;
				item.Guest.LicencePlate = model.LicencePlate;
				item.Guest.Nationality = model.Nationality;
				item.Guest.GenderId = model.GenderId;
				item.Guest.IdFileName = model.IdFileName;

				item.Code = model.Customer.Code;
				item.CreditLimit = model.Customer.CreditLimit;
				item.DaysLimit = model.Customer.DaysLimit;
				item.Birthday = model.Customer.Birthday;
				item.PriceProfileId = model.Customer.PriceProfileId;

				item.Transactor.FirstName = model.Customer.Transactor.FirstName;
				item.Transactor.LastName = model.Customer.Transactor.LastName;
				item.Transactor.Address = model.Customer.Transactor.Address;
				item.Transactor.MobileNo = model.Customer.Transactor.MobileNo;
				item.Transactor.EmailAddress = model.Customer.Transactor.EmailAddress;
				item.Transactor.UpdatedBy = model.Customer.Transactor.UpdatedBy;
				item.Transactor.UpdatedOn = model.Customer.Transactor.UpdatedOn;
				item.Transactor.TransactorTags.AddRange(model.Customer.Transactor.TransactorTags);
			}
			else if (dataContext.Guests.Count(x => x.Customer.Code.ToLower() == model.Customer.Code.ToLower()) > 0)
			{
				throw new InvalidOperationException("The code already exists, please choose a different code!");
			}
			else
				dataContext.Guests.InsertOnSubmit(model);
			// The ID file is copied only after the data is stored, and CopyTo with true overwrites
			// any file already at path.
			dataContext.SubmitChanges();
			if (idfile != null)
			{
				idfile.CopyTo(path, true);
			}
			// After universal ids are set, the guest is read again through a context taken from
			// Shared and handed to the sync generator as a Post for a new guest or a Put for an
			// update.
			dataContext.SetUniversalIds();
			dataContext = Shared.DataContext;
			Shared.SyncGenerator.Generate(dataContext.Guests.First(x => x.Id == model.Id), function);
		}

		/// <summary>
		/// Inserts the booking as given, with no availability check here.
		/// </summary>
		public void SaveBooking(RoomBooking roomBooking)
		{
			using (var dataContext = Shared.DataContext)
			{
				dataContext.RoomBookings.InsertOnSubmit(roomBooking);
				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Requires Pending; moves the meal to Started and records the chef and start time.
		/// </summary>
		public void StartMeal(int id, User user)
		{
			using (var dataContext = Shared.DataContext)
			{
				var meal = dataContext.Meals.FirstOrDefault(x => x.Id == id);
				if (meal.Status != MealStatus.Pending)
				{
					throw new InvalidOperationException("meal preparation already started or completed");
				}

				meal.Status = MealStatus.Started;
				meal.ChefId = user.UserId;
				meal.StartDate = Shared.Now;
				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Requires Started; moves the meal to Completed and stamps the end time.
		/// </summary>
		public void CompleteMeal(int id)
		{
			using (var dataContext = Shared.DataContext)
			{
				var meal = dataContext.Meals.FirstOrDefault(x => x.Id == id);
				if (meal.Status != MealStatus.Started)
				{
					throw new InvalidOperationException("meal preparation either not started or already completed");
				}

				meal.Status = MealStatus.Completed;
				meal.EndDate = Shared.Now;
				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Requires Completed; moves the meal to Served and records who served it.
		/// </summary>
		public void ServeMeal(int mealId, int staffId)
		{
			using (var dataContext = Shared.DataContext)
			{
				var meal = dataContext.Meals.FirstOrDefault(x => x.Id == mealId);
				if (meal.Status != MealStatus.Completed)
				{
					throw new InvalidOperationException("meal is either not prepared or already served");
				}

				meal.Status = MealStatus.Served;
				meal.ServerId = staffId;
				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Requires Served; moves the meal to Packed and records the packer.
		/// </summary>
		public void PackMeal(int mealId, int staffId)
		{
			using (var dataContext = Shared.DataContext)
			{
				var meal = dataContext.Meals.FirstOrDefault(x => x.Id == mealId);
				if (meal.Status != MealStatus.Served)
				{
					throw new InvalidOperationException("meal has not been served");
				}

				meal.Status = MealStatus.Packed;
				meal.PackerId = staffId;
				dataContext.SubmitChanges();
			}
		}

		public GuestView GetGuestView(int id)
		{
			return Shared.GetGenericRepository().Get<GuestView>(string.Format("SELECT * FROM vw_Guests WHERE Id = {0}", id));
		}
		/// <summary>
		/// The current date comes from the database through CurrentDate, not from Shared.Now as in
		/// the other methods.
		/// </summary>
		public void ChangeRoom(int reservationId, int roomId, bool cardWritten, int storeId, int posId, User user)
		{
			using (var dataContext = Shared.DataContext)
			{
				var now = dataContext.CurrentDate().Value;

				var reservedRooms = dataContext.ReservedRooms.Where(x => x.Id == reservationId);
				if (reservedRooms.Count() <= 0)
				{
					throw new KeyNotFoundException("The reservation does not exist");
				}
				var reservation = reservedRooms.First();

				var rooms = dataContext.Rooms.Where(x => x.Id == roomId);
				if (rooms.Count() <= 0)
				{
					throw new KeyNotFoundException("The room does not exist");
				}
				var room = rooms.First();

				// Only a Vacant target room is accepted; the message names the room and its
				// current status.
				if (room.Status != RoomStatus.Vacant)
				{
					throw new InvalidOperationException("You can't change to " + room.Description + " because it is " + room.StatusDescription);
				}

				//record change
				var change = new ReservedRoomChange
				{
					OldRoomId = reservation.RoomId,
					NewRoomId = room.Id
				};

				//get difference
				var diff = room.Price - reservation.Room.Price;
				// Built before the reassignment so the remark still names the old room.
				var remarks = "Switch from " + reservation.Room.Description + " to " + room.Description;

				reservation.Room = room;
				reservation.HasCard = cardWritten;

				//lock current room
				reservation.Room.Status = RoomStatus.Occupied;
				change.ReservedRoom = reservation;
				//save reservation flag
				if (diff != 0)
				{
					// Whether the journal is flagged is decided by the database through ShouldFlag
					// and passed to JournalFactory.
					var flag = dataContext.ShouldFlag();
					change.Journal = JournalFactory.GetRoomChangeJournal(diff, reservation.GuestId, remarks, storeId, posId, now, user, flag);
				}
				dataContext.ReservedRoomChanges.InsertOnSubmit(change);
				dataContext.SubmitChanges();

				// The receipt number needs the stored JournalId, so it is written after
				// SubmitChanges and only when a journal exists.
				if (diff != 0)
				{
					var receiptNo = Shared.GenerateReceiptNo(change.Journal.JournalId);
					var sql = "UPDATE Journals SET ReceiptNo = {0} WHERE JournalId = {1}";
					dataContext.ExecuteCommand(sql, receiptNo, change.Journal.JournalId);
				}
			}
		}

		public void SetRoomCardStatus(int id, bool hasCard)
		{
			// hasCard is converted to its SQL form by SQLSerialize before it is formatted into the
			// statement.
			var sql = string.Format("UPDATE ReservedRooms SET HasCard = {0} WHERE Id = {1}", hasCard.SQLSerialize(), id);
			Shared.DataContext.ExecuteCommand(sql);
		}

		public void ExtendStay(int reservedRoomId, ReservationCart cart, User user, PointOfSale pos, PrintSettings printSettings)
		{
			// An empty cart is rejected before the reservation is read.
			if (cart.Rooms.Count == 0)
			{
				throw new InvalidOperationException("Reservation must contain rooms to be submitted!");
			}

			using (var dataContext = Shared.DataContext)
			{
				var reservedRoom = dataContext.ReservedRooms.First(x => x.Id == reservedRoomId);

				// Only a reserved room in CheckedIn state can be extended.
				if (reservedRoom.Status != ReservationStatus.CheckedIn)
				{
					throw new InvalidOperationException("The selected guest is no more in the room");
				}
				var now = Shared.Now;
				var config = dataContext.AppConfigs.First();
				var journal = JournalFactory.GetReservationExtendJournal(cart, reservedRoom.Room.Description, user, pos, now, config, dataContext);
				// Nights accumulate: ExtendBy 2 plus a cart of 3 nights gives 5. Each extension is
				// also stored with its own journal.
				reservedRoom.ExtendBy += cart.NoOfNights;
				reservedRoom.ReservedRoomExtensions.Add(new ReservedRoomExtension()
				{
					Journal = journal,
					Extension = cart.NoOfNights
				});

				//check for deposits and set to confirmed
				var depositIds = cart.Payments.Where(x => x.Type == PaymentMode.PosDeposit && x.DepositId > 0).Select(x => x.DepositId);
				if (depositIds.Any())
				{
					foreach (var deposit in dataContext.BankDeposits.Where(x => depositIds.Contains(x.Id)))
					{
						deposit.Status = BankDepositStatus.Confirmed;
					}
				}
				// Stores the extension, journal and deposit confirmations together before the
				// receipt number is derived from JournalId.
				dataContext.SubmitChanges();

				var code = Shared.GenerateReceiptNo(journal.JournalId);
				var sql = "UPDATE Journals SET ReceiptNo = {0} WHERE JournalId = {1}";
				dataContext.ExecuteCommand(sql, code, journal.JournalId);

				// The print and loyalty steps match those in Save(ReservationCart ...), including
				// the single coupon and the discarded print errors.
				if (cart.PrintSize != PrintSize.None)
				{
					try
					{
						var print = new ReceiptDocument();
						journal = dataContext.Journals.First(x => x.JournalId == journal.JournalId);
						//Get the balance on linked loyalty card
						if (config.EnableLoyalty && journal.TransactorId > 0)
						{
							print.LoyaltyBalance = dataContext.GetLoyaltyBalance(journal.TransactorId).Value;
							if (print.LoyaltyBalance >= config.LoyaltyThreshold)
							{
								var coupon = new Coupon
								{
									Code = Shared.GenerateCouponCode(),
									CustomerId = journal.TransactorId,
									EnteredBy = user.Username,
									EnteredOn = now,
									RawValue = config.LoyaltyThreshold,
									Value = config.LoyaltyCouponValue,
								};
								dataContext.Coupons.InsertOnSubmit(coupon);
								dataContext.SubmitChanges();
								print.Coupon = coupon.Code;
								print.LoyaltyBalance -= coupon.RawValue;
							}
						}

						print.Journal = journal;
						print.Journal.ReceiptNo = code;
						print.PrinterName = printSettings.Name;
						print.CustomerName = cart.Customer.Name;
						print.Size = cart.PrintSize;
						print.PageWidth = printSettings.PageWidth;
						print.Copies = printSettings.Copies;
						if (config.DisplayCreditBalanceOnReceipt)
						{
							print.LedgerBalance = dataContext.GetCustomerBalance(journal.TransactorId).Value;
						}

						if (print.Size == PrintSize.Portrait)
						{
							print.Size = PrintSize.A4;
							print.Action = PrintMode.Preview;
							print.Print(cart.FileName);
						}
						else
							print.Print();
						print.Dispose();
					}
					catch
					{
					}
				}
				Shared.UpdateStocksMarginCostForJournalAsync(journal.JournalId);
			}
		}

		public List<Journal> GetReservationTransactions(ReservedRoom room)
		{
			// Selects the guest transactor's journals entered between check-in and check-out
			// inclusive, with both dates formatted as text into the query.
			var sql =
				string.Format("SELECT * FROM Journals WHERE (TransactorId = {0}) ", room.Guest.TransactorId) +
				string.Format("AND (EnteredOn BETWEEN '{0:dd/MMM/yyy HH:mm}' ", room.Reservation.CheckIn) +
				string.Format("AND '{0:dd/MMM/yyy HH:mm}')", room.Reservation.CheckOut);

			return Shared.DataContext.ExecuteQuery<Journal>(sql).ToList();
		}

		public void PayOutstanding(int id, CheckOutCart cart, int storeId, User user, PointOfSale pos)
		{
			using (var dataContext = Shared.DataContext)
			{
				var model = dataContext.ReservedRooms.First(x => x.Id == id);
				// The stored outstanding balance must equal the amount the cart was built with
				// exactly; any difference means it changed since loading, and the call stops
				// before writing anything.
				if (model.OutstandingBalance != cart.AmountPayable)
				{
					throw new InvalidOperationException("The outstanding balance for the reservation has changed,\nplease refresh and try again");
				}

				//create journal with oustanding description - empty labours, service and products
				var now = Shared.Now;
				var config = dataContext.AppConfigs.First();
				// Records cart.AmountPaid, which may differ from the payable amount, as a customer
				// payment with a fresh code and the cart's payment lines.
				var journal = JournalFactory.GetCustomerPaymentJournal(
					cart.AmountPaid,
					model.Guest.TransactorId,
					false,
					Shared.GenerateCode(),
					"Reservation outstanding payment: " + model.Guest.FullName + " - " + model.Room.Description,
					cart.GetPayments(),
					storeId,
					now,
					user,
					pos,
					config.EnableStaffAccount);
				dataContext.Journals.InsertOnSubmit(journal);

				//remove current reservation journal
				dataContext.ReservedRoomJournals.DeleteAllOnSubmit(model.ReservedRoomJournals);

				//check for deposits and set to confirmed
				var depositIds = cart.Payments.Where(x => x.Type == PaymentMode.PosDeposit && x.DepositId > 0).Select(x => x.DepositId);
				if (depositIds.Any())
				{
					dataContext.BankDeposits.Where(x => depositIds.Contains(x.Id)).ToList().ForEach(deposit => deposit.Status = BankDepositStatus.Confirmed);
				}
				dataContext.SubmitChanges();
			}
		}

		public void CancelReservation(int id, int storeId, User user, PointOfSale pos)
		{
			using (var dataContext = Shared.DataContext)
			{
				var now = Shared.Now;
				var reservation = dataContext.ReservedRooms.First(x => x.Id == id);
				// Only a Pending reservation can be cancelled.
				if (reservation.StatusId != (int)ReservationStatus.Pending)
				{
					throw new InvalidOperationException("Guest is already checked in");
				}
				reservation.Status = ReservationStatus.Canceled;
				reservation.ReservedRoomLogs.Add(new ReservedRoomLog()
				{
					Status = ReservationStatus.Canceled,
					Date = now,
					Username = user.Username
				});

				//create negative journal to mark it free - flag it
				var journal = new Journal
				{
					ReceiptNo = reservation.Reservation.Journal.ReceiptNo,
					EnteredBy = user.Username,
					EnteredOn = now,
					Date = now,
					StaffId = user.UserId,
					TransactorId = reservation.Reservation.Journal.TransactorId,
					PointOfSaleId = pos.PointOfSaleId,
					OutletId = storeId,
					Remarks = string.Format("Reservation cancelled for {0} - {1} by {2} on {3}", reservation.Reservation.Journal.Transactor,
						reservation.Room.Description, user.Username.ToLower(), pos.Description.ToLower()),
					TypeId = (int) JournalTypes.CancelledReservation
				};
				// For an amount of 150 the payment is -150 and the ledgers debit Sales 150 and
				// credit Accounts Receivable or Cash 150. Account is chosen when the original
				// journal had any Account payment, otherwise Cash.
				var amount = reservation.Amount;
				journal.Payments.Add(new Payment
				{
					Amount = amount*-1,
					Cash = amount*-1,
					Date = now,
					Description = reservation.Reservation.Journal.Payments.Any(x => x.TypeId == (int)PaymentMode.Account) ? reservation.Reservation.Journal.Transactor.FullName + " account credited" : "Cash " + amount.ToString("N2"),
					TypeId = reservation.Reservation.Journal.Payments.Any(x => x.TypeId == (int)PaymentMode.Account) ? (int)PaymentMode.Account : (int)PaymentMode.Cash
				});
				journal.Ledgers.Add(new Ledger
				{
					AccountId = (int) Subsidiary.Sales,
					Credit = 0M,
					Debit = amount
				});

				journal.Ledgers.Add(new Ledger()
				{
					//if account
					AccountId = reservation.Reservation.Journal.Payments.Any(x => x.TypeId == (int)PaymentMode.Account) ? (int)Subsidiary.AccountReceivable : (int)Subsidiary.Cash,
					Credit = amount,
					Debit = 0M
				});

				reservation.ReservedRoomJournals.Add(new ReservedRoomJournal()
				{
					Journal = journal
				});

				//credit tax if there is
				if (reservation.Tax > 0)
				{
					var taxJournal = new Journal
					{
						StaffId = user.UserId,
						ReceiptNo = reservation.Reservation.Journal.ReceiptNo,
						EnteredBy = user.Username,
						EnteredOn = now,
						Date = now,
						//customer = 9
						TransactorId = ValbeVan.Common.Configuration.Defaults.Transactors.TaxAgencies,
						OutletId = storeId,
						PointOfSaleId = pos.PointOfSaleId,
						Remarks = string.Format("Sales tax refund by {0} on {1}", user.Username, pos.Description),
						TypeId = (int) JournalTypes.SalesTax
					};
					taxJournal.Ledgers.Add(new Ledger
					{
						AccountId = (int)Subsidiary.TaxPayable,
						Debit = reservation.Tax,
						Credit = 0M
					});
					taxJournal.Ledgers.Add(new Ledger()
					{
						AccountId = (int) Subsidiary.Sales,
						Credit = reservation.Tax,
						Debit = 0M
					});
					dataContext.Journals.InsertOnSubmit(taxJournal);
				}

				dataContext.SubmitChanges();
			}
		}

		public void CheckIn(int id, bool checkedInWithCard, User user)
		{
			using (var dataContext = Shared.DataContext)
			{
				var reservation = dataContext.ReservedRooms.First(x => x.Id == id);
				// Requires Pending, and the room must be Vacant, before the guest is checked in.
				if (reservation.StatusId != (int)ReservationStatus.Pending)
				{
					throw new InvalidOperationException("Guest is already checked in");
				}

				if (reservation.Room.Status != RoomStatus.Vacant)
				{
					throw new InvalidOperationException("You can't check into the room because it is " + reservation.Room.StatusDescription);
				}
				reservation.Status = ReservationStatus.CheckedIn;
				reservation.HasCard = checkedInWithCard;
				// The room becomes Occupied and a CheckedIn log records the user and time.
				reservation.Room.Status = RoomStatus.Occupied;
				reservation.ReservedRoomLogs.Add(new ReservedRoomLog()
				{
					Status = ReservationStatus.CheckedIn,
					Date = Shared.Now,
					Username = user.Username
				});
				dataContext.SubmitChanges();
			}
		}

		public void CheckOut(int id, User user)
		{
			using (var dataContext = Shared.DataContext)
			{
				//check if any outstanding and check someone else has already marked it out
				var model = dataContext.ReservedRooms.First(x => x.Id == id);
				// Pending and CheckedOut are both rejected; any other status proceeds.
				if (model.StatusId == (int)ReservationStatus.Pending)
				{
					throw new InvalidOperationException("Guest has not been checked in");
				}

				if (model.StatusId == (int)ReservationStatus.CheckedOut)
				{
					throw new InvalidOperationException("Guest is already checked out");
				}

				//check the balance on ledger, if there is any balance that cannot be written off
				var ledgerBalance = this.GetLedgerBalance(model.GuestId);
				// A negative ledger balance is an amount owed; for -250, CreditOrDaysLimitExceeded
				// is asked about 250, and a true result blocks check-out.
				if (ledgerBalance < 0 && Shared.CreditOrDaysLimitExceeded(model.Guest.TransactorId, Math.Abs(ledgerBalance)))
				{
					throw new InvalidOperationException(
						string.Format("There is an outstanding balance of {0:N2}\n", Math.Abs(ledgerBalance)) +
						"which cannot be transferred to " + model.Guest.FullName + "'s account");
				}

				model.Status = ReservationStatus.CheckedOut;
				model.ReservedRoomLogs.Add(new ReservedRoomLog()
				{
					Status = ReservationStatus.CheckedOut,
					Date = Shared.Now,
					Username = user.Username
				});

				model.Room.Status = RoomStatus.Occupied;

				//remove journal
				dataContext.ReservedRoomJournals.DeleteAllOnSubmit(model.ReservedRoomJournals);

				dataContext.SubmitChanges();
			}
		}

		public void UpdateRoomStatus(int id, RoomStatus status)
		{
			using (var dataContext = Shared.DataContext)
			{
				var room = dataContext.Rooms.First(x => x.Id == id);
				room.Status = status;
				// Every status change is logged with the status name and the current time.
				room.RoomLogs.Add(new RoomLog()
				{
					RoomId = id,
					Date = Shared.Now,
					Description = string.Format("New status update: {0}", status.GetName())
				});
				dataContext.SubmitChanges();
			}
		}

		public void CleanRoom(int id, int staffId, double score, double maxScore , User user)
		{
			using (var dataContext = Shared.DataContext)
			{
				var room = dataContext.Rooms.First(x => x.Id == id);
				// Cleaning always ends with the room Vacant and a record of the score out of
				// maxScore.
				room.Status = RoomStatus.Vacant;
				room.RoomCleans.Add(new RoomClean()
				{
					StaffId = staffId,
					Score = score,
					Max = maxScore,
					EnteredBy = user.Username,
					EnteredOn = Shared.Now
				});

				room.RoomLogs.Add(new RoomLog()
				{
					RoomId = id,
					Date = Shared.Now,
					Description = string.Format("New status update: {0}", room.Status.GetName())
				});

				dataContext.SubmitChanges();
			}
		}

		/// <summary>
		/// Marks each room Dirty (to be cleaned; CleanRoom makes it Vacant) and logs which house
		/// keeper it went to.
		/// </summary>
		public void AssignRoomForCleaning(ValbeVan.Entities.StaffView houseKeeper, List<int> roomIds)
		{
			// An empty roomIds list changes nothing; a null houseKeeper leaves the name in the log
			// text empty.
			using (var dataContext = Shared.DataContext)
			{
				foreach (var room in dataContext.Rooms.Where(x => roomIds.Contains(x.Id)))
				{
					room.Status = RoomStatus.Dirty;
					room.RoomLogs.Add(new RoomLog()
					{
						RoomId = room.Id,
						Date = Shared.Now,
						Description = string.Format("Assigned for cleaning to {0}", houseKeeper?.FullName)
					});
				}
				dataContext.SubmitChanges();
			}
		}

		public void CancelBooking(int id)
		{
			// Deletes the booking row directly, without loading it first.
			Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM RoomBookings WHERE Id = {0}", id));
		}

		public void Delete(Building model)
		{
			// Runs the delete with no dependency check in this method.
			Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM Buildings WHERE Id = {0}", model.Id));
		}

		public void Delete(Floor model)
		{
			Shared.DataContext.ExecuteCommand(string.Format("DELETE FROM Floors WHERE Id = {0}", model.Id));
		}

		public void Delete(RoomType model)
		{
			using (var dataContext = Shared.DataContext)
			{
				// Refuses to delete while any room still uses this type.
				if (dataContext.Rooms.Count(x => x.RoomTypeId == model.Id) > 0)
				{
					throw new InvalidOperationException("the select room type has some attached rooms, please move the attached rooms first");
				}
				dataContext.ExecuteCommand(string.Format("DELETE FROM RoomTypes WHERE Id = {0}", model.Id));
			}
		}

		public void Delete(Room model)
		{
			using (var dataContext = Shared.DataContext)
			{
				// Refuses while any reservation or room log refers to the room, so a room that has
				// ever been logged cannot be deleted here.
				if (dataContext.ReservedRooms.Count(x => x.RoomId == model.Id) > 0 || dataContext.RoomLogs.Count(x=>x.RoomId == model.Id) > 0)
				{
					throw new InvalidOperationException("the select room has some attached reservation, and therefore cannot be deleted");
				}
				dataContext.ExecuteCommand(string.Format("DELETE FROM Rooms WHERE Id = {0}", model.Id));
			}
		}

		public void Merge(List<GuestView> models, GuestView model)
		{
			// Each GuestView is converted to a TransactorView, and the list and the single model
			// are handed to Shared.Merge.
			var mergeModels = models.Select(x => ConvertTo(x)).ToList();
			Shared.Merge(mergeModels, ConvertTo(model));
		}

		public TransactorView ConvertTo(GuestView model)
		{
			// The guest Id becomes TransactorId; only these name, contact and tag fields are
			// carried over.
			return new TransactorView()
			{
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

		public PriceProfile GetPriceProfile(int profileId)
		{
			// Returns null when no profile has this id, unlike the First-based getters, which
			// throw.
			return Shared.DataContext.PriceProfiles.FirstOrDefault(x => x.ProfileId == profileId);
		}
	}
}
