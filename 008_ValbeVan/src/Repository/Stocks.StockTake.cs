/*
 * Manages stock-count sessions and restaurant table sales on the shared data context, mostly
 * through raw SQL strings. For stock counts it builds product filter clauses, saves individual
 * counts, and deletes or finalizes a session; finalizing turns count differences, and optionally
 * uncounted stock, into stock adjustments. CSV text can be loaded into TempItems and then copied
 * into a session's counts or read back for adjustment and stocking. Table sales keep an open
 * journal per table that later carts are merged into; each change is saved, new items are printed,
 * and finalizing prints the receipt.
 */
namespace ValbeVan.Repository {
    using ValbeVan.Common.Enums;
    using ValbeVan.Common;
    using ValbeVan.Data;
    using ValbeVan.Entities;
    using ValbeVan.Enums;
    using ValbeVan.Desktop.Common;
    using System;
    using System.Linq;
    using System.Text;
    using System.Collections.Generic;
    using ProductSwitchRequestModel = ValbeVan.Objects.ProductSwitchRequestModel;
    using SqlFactory = ValbeVan.Objects.SqlFactory;

    public partial class Stocks{
	/// <summary>
	/// Appends extra AND clauses that filter rows aliased S to the chosen selection, and returns
	/// the same builder so calls can be chained. A null or whitespace value adds nothing. Otherwise
	/// the value is treated as a comma-separated list, and each case puts the list, as produced by
	/// SQLSerialize, inside an IN clause.
	/// </summary>
	static StringBuilder ApplySelectionFilterForStockCount(StringBuilder sb, StockCountSelectionModes selectionMode, string selectedValue, GenericRepository repo) {
	    if(!string.IsNullOrWhiteSpace(selectedValue)) {
		var mode = (StockCountSelectionModes.SelectionMode)selectionMode.Value;


		// Finds the first layaway whose Tag matches the value, doubling single quotes so a tag
		// with an apostrophe still forms a valid literal. It throws InvalidOperationException if
		// there is no match, and otherwise restricts S to the product ids of that layaway's items.
		void HandleLayAway() {
		    var ids = (repo.Get<LayAway>($"SELECT TOP(1) * FROM LayAways WHERE Tag = '{selectedValue.Replace("'", "''")}'") ?? throw new InvalidOperationException("The specified layaway was not found")).GetItems().Select(x => x.ProductId);
		    sb.Append($"AND (S.ProductId IN ({string.Join(",", ids)})) ");
		}
		// For activity selections the value is parsed into a date range and an optional stock
		// type. The products are then limited to those with Stocks entries in that range, and the
		// type filter is added only when a type was parsed. The mode switch below still runs
		// afterwards.
		if(selectionMode.Type == StockCountSelectionModes.SelectionModeType.Activities) {
		    (DateTime start, DateTime end, StockTypes? type) = StockCountSelectionModes.ParseActivityValue(selectedValue);
		    // The start is compared against the full timestamp, but the end is cast to a date
		    // first so the whole end day counts. For example, an entry at 18:00 on the end day is
		    // included.
		    sb.Append($"AND (S.ProductId IN (SELECT ProductId FROM Stocks WHERE EnteredOn >= '{start:dd-MMM-yyy}' AND CAST(EnteredOn AS date) <= '{end:dd-MMM-yyy}' ");
		    sb.Append(type is null ? "" : $"AND TypeId = {(int)type}");
		    sb.Append(")) ");
		}

		// Computed for every mode; each switch case except the layaway one uses this list.
		var selectedIds = selectedValue.Split(',').SQLSerialize();

		// Modes with no case here add no clause of their own.
		switch(mode) {
		    case StockCountSelectionModes.SelectionMode.Department:
			sb.Append($"AND (S.DepartmentUId IN ({selectedIds})) ");
			break;
		    case StockCountSelectionModes.SelectionMode.Category:
			sb.Append($"AND (S.CategoryUId IN ({selectedIds})) ");
			break;
		    case StockCountSelectionModes.SelectionMode.Manufacturer:
			sb.Append($"AND (S.ManufacturerUId IN ({selectedIds})) ");
			break;
		    case StockCountSelectionModes.SelectionMode.PurchaseInvoice:
			sb.Append($"AND (S.ProductId IN (SELECT ProductId FROM vw_ProductSupplies WHERE ReceiptNo IN ({selectedIds}))) ");
			break;
		    case StockCountSelectionModes.SelectionMode.PurchaseOrder:
			sb.Append($"AND (S.ProductId IN (SELECT ProductId FROM vw_OrderItems_ WHERE OrderNo IN ({selectedIds}))) ");
			break;
		    case StockCountSelectionModes.SelectionMode.OutletTransfer:
			sb.Append($"AND (S.ProductId IN (SELECT ProductId FROM vw_OutletTransferItems WHERE TransferNo IN ({selectedIds}))) ");
			break;
		    case StockCountSelectionModes.SelectionMode.StoreTransfer:
			sb.Append($"AND (S.ProductId IN (SELECT ProductId FROM vw_MovementItems WHERE MovementNo IN ({selectedIds}))) ");
			break;
		    case StockCountSelectionModes.SelectionMode.LayAwayItems: {
			    HandleLayAway();
			    break;
			}
		}
	    }
	    return sb;
	}
	/// <summary>
	/// With overwrite set, every earlier count for the same item is deleted at once by a direct
	/// command. The new row is inserted only at SubmitChanges, which comes later, so the delete
	/// cannot remove it.
	/// </summary>
	public void Save(StockItemCount count, bool overwrite) {
	    var ctx = Shared.DataContext;
	    if(overwrite) {
		ctx.ExecuteCommand($"DELETE FROM StockItemCounts WHERE ItemId = {count.ItemId};");
	    }
	    ctx.StockItemCounts.InsertOnSubmit(count);
	    ctx.SubmitChanges();
	}

	/// <summary>
	/// First throws InvalidOperationException when no item has the id.
	/// </summary>
	public StockCountItem GetStockCountItem(int id) =>
	    Shared.DataContext.StockCountItems.First(x => x.Id == id);
	/// <summary>
	/// Reads the view row for a count item through the generic repository instead of the mapped
	/// table.
	/// </summary>
	public StockCountItemView GetStockCountItemView(int id) =>
	    Shared.GetGenericRepository().Get<StockCountItemView>($"SELECT * FROM vw_StockCountItems WHERE Id = {id}");

	/// <summary>
	/// Returns the view row for a single recorded count.
	/// </summary>
	public StockItemCountView GetStockItemCountView(int id) =>
	    Shared.GetGenericRepository().Get<StockItemCountView>($"SELECT * FROM vw_StockItemCounts WHERE (Id = {id})");

	/// <summary>
	/// Returns every recorded count for one session item; an item counted more than once has more
	/// than one row.
	/// </summary>
	public List<StockItemCountView> GetStockItemCountViews(int itemId) =>
	    Shared.GetGenericRepository().GetList<StockItemCountView>($"SELECT * FROM vw_StockItemCounts WHERE (ItemId = {itemId})");

	/// <summary>
	/// First throws InvalidOperationException when no session has the id.
	/// </summary>
	public StockCountSession GetStockCountingSession(int id) =>
	     Shared.DataContext.StockCountSessions.First(x => x.Id == id);

	/// <summary>
	/// Refuses sessions that are already completed. It removes rows child first (counts, then
	/// items, then the session) so no row is left pointing at a deleted parent.
	/// </summary>
	public void DeleteCountSession(int id) {
	    using var ctx = Shared.DataContext;
	    var model = ctx.StockCountSessions.First(x => x.Id == id);
	    if(model.Completed) {
		throw new InvalidOperationException("This session has already been finalized");
	    }
	    const string KD_DELETE_MODELS = "DELETE FROM StockItemCounts WHERE ItemId in (SELECT Id FROM StockCountItems WHERE SessionId = @id);"
		    + "DELETE FROM StockCountItems WHERE SessionId = @id;"
		    + "DELETE FROM StockCountSessions WHERE Id = @id;";

	    // Declares the session id once as a SQL variable so all three statements reuse it. The
	    // batch is wrapped by WrapSqlTryBlock and sent as one command.
	    string script = $"declare @id int = {model.Id};" + KD_DELETE_MODELS;
	    script = script.WrapSqlTryBlock();
	    ctx.ExecuteCommand(script);
	}

	/// <summary>
	/// Rejects a finalized session, turns each nonzero count difference into an adjustment, and
	/// optionally zeroes uncounted stock. It then marks the session complete and saves everything
	/// in one SubmitChanges.
	/// </summary>
	public void FinalizeStockCounting(int id, bool zeroUntouched, User user) {

	    using var ctx = Shared.DataContext;
	    var model = ctx.StockCountSessions.First(x => x.Id == id);
	    if(model.Completed) {
		throw new InvalidOperationException("This session has already been finalized");
	    }
	    // The session model supplies each product's adjustment and its gain and loss quantities.
	    // Items with zero adjustment produce no record.
	    var session = new StockCountSessionModel(GetSession(id));
	    var date = Shared.Now;
	    foreach(var adj in session.Items.Where(x => x.Adjustment != 0)) {
		model.StockSessionAdjustments.Add(new StockSessionAdjustment {
		    StockAdjustment = GenerateSessionAdjustment(adj.ProductId, adj.TypeId, adj.Cost, adj.QuantityGain, adj.QuantityLoss, adj.ExpiryDate, model.Description, model.StoreId, date, user)
		});
	    }


	    // Picks session products that still have nonzero store quantity but no count row, and
	    // adjusts them to zero. For example, quantity 5 gives stockOut 5 (culled), and quantity -3
	    // gives stockIn 3 (counted). These get type id 0 and no expiry.
	    if(zeroUntouched) {
		var untouched = Shared.GetGenericRepository().GetList<StockCountSessionStockModel>("SELECT vw_StoreStocks_.ProductId, vw_StoreStocks_.CostPrice, vw_StoreStocks_.Quantity FROM vw_StoreStocks_ INNER JOIN StockCountItems ON vw_StoreStocks_.ProductId = StockCountItems.ProductId " + $"WHERE (vw_StoreStocks_.StoreId = {model.StoreId}) AND (StockCountItems.SessionId = {model.Id}) AND (vw_StoreStocks_.Quantity <> 0) " + "AND (StockCountItems.Id NOT IN (SELECT ItemId FROM StockItemCounts))").ToList();

		foreach(var item in untouched) {
		    model.StockSessionAdjustments.Add(new StockSessionAdjustment {
			StockAdjustment = GenerateSessionAdjustment(item.ProductId, 0, item.CostPrice, item.Quantity < 0 ? Math.Abs(item.Quantity) : 0, item.Quantity > 0 ? item.Quantity : 0, null, "Uncounted Stocks turned Zero", model.StoreId, date, user)
		    });
		}
	    }
	    // The completed flag is saved together with the adjustments, so a repeated call fails the
	    // check above.
	    model.Completed = true;
	    model.EndDate = date;
	    ctx.SubmitChanges();
	    // Margin costs are refreshed for the session only after the adjustments are saved.
	    Shared.UpdateStocksMarginCostForCountSessionAsync(model.Id);
	}

	/// <summary>
	/// Builds one adjustment with its stock movement, priced at cost with no discount. Type is
	/// StockCounted when stockIn exceeds stockOut and StockCulled otherwise, including when both
	/// are equal. An expiry record is attached only when a date is given.
	/// </summary>
	StockAdjustment GenerateSessionAdjustment(int productId, int typeId, decimal cost, double stockIn, double stockOut, DateTime? expiryDate, string description,
	    int storeId, DateTime currentDate, User user) {
	    var adj = new StockAdjustment {
		TypeId = typeId,
		Remarks = description,
		Stock = new Stock {
		    ProductId = productId,
		    Price = cost,
		    EnteredBy = user.Username,
		    StaffId = user.UserId,
		    PercentDiscount = 0,
		    EnteredOn = currentDate,
		    StockIn = stockIn,
		    StockOut = stockOut,
		    StoreId = storeId,
		    Type = stockIn > stockOut ? StockTypes.StockCounted : StockTypes.StockCulled,
		}
	    };
	    if(expiryDate.HasValue) {
		adj.Stock.ExpiryDate = new ExpiryDate {
		    Date = expiryDate.Value
		};
	    }
	    return adj;
	}

	/// <summary>
	/// Returns active products whose Production switch is on, using the script built by SqlFactory.
	/// </summary>
	public List<ProductView> GetProductForProduction() {
	    const ProductSwitchItem switches = ProductSwitchItem.Production;
	    var req = new ProductSwitchRequestModel(switches, true);
	    var script = SqlFactory.GetActiveProductsScript(productSwitch: req);
	    var repo = Shared.GetGenericRepository();
	    return repo.GetList<ProductView>(script);
	}

	/// <summary>
	/// Clears TempItems and takes the field count from the first line; First throws if rawText is
	/// empty. Lines with fewer fields are skipped, while lines with more are kept. For example, if
	/// the first line is "a,b,c", the line "x,y" is dropped. The inserts and the final select run
	/// as one batch, reading from the grouped view when merge is set.
	/// </summary>
	public List<TempItemView> SaveAndGetTempItems(List<string> rawText, List<CSVColomnModel> indexItems, int storeId, bool merge) {
	    var len = rawText.First().Split(',').Length;
	    var sb = new StringBuilder("DELETE FROM TempItems;");
	    rawText.Where(x => x.Split(',').Length >= len).ToList().ForEach(x => sb.AppendLine(TempItemView.GetSQL(x, indexItems, storeId)));
	    sb.AppendLine("SELECT * FROM " + (merge ? "vw_GroupedTempItems" : "vw_TempItems") + ";");
	    return Shared.DataContext.ExecuteQuery<TempItemView>(sb.ToString()).ToList();
	}

	/// <summary>
	/// Inserts one count row for each active temp item whose product is in the session, using the
	/// temp quantity as the counted stock and its timestamp as the date. It then returns the
	/// reloaded session.
	/// </summary>
	public StockCountSessionComboModel AddStockCountFromTemp(int sessionId) {
	    Shared.DataContext.ExecuteCommand("INSERT INTO StockItemCounts (ItemId, CurrentStock, CountedStock, ExpiryDate, Date) " +
		     "SELECT StockCountItems.Id, " + "vw_TempItems.CurrentStock, vw_TempItems.Quantity, vw_TempItems.Expiry, " +
		    "vw_TempItems.TimeStamp AS Date FROM vw_TempItems INNER JOIN StockCountItems ON vw_TempItems.ProductId = StockCountItems.ProductId " +
		    "INNER JOIN StockCountSessions ON StockCountItems.SessionId = StockCountSessions.Id " + $"WHERE (StockCountItems.SessionId = {sessionId}) AND (vw_TempItems.Active = 1); ");
	    return GetSession(sessionId);
	}
	/// <summary>
	/// Pairs grouped temp items for one store with that store's present quantity. Stock and count
	/// at counting time come back as TimeStock and TimeCount, and the live quantity comes back as
	/// CurrentStock.
	/// </summary>
	public List<TempAdjustItemModel> GetTempItemsForAdjustment(int storeId) =>
	    Shared.DataContext.ExecuteQuery<TempAdjustItemModel>(
	    $"SELECT vw_GroupedTempItems.ProductId, vw_GroupedTempItems.CurrentStock AS TimeStock, vw_GroupedTempItems.Quantity AS TimeCount, "
	    + $"vw_xStoreStocks.Quantity AS CurrentStock, vw_GroupedTempItems.Expiry FROM vw_GroupedTempItems "
	    + $"INNER JOIN vw_xStoreStocks ON vw_GroupedTempItems.ProductId = vw_xStoreStocks.ProductId AND vw_GroupedTempItems.StoreId = vw_xStoreStocks.StoreId "
	    + $"WHERE (vw_GroupedTempItems.StoreId = {storeId}) AND (vw_GroupedTempItems.Active = 1)")
	    .ToList();

	/// <summary>
	/// Returns active grouped temp items without any store filter.
	/// </summary>
	public List<TempPurchaseItemModel> GetTempItemsForStocking() =>
	    Shared.DataContext.ExecuteQuery<TempPurchaseItemModel>("SELECT ProductId, Quantity, Expiry FROM vw_GroupedTempItems WHERE (Active = 1)").ToList();

	/// <summary>
	/// Returns open table transactions, ordered by their journal remarks.
	/// </summary>
	public List<TableTransaction> GetPendingTableTransactions() =>
	    Shared.DataContext.TableTransactions.Where(x => !x.Completed)
		.OrderBy(x => x.Journal.Remarks)
		.ToList();

	/// <summary>
	/// If the cart has a journal id, new items are merged into that table's existing journal;
	/// otherwise a new table transaction and journal are created. Changes are saved once, then the
	/// new items are printed and journal margin costs are refreshed.
	/// </summary>
	public TableTransaction UpdateTableSales(Cart cart, User user, int posId, PrintSettings printSettings) {
	    var ctx = Shared.DataContext;
	    var date = Shared.Now;
	    var appconfig = ctx.AppConfigs.First();
	    TableTransaction transaction;

	    if(cart.JournalId > 0) {
		transaction = ctx.TableTransactions.First(x => x.Id == cart.JournalId);
		if(transaction == null) {
		    throw new KeyNotFoundException("Could not find existing transaction");
		}
		ValidateTableTransaction(transaction);

		// A saved combo line is deleted with its margins when its cart item is gone, or when the
		// cart quantity is now lower. In the lower case, the cart item is reset so it is re-added
		// as a new line.
		foreach(var itm in transaction.Journal.Stocks.Where(x => x.Type == StockTypes.Combo)) {
		    if(cart.Items.Any(x => x.ExistingId == itm.StockId)) {
			var citm = cart.Items.First(x => x.ExistingId == itm.StockId);
			if(citm.Quantity < itm.Quantity) {
			    ctx.Margins.DeleteAllOnSubmit(itm.Margins);
			    ctx.Stocks.DeleteOnSubmit(itm);
			    citm.ExistingId = 0;
			    citm.SavedQuantity = 0;
			}
		    } else {
			ctx.Margins.DeleteAllOnSubmit(itm.Margins);
			ctx.Stocks.DeleteOnSubmit(itm);
		    }

		}
		// After old items are stripped, the temp journal holds only what must be added.
		cart.StripOldItems();
		var journal = JournalFactory.GetTableTempJournal(cart, user, ctx, date, appconfig);
		// A line whose StockId already exists adds its StockOut and margins to that stock; any
		// other line is appended.
		foreach(var item in journal.Stocks.Where(x => x.Type == StockTypes.Combo || x.Type == StockTypes.ServiceCombo).ToList()) {
		    if(item.StockId > 0 && transaction.Journal.Stocks.Any(x => x.StockId == item.StockId)) {
			var stock = transaction.Journal.Stocks.First(x => x.StockId == item.StockId);
			stock.StockOut += item.StockOut;
			stock.Margins.AddRange(item.Margins);
		    } else {
			transaction.Journal.Stocks.Add(item);
		    }
		}

		// Services are matched by id and their quantities added together.
		foreach(var item in journal.JournalServices.ToList()) {
		    if(item.Id > 0 && transaction.Journal.JournalServices.Any(x => x.Id == item.Id)) {
			transaction.Journal.JournalServices.First(x => x.Id == item.Id).Quantity += item.Quantity;
		    } else {
			transaction.Journal.JournalServices.Add(item);
		    }
		}

		// A matching combo sale gains the extra quantity, and each component's StockOut is raised
		// by the component with the same product id. First throws if that component is missing. A
		// new combo sale also adds its component stocks to the journal.
		foreach(var item in journal.ComboSales.ToList()) {
		    if(item.Id > 0 && transaction.Journal.ComboSales.Any(x => x.Id == item.Id)) {
			var comboSale = transaction.Journal.ComboSales.First(x => x.Id == item.Id);
			comboSale.Quantity += item.Quantity;
			foreach(var stk in comboSale.ComboStocks.ToList()) {
			    stk.Stock.StockOut += item.ComboStocks.First(x => x.Stock.ProductId == stk.Stock.ProductId).Stock.StockOut;
			}
		    } else {
			transaction.Journal.ComboSales.Add(item);
			transaction.Journal.Stocks.AddRange(item.ComboStocks.Select(x => x.Stock));
		    }
		}
	    } else {
		transaction = new TableTransaction {
		    Journal = JournalFactory.GetTableJournal(cart, date, appconfig, user, posId, ctx)
		};
		ctx.TableTransactions.InsertOnSubmit(transaction);
	    }
	    ctx.SubmitChanges();
	    PrintNewTableItems(cart, user, printSettings);
	    Shared.UpdateStocksMarginCostForJournalAsync(transaction.Journal.JournalId);
	    return transaction;
	}

	/// <summary>
	/// Prints one row per cart item, sorted by description, on an 80-series portrait layout. The
	/// rows are built lazily inside the try, so a print failure of any kind is swallowed after the
	/// sale has already been saved.
	/// </summary>
	static void PrintNewTableItems(Cart cart, User user, PrintSettings printSettings) {
	    try {
	    var report = cart.Items.OrderBy(x => x.Description).Select(x =>
		new ReportData {
		    Title = cart.TableName + " ITEMS",
		    Code = x.Code,
		    Product = x.Description,
		    Quantity = x.Quantity,
		    Price = x.Price,
		    Gross = x.Gross,
		    Date = cart.Date,
		    Staff = user.Staff.FullName,
		    ReceiptNo = cart.TableName,
		    Filter = "New Items by waiter: " + user.Staff.FullName
		});
		using var rep = new ReportDocument("MovementDetails80", report) {
		    PrinterName = printSettings.Name,
		    PageWidth = printSettings.PageWidth,
		    Size = PrintSize.EightySeries,
		    Orientation = PrintOrientations.Portrait
		};
		rep.Print();
	    }
	    catch { }
	}

	/// <summary>
	/// Loads and validates the table's journal, lets JournalFactory apply the final cart, and saves
	/// it. A separate command then stamps the finalizing user and point of sale. Finally the
	/// receipt is printed and the receipt number returned.
	/// </summary>
	public string FinalizeTableSales(Cart cart, User user, PointOfSale pos, PrintSettings printSettings, int storeId) {
	    var ctx = Shared.DataContext;
	    var date = Shared.Now;
	    var appconfig = ctx.AppConfigs.First();

	    var journal = ctx.Journals.First(x => x.JournalId == cart.JournalId);

	    if(journal == null) {
		throw new InvalidOperationException("This transaction was not found");
	    }

	    ValidateTableTransaction(journal.TableTransaction);

	    journal = JournalFactory.UpdateTableJournal(journal, cart, user, ctx, date, appconfig, Shared.GetPromo(appconfig, ctx), out var result);

	    ctx.SubmitChanges();

	    ctx.ExecuteCommand(($"UPDATE Journals SET StaffId = {user.UserId}, " + $"PointOfSaleId = {pos.PointOfSaleId} WHERE (JournalId = {journal.JournalId})").WrapSqlTryBlock());

	    PrintSalesReceipt(journal.JournalId, cart, printSettings, storeId, appconfig, journal.ReceiptNo, result);
	    return journal.ReceiptNo;
	}

	public TableTransaction GetTableTransaction(int journalId) =>
	    Shared.DataContext.TableTransactions.First(x => x.Id == journalId);

	/// <summary>
	/// Converts the suppliers into transactor views and merges the list into the target model
	/// through Shared.Merge.
	/// </summary>
	public void Merge(List<SupplierView> models, SupplierView model) => Shared.Merge(models.Select(x => ConvertTo(x)).ToList(), ConvertTo(model));
	/// <summary>
	/// Copies the supplier fields one to one, mapping SupplierId to TransactorId.
	/// </summary>
	public TransactorView ConvertTo(SupplierView model) => new TransactorView {
	    TransactorId = model.SupplierId,
	    UniversalId = model.UniversalId,
	    FullName = model.FullName,
	    FirstName = model.FirstName,
	    LastName = model.LastName,
	    MobileNo = model.MobileNo,
	    EmailAddress = model.EmailAddress,
	    Address = model.Address,
	    Tags = model.Tags
	};

	/// <summary>
	/// The id is matched both as the table transaction id and as the journal id. The command's
	/// placeholders are passed to DataContext.ExecuteCommand as parameters.
	/// </summary>
	public void UpdateTableWaiter(int id, UserView user) {
	    using var ctx = Shared.DataContext;
	    var transactions = ctx.TableTransactions.Where(x => x.Id == id).ToList();
	    ValidateTableTransaction(transactions);
	    ctx.ExecuteCommand("UPDATE Journals SET StaffId = {0}, EnteredBy = {1} WHERE (JournalId = {2})", user.UserId, user.Username, id);
	}

	/// <summary>
	/// Cancels the ids in order; an exception stops the rest.
	/// </summary>
	public void CancelTableTransactions(List<int> ids) {
	    foreach(var item in ids) {
		CancelTableTransaction(item);
	    }
	}
    }
}
