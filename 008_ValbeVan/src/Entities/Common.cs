/*
 * Turns a comma-separated picking string into ListItem objects: each segment is kept whole as
 * Description, the text before its first hyphen becomes Id, and the text after its last hyphen
 * becomes Key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    class Common
    {
        public static List<ListItem> GetPickingItems(string pickingDetails) {
            try
            {
                if (string.IsNullOrEmpty(pickingDetails))
                    return new List<ListItem>();

                // For example, "12-A,7" gives (12, "A") and (7, "7"); a segment whose Id text is
                // not a number throws, and the catch then returns an empty list for the whole
                // input.
                return pickingDetails.Split(',')
                    .Select(x => new ListItem()
                    {
                        Description = x,
                        Id = Convert.ToInt32(x.Split('-').First()),
                        Key = x.Split('-').Last()
                    }).ToList();
            }
            catch 
            {
                return new List<ListItem>();
            }
        }
    }
}
