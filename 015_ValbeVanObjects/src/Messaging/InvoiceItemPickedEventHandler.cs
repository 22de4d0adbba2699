/*
 * Records a picked quantity for an invoice item in the database and, when the item exists, reports
 * the new total back over a Service Bus topic. Handle runs one SQL batch, then a shared update
 * script, then sends the response synchronously. Send failures are swallowed inside
 * RespondToCloud, so they cannot make Handle throw.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using ValbeVan.Common;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Events;

namespace ValbeVan.Objects.Messaging
{
    public class InvoiceItemPickedEventHandler : AbstractHandler<PickInvoiceItemCommand>
    {
        private readonly string _serviceBusConnectionString;
        private readonly ServiceBusTopicSender<PickInvoiceItemCommandResponse> _sender;

        public InvoiceItemPickedEventHandler(IDataContext dataContext, string serviceBusConnectionString) : base(
            dataContext)
        {
            _serviceBusConnectionString = serviceBusConnectionString;
            // One sender is built per handler and reused for every response, and all responses go
            // to the sbt-cloud-service topic.
            _sender = new ServiceBusTopicSender<PickInvoiceItemCommandResponse>(new ServiceBusSettings(_serviceBusConnectionString),
                "sbt-cloud-service");
        }

        public override void Handle(PickInvoiceItemCommand theEvent)
        {
            var payload = theEvent.Payload;
            // Doubling single quotes keeps the name a valid SQL string literal, e.g. O'Neil
            // becomes O''Neil; a null username interpolates as an empty string.
            var safeUsername = payload.Username?.Replace("'", "''");
            // The batch returns the sum of all picks for the item, including the one just
            // inserted, e.g. earlier picks of 2 and 3 plus a new 1 give 6. It returns -1 when no
            // InvoiceItems row has that ItemId.
            var sql =
                $"IF EXISTS(SELECT * FROM InvoiceItems WHERE ItemId = {payload.ItemId}) BEGIN\n" +
                $"   INSERT INTO InvoiceItemPicks (ItemId, Quantity, StoreId, StaffId) " +
                $"   VALUES ({payload.ItemId}, {payload.Quantity}, {payload.StoreId}, " +
                $"   dbo.GetUserId('{safeUsername}'));" +
                $"   SELECT SUM(Quantity) AS Quantity FROM InvoiceItemPicks WHERE (ItemId = {payload.ItemId});\n" +
                $"END\nELSE\nBEGIN\n   SELECT -1;\nEND";

            var newQty = _dataContext.QueryFirstOfDefault<decimal>(sql);

            // This script runs whether or not a pick row was inserted.
            _dataContext.Execute(SqlFactory.GetUpdatePickedInvoicesScript());

            // The -1 from the missing-item branch, and any total of zero or less, sends no
            // response.
            if (newQty > 0)
            {
                RespondToCloud(theEvent, newQty).GetAwaiter().GetResult();
            }
        }

        private async Task RespondToCloud(PickInvoiceItemCommand theEvent, decimal newQty)
        {
            try
            {
                var busEvent = PickInvoiceItemCommandResponse.Create(theEvent.BusinessId, theEvent.OutletId,
                    DateTime.Now, PickInvoiceItemCommandResponsePayload.Create(true, newQty, "Successful",
                        theEvent.Payload.ItemId, theEvent.Payload.ProductUId, theEvent.Payload.Description));
                await _sender.Send(busEvent);
            }
            catch (Exception)
            {
                //nothing to do - we will just not respond
            }

        }
    }
}
