/*
 * Maps the dbo.vw_Meals view: a meal's description, quantity, status text and transactor, along
 * with its logs.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Meals")]
    public class MealView
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public string Status { get; set; }

        [Column]
        public string Transactor { get; set; }

        /// <summary>
        /// Created with no add or remove actions, so adding a log here does not set its MealViewId;
        /// the set is loaded by matching Log.MealViewId to Id.
        /// </summary>
        private EntitySet<Log> _Logs = new EntitySet<Log>();
        [Association(Storage = "_Logs", ThisKey = "Id", OtherKey = "MealViewId")]
        public EntitySet<Log> Logs { get => _Logs; set => _Logs.Assign(value); }
    }
}
