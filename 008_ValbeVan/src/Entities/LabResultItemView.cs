/*
 * Maps the dbo.vw_LabResultItems view; no columns are mapped here.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_LabResultItems")]
    public class LabResultItemView
    {
    }
}
