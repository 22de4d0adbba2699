using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_TempItems")]
    public class TempItemView
    {
        [Column]
        public int ProductId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public double CurrentStock { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public DateTime? Expiry { get; set; }

        [Column]
        public DateTime TimeStamp { get; set; }

        [Column]
        public bool Active { get; set; }

        /// <summary>
        /// One INSERT for a CSV line. The column models give, in their creation order, the CSV
        /// columns of the code, the quantity and the expiry date.
        /// </summary>
        public static string GetSQL(string line, List<CSVColomnModel> indexItems, int storeId)
        {
            var cells = line.Split(',');
            var names = new[] { "Code", "Quantity", "Expiry" };
            var columns = indexItems.OrderBy(x => x.Index).Take(names.Length).ToList();
            var values = columns.Select(x => "'" + cells[x.ColumnIndex].Trim().Replace("'", "''") + "'");
            return $"INSERT INTO TempItems (StoreId, {string.Join(", ", names.Take(columns.Count))}) VALUES ({storeId}, {string.Join(", ", values)});";
        }
    }
}
