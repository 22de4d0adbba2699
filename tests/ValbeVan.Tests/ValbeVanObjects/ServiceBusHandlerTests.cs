/*
 * Runs the outlet's ServiceBusHandler end to end over an in-process topic and subscriptions. A
 * pick command sent to the outlet's topic is stored through an IDataContext that records SQL, and
 * the reply is read from the cloud subscription. A second test calls InvoiceItemPickedEventHandler
 * directly to show that a database failure propagates out of Handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.ServiceBus.Messaging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Abstractions;
using ValbeVan.Common.Events;
using ValbeVan.Objects;
using ValbeVan.Objects.Messaging;
using Xunit;
using LogType = ValbeVan.Common.Enums.LogType;

namespace ValbeVan.Tests.ValbeVanObjects
{
    /// <summary>
    /// The outlet's service-bus listener over the in-process Service Bus stand-in.
    /// </summary>
    public class ServiceBusHandlerTests
    {
        class DataContext : IDataContext
        {
            /// <summary>
            /// Holds the statements passed to Execute and the queries passed to
            /// QueryFirstOfDefault, in order, for the asserts to inspect.
            /// </summary>
            public readonly List<string> Sql = new List<string>();
            public bool Down;
            public void Execute(string sql) => Sql.Add(sql);
            public List<T> Query<T>(string sql) => throw new NotSupportedException();
            /// <summary>
            /// Returns 3 as a decimal for every scalar query; that is the quantity the reply
            /// carries. With Down set, it throws before recording anything.
            /// </summary>
            public T QueryFirstOfDefault<T>(string sql) { if (Down) throw new InvalidOperationException("database down"); Sql.Add(sql); return (T)(object)3m; }
            public Task ExecuteAsync(string sql) => throw new NotSupportedException();
            public Task<List<T>> QueryAsync<T>(string sql) => throw new NotSupportedException();
            public Task<T> QueryFirstOfDefaultAsync<T>(string sql) => throw new NotSupportedException();
        }

        class MessageLogger : AbstractMessageLogger
        {
            public override void Log(string message, LogType logType = LogType.Inf) { }
        }

        [Fact]
        public async Task PickCommandIsRecordedAndAnsweredToTheCloud()
        {
            var connection = "Endpoint=sb://outlet-" + Guid.NewGuid().ToString("N") + "/";
            var info = new OutletServiceBusInfo("B-1001", 7);
            SubscriptionClient.CreateFromConnectionString(connection, info.ServiceBusTopic, info.ServiceBusSubscription);
            // The handler's reply is expected on the sbt-cloud-service topic, read here through
            // the cloud subscription.
            var cloud = SubscriptionClient.CreateFromConnectionString(connection, "sbt-cloud-service", "cloud");
            var command = PickInvoiceItemCommand.Create("B-1001", 7, DateTime.Now,
                PickInvoiceItemCommandPayload.Create(42, "P-42", "Paracetamol", 2, 1, "ada"));
            await TopicClient.CreateFromConnectionString(connection, info.ServiceBusTopic)
                .SendAsync(new BrokeredMessage(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(command))));
            var db = new DataContext();
            var handler = new ServiceBusHandler(connection, info, db, new MessageLogger());

            handler.Start();
            // Waits up to ten seconds for one reply, and Stop runs only after that, so the handler
            // has had the chance to process the command.
            var answers = (await cloud.ReceiveBatchAsync(1, TimeSpan.FromSeconds(10))).ToList();
            handler.Stop();

            // The pick is inserted with the staff resolved in SQL from the username, followed by
            // the picked-invoices update script from SqlFactory.
            Assert.Contains(db.Sql, x => x.Contains("INSERT INTO InvoiceItemPicks (ItemId, Quantity, StoreId, StaffId)") && x.Contains("dbo.GetUserId('ada')"));
            Assert.Contains(SqlFactory.GetUpdatePickedInvoicesScript(), db.Sql);
            using (var reader = new StreamReader(answers.Single().GetBody<Stream>()))
            {
                var answer = JObject.Parse(reader.ReadToEnd());
                Assert.Equal("PickInvoiceItemCommandResponse", (string)answer["Type"]);
                // The quantity in the reply is the value the scalar query returned.
                Assert.Equal(3m, (decimal)answer["Payload"]["Quantity"]);
            }
        }

        [Fact]
        public void PickCommandFailureReachesTheCallerThatAbandonsTheMessage()
        {
            var handler = new InvoiceItemPickedEventHandler(new DataContext { Down = true }, "Endpoint=sb://outlet-" + Guid.NewGuid().ToString("N") + "/");
            var command = PickInvoiceItemCommand.Create("B-1001", 7, DateTime.Now,
                PickInvoiceItemCommandPayload.Create(42, "P-42", "Paracetamol", 2, 1, "ada"));

            // The exception must leave Handle rather than be swallowed, so the caller can abandon
            // the message.
            Assert.Throws<InvalidOperationException>(() => handler.Handle(command));
        }
    }
}
