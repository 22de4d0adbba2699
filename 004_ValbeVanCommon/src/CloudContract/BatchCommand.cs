/*
 * One sync command bound for the cloud. Target, PayloadType, TypeId and FunctionId say where it
 * goes, what kind of payload and object it carries and which function applies, while Content holds
 * the payload itself, tied to an outlet and a date.
 */
using System;
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.CloudContract
{
    public sealed class BatchCommand
    {
        public string Id { get; set; }
        public string Content { get; set; } = string.Empty;
        public string Reference { get; set; } = string.Empty;
        public DateTime Date { get; set; }
        public int OutletId { get; set; }
        public SyncTarget Target { get; set; }
        public SyncPayloadType PayloadType { get; set; }
        public SyncObject TypeId { get; set; }
        public SyncFunctions FunctionId { get; set; }
        public string ObjectId { get; set; }

        /// <summary>
        /// Sets every property from its arguments, so Content takes whatever value is passed even
        /// though its initializer is empty. ObjectId and Reference fall back to empty strings when
        /// omitted.
        /// </summary>
        public static BatchCommand Create(string id, DateTime date, int outletId, SyncTarget target,
            SyncPayloadType payloadType, SyncObject typeId, SyncFunctions functionId, string content,
            string objectId = "", string reference = "")
        {
            return new BatchCommand
            {
                Id = id, Date = date, OutletId = outletId, Target = target, PayloadType = payloadType,
                TypeId = typeId, FunctionId = functionId, Content = content, ObjectId = objectId, Reference = reference
            };
        }
    }
}
