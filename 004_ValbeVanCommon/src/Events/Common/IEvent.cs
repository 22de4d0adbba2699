/*
 * Interface for events whose read-only Id, Type, Date and Version properties implementers must
 * supply.
 */
using System;


namespace ValbeVan.Common.Events.Common
{
    public interface IEvent
    {
        string Id { get; }
        string Type { get; }
        DateTime Date { get; }
        string Version { get; }
    }
}
