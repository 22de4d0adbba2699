/*
 * Plain data holder for an attribute: numeric Id, Description, ControlType number and UniversalId
 * string.
 */
using System;

namespace ValbeVan.Sync.Web.Models
{
    public sealed class Attribute
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public int ControlType { get; set; }
        public string UniversalId { get; set; }
    }
}
