using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Productions")]
    public class Production
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string BatchNo { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        // Empty until FinalizeProduction ends it; GetRecentProductions reads it.
        [Column]
        public DateTime? EndDate { get; set; }

        public IEnumerable<ProductionStock> Inputs => ProductionStocks.Where(x => !x.IsOutput);

        /// <summary>
        /// The production's lines as ProductionStocks rows: setting them adds one row per item, so
        /// Save(Production) inserts them with the production.
        /// </summary>
        public global::System.Collections.Generic.List<ValbeVan.Entities.ProductionItem> Items
        {
            get => ProductionStocks.Select(x => new ProductionItem { Id = x.Id, ProductId = x.ProductId, Cost = x.Cost, Quantity = x.Quantity, IsOutput = x.IsOutput }).ToList();
            set => ProductionStocks.AddRange(value.Select(x => new ProductionStock { ProductId = x.ProductId, Cost = x.Cost, Quantity = x.Quantity, IsOutput = x.IsOutput }));
        }

        [Column]
        public int ProductionId { get; set; }

        [Column]
        public DateTime? StartDate { get; set; }

        public global::ValbeVan.Common.Enums.ProductionStatus Status { get => (global::ValbeVan.Common.Enums.ProductionStatus)StatusId; set => StatusId = (int)value; }

        [Column]
        public int StatusId { get; set; }

        [Column(Name = "TypeId")]
        public global::ValbeVan.Common.Enums.ProductionType Type { get; set; }

        [Column]
        public double Yeild { get; set; }

        public Production()
        {
            // A line added to the set takes this production as its own, so LINQ to SQL copies the
            // production's new Id into the line's ProductionId on insert.
            _ProductionStocks = new EntitySet<ProductionStock>(attach_ProductionStocks, detach_ProductionStocks);
        }

        private EntitySet<ProductionStock> _ProductionStocks;
        [Association(Storage = "_ProductionStocks", ThisKey = "Id", OtherKey = "ProductionId")]
        public EntitySet<ProductionStock> ProductionStocks { get => _ProductionStocks; set => _ProductionStocks.Assign(value); }

        private EntityRef<RoomProduction> _RoomProduction;
        [Association(Storage = "_RoomProduction", ThisKey = "Id", OtherKey = "ProductionId")]
        public RoomProduction RoomProduction
        {
            get => _RoomProduction.Entity;
            set
            {
                // As the designer's one-to-one parent side: the row's own Production reference is
                // set, so its ProductionId takes this production's Id on insert.
                var previousValue = _RoomProduction.Entity;
                if (previousValue != value || !_RoomProduction.HasLoadedOrAssignedValue)
                {
                    if (previousValue != null)
                    {
                        _RoomProduction.Entity = null;
                        previousValue.Production = null;
                    }
                    _RoomProduction.Entity = value;
                    if (value != null)
                        value.Production = this;
                }
            }
        }

        private void attach_ProductionStocks(ProductionStock entity) => entity.Production = this;

        private void detach_ProductionStocks(ProductionStock entity) => entity.Production = null;

        /// <summary>
        /// Stock received for the outputs against their planned quantity, in percent; 0 when
        /// nothing was planned.
        /// </summary>
        public double GetYield()
        {
            var outputs = ProductionStocks.Where(x => x.IsOutput && x.Stock != null).ToList();
            var planned = outputs.Sum(x => x.Quantity);
            return planned == 0 ? 0 : outputs.Sum(x => x.Stock.StockIn) / planned * 100;
        }
    }
}
