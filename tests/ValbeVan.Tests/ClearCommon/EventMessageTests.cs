/*
 * Checks how events become messages through an IEventSender. A recording sender keeps whatever
 * reaches it, and a StockCounted event with a fixed version, date and payload is sent two ways.
 * Passing events where IEventMessage is expected must wrap each one in an EventMessage. Passing a
 * zero time to live must throw before anything reaches the sender.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Clear.Common.ServiceBus;
using Xunit;

namespace ValbeVan.Tests.ClearCommon
{
    public class EventMessageTests
    {
        private class StockCountedPayload : IEventPayload
        {
            public int Count { get; set; }
        }

        private class StockCounted : Event<StockCountedPayload>
        {
            /// <summary>
            /// The fixed version and date keep the event predictable, and Version1 is expected to
            /// read back as "1.0".
            /// </summary>
            public StockCounted(StockCountedPayload payload) : base(EventVersions.Version1, new DateTime(2026, 12, 13), payload)
            {
            }
        }

        /// <summary>
        /// Keeps every message instead of sending it, so a test can inspect exactly what Send was
        /// given.
        /// </summary>
        private class CollectingSender : IEventSender
        {
            public List<IEventMessage> Sent { get; } = new List<IEventMessage>();

            public Task Send(params IEventMessage[] messages)
            {
                Sent.AddRange(messages);
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task Send_WrapsEachEventInAMessage()
        {
            var sender = new CollectingSender();
            var counted = new StockCounted(new StockCountedPayload { Count = 4 });

            // Both events are given where IEventMessage is expected. The asserts below show each
            // becomes an EventMessage that holds the very same event object.
            await sender.Send(counted, new StockCounted(new StockCountedPayload()));

            Assert.Equal(2, sender.Sent.Count);
            var message = (EventMessage)sender.Sent[0];
            Assert.Same(counted, message.Event);
            // Type is the bare class name. A message built this way has no properties and a null
            // time to live.
            Assert.Equal("StockCounted", message.Event.Type);
            Assert.Equal("1.0", message.Event.Version);
            Assert.Empty(message.Properties);
            Assert.Null(message.TimeToLive);
        }

        [Fact]
        public void Send_ZeroTimeToLive_Throws()
        {
            var sender = new CollectingSender();

            // The returned task is discarded, not awaited. Record.Exception therefore sees the
            // ArgumentOutOfRangeException only if it is thrown synchronously, before any task is
            // returned.
            var error = Record.Exception(() => { sender.Send(new StockCounted(new StockCountedPayload()), TimeSpan.Zero); });

            Assert.IsType<ArgumentOutOfRangeException>(error);
            // Nothing was recorded, so the time-to-live check runs before the sender's own Send is
            // called.
            Assert.Empty(sender.Sent);
        }
    }
}
