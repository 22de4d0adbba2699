/*
 * Turns a room booking command into local booking rows with one SQL batch, so a repeated delivery
 * of the same request adds nothing. Handle checks for nulls, runs Validate, serializes the text
 * fields and builds the batch from them. It then runs the batch through the data context and logs
 * the outcome. In the batch, an exclusive app lock guards creation of the processed-messages
 * ledger, and an Id already in the ledger ends the batch with 0. Otherwise the batch checks the
 * room type, inserts the rows, records the Id and returns 1.
 */
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Events;
using ValbeVan.Common;
using ValbeVan.Sync.Core;

namespace ValbeVan.Sync.Messaging;

public sealed class CreateRoomBookingCommandHandler
{
    private readonly IDataContext _dataContext;

    public CreateRoomBookingCommandHandler(IDataContext dataContext)
    {
        _dataContext = dataContext;
    }

    /// <summary>
    /// A null command or payload throws ArgumentNullException, and Validate failures throw
    /// InvalidOperationException, so in both cases no SQL runs.
    /// </summary>
    public async Task Handle(CreateRoomBookingCommand command, FileLogger fileLogger)
    {
        _ = command ?? throw new ArgumentNullException(nameof(command));
        _ = command.Payload ?? throw new ArgumentNullException(nameof(command.Payload));

        var payload = command.Payload;
        Validate(payload);

        // These values are spliced into the SQL text, so each passes through SQLSerialize first;
        // Validate has already bounded their lengths, and the reference is cut to its 30-character column.
        var requestId = Utils.SQLSerialize(payload.RequestId);
        // Example: a 35-character reference keeps its first 30 characters; shorter or null
        // references pass unchanged.
        var reference = Utils.SQLSerialize(payload.Reference is { Length: > 30 } longReference ? longReference[..30] : payload.Reference);
        var customer = Utils.SQLSerialize(payload.Customer);
        var phone = Utils.SQLSerialize(payload.Phone);
        var email = Utils.SQLSerialize(payload.Email ?? string.Empty);
        // Source appears only in the log line, not in the SQL.
        var source = Utils.SQLSerialize(payload.Source ?? "ValbeVan BI");

        //language=SQL
        var sql =
            $"SET XACT_ABORT ON;\n\nBEGIN TRANSACTION;\n\nDECLARE @schemaLockResult int;\nEXEC @schemaLockResult = sys.sp_getapplock\n    @Resource = 'ValbeVan.ProcessedBookingMessages.Schema',\n    @LockMode = 'Exclusive',\n    @LockOwner = 'Transaction',\n    @LockTimeout = 10000;\n\nIF @schemaLockResult < 0\nBEGIN\n    ROLLBACK TRANSACTION;\n    THROW 50002, 'Could not initialise the booking message ledger.', 1;\nEND;\n\nIF OBJECT_ID('dbo.ProcessedBookingMessages', 'U') IS NULL\nBEGIN\n    CREATE TABLE dbo.ProcessedBookingMessages\n    (\n        EventId varchar(100) NOT NULL PRIMARY KEY,\n        Reference varchar(30) NOT NULL,\n        ProcessedOn datetime NOT NULL,\n        Quantity int NOT NULL\n    );\nEND;\n\nIF EXISTS (SELECT 1 FROM dbo.ProcessedBookingMessages WITH (UPDLOCK, HOLDLOCK) WHERE EventId = '{requestId}')\nBEGIN\n    COMMIT TRANSACTION;\n    SELECT 0;\n    RETURN;\nEND;\n\nIF NOT EXISTS (SELECT 1 FROM RoomTypes WHERE Id = {payload.RoomTypeId})\nBEGIN\n    ROLLBACK TRANSACTION;\n    THROW 50001, 'The requested room type does not exist locally.', 1;\nEND;\n\nDECLARE @item int = 0;\nWHILE @item < {payload.Quantity}\nBEGIN\n    INSERT INTO RoomBookings\n        (RoomTypeId, CheckIn, CheckOut, CustomerId, Customer, Phone, Email, Date)\n    VALUES\n        ({payload.RoomTypeId}, '{Utils.SQLSerialize(payload.CheckIn)}',\n         '{Utils.SQLSerialize(payload.CheckOut)}', 0, '{customer}', '{phone}', '{email}', GETDATE());\n    SET @item = @item + 1;\nEND;\n\nINSERT INTO dbo.ProcessedBookingMessages (EventId, Reference, ProcessedOn, Quantity)\nVALUES ('{requestId}', '{reference}', GETDATE(), {payload.Quantity});\n\nCOMMIT TRANSACTION;\nSELECT 1;";

        // XACT_ABORT rolls the whole transaction back on any runtime error, so the booking rows
        // and the ledger row commit together or not at all. The app lock is owned by the
        // transaction and held until commit, so concurrent handlers run one at a time. Quantity 3
        // loops @item through 0, 1 and 2, inserting three identical rows with CustomerId 0, then
        // one ledger row with Quantity 3.
        var result = await _dataContext.QueryFirstOfDefaultAsync<int>(sql);

        // A result of 0 means the Id was already recorded; any other value is logged as a new
        // booking.
        fileLogger.LogLine(result == 0 ?
            $"Booking command {payload.RequestId} was already processed." :
            $"Created {payload.Quantity} local booking(s) for {customer} from {source}; reference {reference}.");
    }

    /// <summary>
    /// The 100-character Id limit matches the EventId column and the 1 to 20 quantity bounds the
    /// insert loop. Check-out equal to check-in is rejected, and email may be null.
    /// </summary>
    private static void Validate(CreateRoomBookingCommandPayload payload)
    {
        if (string.IsNullOrWhiteSpace(payload.RequestId) || payload.RequestId.Length > 100) throw new InvalidOperationException("Booking request Id is invalid.");
        if (payload.RoomTypeId <= 0) throw new InvalidOperationException("Room type is required.");
        if (payload.Quantity is < 1 or > 20) throw new InvalidOperationException("Booking quantity must be between 1 and 20.");
        if (payload.CheckOut <= payload.CheckIn) throw new InvalidOperationException("Check-out must be after check-in.");
        if (string.IsNullOrWhiteSpace(payload.Customer) || payload.Customer.Length > 50) throw new InvalidOperationException("Customer name is invalid.");
        if (string.IsNullOrWhiteSpace(payload.Phone) || payload.Phone.Length > 50) throw new InvalidOperationException("Customer phone is invalid.");
        if ((payload.Email?.Length ?? 0) > 50) throw new InvalidOperationException("Customer email is invalid.");
    }
}
