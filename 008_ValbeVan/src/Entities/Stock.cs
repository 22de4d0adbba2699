/*
 * Maps one row of the dbo.Stocks table to an object that LINQ to SQL can track, load and save. It
 * also builds quantity and money figures from those columns and from related rows. Quantity comes
 * from the stored in and out amounts, scaled by any wholesale pack size. Price, discount, margin
 * cost and tax are then layered on top of that quantity. The association properties keep both ends
 * of each relation in step and copy key values across. Every write raises PropertyChanging before
 * the field changes and PropertyChanged after it, which is what the data context uses to detect
 * edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;


namespace ValbeVan.Entities
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Stocks")]
	public class Stock : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name, reused for every PropertyChanging
		/// notification, so listeners are told that something will change but not what.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _StockId;

		private int _StoreId;

		private int _TypeId;

		private int _ProductId;

		private double _StockIn;

		private double _StockOut;

		private decimal _Price;

		private decimal _PercentDiscount;

		private int _StaffId;

		private System.Nullable<int> _JournalId;

		private string _EnteredBy;

		private System.DateTime _EnteredOn;

		private System.Nullable<decimal> _MarginCost;

		private bool _Complete;

		private EntitySet<MovementItem> _MovementItems;

		private EntityRef<StockAdjustment> _StockAdjustment;

		private EntityRef<SupplyRefund> _SupplyRefund;

		private EntitySet<RefundItem> _RefundItems;

		private EntityRef<StockWholeSale> _StockWholeSale;

		private EntitySet<Margin> _Margins;

		private EntitySet<OutletTransferItem> _OutletTransferItems;

		private EntitySet<IncentiveStock> _IncentiveStocks;

		private EntityRef<ExpiryDate> _ExpiryDate;

		private EntityRef<OldCost> _OldCost;

		private EntitySet<ProductionStock> _ProductionStocks;

		private EntitySet<ComboStock> _ComboStocks;

		private EntityRef<StockTax> _StockTax;

		private EntityRef<Staff> _Staff;

		private EntityRef<StockType> _StockType;

		private EntityRef<Store> _Store;

		private EntityRef<Product> _Product;

		private EntityRef<Journal> _Journal;

        /// <summary>
        /// Casts TypeId to and from the StockTypes enum. Because the setter goes through TypeId, it
        /// throws if StockType is already loaded or assigned and the value differs.
        /// </summary>
        public StockTypes Type
        {
            get
            {
                return (StockTypes)TypeId;
            }
            set
            {
                TypeId = (int)value;
            }
        }

        /// <summary>
        /// Pack size used to turn raw stock units into sold units. When there is no StockWholeSale
        /// row the divisor is 1, so Quantity equals StockValue.
        /// </summary>
        public double Threshold
        {
            get
            {
                return StockWholeSale?.Quantity ?? 1;
            }
        }

        /// <summary>
        /// Adds StockOut to StockIn rather than subtracting it, so whatever sign StockOut is stored
        /// with decides whether it lowers or raises the total. For example, 12 in and 0 out gives
        /// 12.
        /// </summary>
        public double StockValue
        {
            get
            {
                return StockIn + this.StockOut;
            }
        }

        /// <summary>
        /// Sold units for this row. For example, StockValue 24 with a wholesale pack of 12 gives 2,
        /// and with no wholesale row it gives 24.
        /// </summary>
        public double Quantity
        {
            get
            {
                return (StockValue / Threshold);
            }
        }

        /// <summary>
        /// Subtracts the RefundedOrPending amounts of refund items whose ItemId is above zero. With
        /// Quantity 5 and refund items of 2 and 1, the result is 2. If the refund items can't be
        /// read or summed, the full Quantity is returned.
        /// </summary>
        public double RefundableQuantity
        {
            get
            {
                try
                {
                    if (RefundItems.Any())
                    {
                        return Quantity - RefundItems.Where(x => x.ItemId > 0).Sum(x => x.RefundedOrPending);
                    }
                    return Quantity;
                }
                catch
                {
                    return Quantity;
                }
            }
        }

        /// <summary>
        /// Price applies per Quantity unit, so for wholesale stock it multiplies pack counts, not
        /// raw units. For example, 3.50 × 4 gives 14.00.
        /// </summary>
        public decimal Gross
        {
            get
            {
                return Price * (decimal)Quantity;
            }
        }

        /// <summary>
        /// PercentDiscount is a percentage, so 5 means 5 percent: Gross 200 gives 10. A zero or
        /// negative percentage gives no discount.
        /// </summary>
        public decimal Discount
        {
            get
            {
                if (PercentDiscount > 0)
                {
                    return (Gross * PercentDiscount) / 100;
                }
                return 0;
            }
        }

        public decimal Net
        {
            get
            {
                return Gross - Discount;
            }
        }

        /// <summary>
        /// Adds up (StockIn + StockOut) × Cost over every Margin row. These raw margin quantities
        /// are not divided by Threshold. For example, margins of 3 at 2.00 and 2 at 2.50 give
        /// 11.00. With no margins the result is 0.
        /// </summary>
        public decimal TotalCost
        {
            get
            {
                return Margins.Sum(x => (decimal)(x.StockIn +  x.StockOut) *  x.Cost) ;
            }
        }

        /// <summary>
        /// Net minus the cost built from margins. For example, Net 190 and TotalCost 11 give 179.
        /// </summary>
        public decimal TotalMargin
        {
            get
            {
                return Net - TotalCost;
            }
        }

        /// <summary>
        /// A flat amount taken from the one-to-one StockTax row, not a rate applied to Net. It is
        /// zero when that row is absent.
        /// </summary>
        public decimal Tax
        {
            get
            {
                if (StockTax != null)
                {
                    return StockTax.Tax;
                }
                return decimal.Zero;
            }
        }

        public decimal NetWithTax
        {
            get
            {
                return  Net + Tax;
            }
        }

        /// <summary>
        /// Reads Product.Description, so Product must be loaded. Wholesale rows append " WS " and
        /// the wholesale description, for example "Rice WS Bag".
        /// </summary>
        public string Description
        {
            get
            {
                if (!IsWholeSale)
                {
                    return Product.Description;
                }
                return Product.Description + " WS " + StockWholeSale.Description; ;
            }
        }

        /// <summary>
        /// Wholesale status depends only on whether a StockWholeSale row exists. The same row
        /// supplies Threshold, BulkPrice and the Description suffix.
        /// </summary>
        public bool IsWholeSale
        {
            get
            {
                return StockWholeSale != null;
            }
        }

        /// <summary>
        /// Uses the wholesale price when a wholesale row exists. If reading it throws, it falls
        /// back to the row's own Price.
        /// </summary>
        public decimal BulkPrice
        {
            get
            {
                try
                {
                    return IsWholeSale ? StockWholeSale.Price : Price;
                }
                catch (Exception)
                {
                    return Price;
                }
            }
        }

        /// <summary>
        /// Uses the cost of the first margin in the order the set holds it. When there are no
        /// margins it falls back to the product's current price.
        /// </summary>
        public decimal OriginalCost
        {
            get
            {
                if (!Margins.Any())
                {
                    return Product.Price;
                }
                return Margins[0].Cost;
            }
        }

        /// <summary>
        /// Returns the first reference it finds, in this order: the journal receipt number, then
        /// the first movement's number, then the first outlet transfer's number. If none of these
        /// exists it returns an empty string. Any exception along the way is replaced by a new
        /// Exception whose message is the stock type's description.
        /// </summary>
        public string TrackerDescription
        {
            get
            {
                try
                {
                    if (Journal != null)
                    {
                        return Journal.ReceiptNo;
                    }
                    else if (MovementItems.Any())
                    {
                        return MovementItems.First().Movement.MovementNo;
                    }
                    else if (OutletTransferItems.Any())
                    {
                        return OutletTransferItems.First().OutletTransfer.TransferNo;
                    }
                    return "";
                }
                catch
                {

                    throw new Exception(StockType.Description);
                }
            }
        }

		/// <summary>
		/// Each collection is wired to attach and detach callbacks, so adding or removing a child
		/// sets or clears that child's Stock reference. Single references start unassigned, which
		/// lets the key setters accept new ids until a related entity is loaded or assigned.
		/// </summary>
		public Stock()
		{
			this._MovementItems = new EntitySet<MovementItem>(new Action<MovementItem>(this.attach_MovementItems), new Action<MovementItem>(this.detach_MovementItems));
			this._StockAdjustment = default(EntityRef<StockAdjustment>);
			this._SupplyRefund = default(EntityRef<SupplyRefund>);
			this._RefundItems = new EntitySet<RefundItem>(new Action<RefundItem>(this.attach_RefundItems), new Action<RefundItem>(this.detach_RefundItems));
			this._StockWholeSale = default(EntityRef<StockWholeSale>);
			this._Margins = new EntitySet<Margin>(new Action<Margin>(this.attach_Margins), new Action<Margin>(this.detach_Margins));
			this._OutletTransferItems = new EntitySet<OutletTransferItem>(new Action<OutletTransferItem>(this.attach_OutletTransferItems), new Action<OutletTransferItem>(this.detach_OutletTransferItems));
			this._IncentiveStocks = new EntitySet<IncentiveStock>(new Action<IncentiveStock>(this.attach_IncentiveStocks), new Action<IncentiveStock>(this.detach_IncentiveStocks));
			this._ExpiryDate = default(EntityRef<ExpiryDate>);
			this._OldCost = default(EntityRef<OldCost>);
			this._ProductionStocks = new EntitySet<ProductionStock>(new Action<ProductionStock>(this.attach_ProductionStocks), new Action<ProductionStock>(this.detach_ProductionStocks));
			this._ComboStocks = new EntitySet<ComboStock>(new Action<ComboStock>(this.attach_ComboStocks), new Action<ComboStock>(this.detach_ComboStocks));
			this._StockTax = default(EntityRef<StockTax>);
			this._Staff = default(EntityRef<Staff>);
			this._StockType = default(EntityRef<StockType>);
			this._Store = default(EntityRef<Store>);
			this._Product = default(EntityRef<Product>);
			this._Journal = default(EntityRef<Journal>);
		}

		/// <summary>
		/// Identity primary key set by the database; AutoSync.OnInsert reads the new value back
		/// after an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StockId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int StockId
		{
			get
			{
				return this._StockId;
			}
			set
			{
				if ((this._StockId != value))
				{
					// The changing notice must come before the field write so that change tracking
					// can record the original value first.
					this.SendPropertyChanging();
					this._StockId = value;
					this.SendPropertyChanged("StockId");
				}
			}
		}

		/// <summary>
		/// Store key; once the Store reference is loaded or assigned, change it through Store
		/// instead.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreId", DbType="Int NOT NULL")]
		public int StoreId
		{
			get
			{
				return this._StoreId;
			}
			set
			{
				if ((this._StoreId != value))
				{
					// Changing the key while a related entity is attached would leave the two out
					// of step, so it throws ForeignKeyReferenceAlreadyHasValueException.
					if (this._Store.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StoreId = value;
					this.SendPropertyChanged("StoreId");
				}
			}
		}

		/// <summary>
		/// StockType key, behind Type; it has the same guard, so it throws once StockType is loaded
		/// or assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeId", DbType="Int NOT NULL")]
		public int TypeId
		{
			get
			{
				return this._TypeId;
			}
			set
			{
				if ((this._TypeId != value))
				{
					if (this._StockType.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TypeId = value;
					this.SendPropertyChanged("TypeId");
				}
			}
		}

		/// <summary>
		/// Product key; it is blocked in the same way once Product is loaded or assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductId", DbType="Int NOT NULL")]
		public int ProductId
		{
			get
			{
				return this._ProductId;
			}
			set
			{
				if ((this._ProductId != value))
				{
					if (this._Product.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProductId = value;
					this.SendPropertyChanged("ProductId");
				}
			}
		}

		/// <summary>
		/// Raw units in; together with StockOut it feeds StockValue and Quantity.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StockIn", DbType="Float NOT NULL")]
		public double StockIn
		{
			get
			{
				return this._StockIn;
			}
			set
			{
				if ((this._StockIn != value))
				{
					this.SendPropertyChanging();
					this._StockIn = value;
					this.SendPropertyChanged("StockIn");
				}
			}
		}

		/// <summary>
		/// Added to StockIn, not subtracted, in StockValue.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StockOut", DbType="Float NOT NULL")]
		public double StockOut
		{
			get
			{
				return this._StockOut;
			}
			set
			{
				if ((this._StockOut != value))
				{
					this.SendPropertyChanging();
					this._StockOut = value;
					this.SendPropertyChanged("StockOut");
				}
			}
		}

		/// <summary>
		/// Price per sold unit, multiplied by Quantity in Gross.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Price", DbType="Money NOT NULL")]
		public decimal Price
		{
			get
			{
				return this._Price;
			}
			set
			{
				if ((this._Price != value))
				{
					this.SendPropertyChanging();
					this._Price = value;
					this.SendPropertyChanged("Price");
				}
			}
		}

		/// <summary>
		/// Stored as a Money column but read as a percentage by Discount.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PercentDiscount", DbType="Money NOT NULL")]
		public decimal PercentDiscount
		{
			get
			{
				return this._PercentDiscount;
			}
			set
			{
				if ((this._PercentDiscount != value))
				{
					this.SendPropertyChanging();
					this._PercentDiscount = value;
					this.SendPropertyChanged("PercentDiscount");
				}
			}
		}

		/// <summary>
		/// Staff key; it is guarded like the other keys.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StaffId", DbType="Int NOT NULL")]
		public int StaffId
		{
			get
			{
				return this._StaffId;
			}
			set
			{
				if ((this._StaffId != value))
				{
					if (this._Staff.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StaffId = value;
					this.SendPropertyChanged("StaffId");
				}
			}
		}

		/// <summary>
		/// Nullable journal key, where null means no journal. It cannot change while Journal is
		/// loaded or assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JournalId", DbType="Int")]
		public System.Nullable<int> JournalId
		{
			get
			{
				return this._JournalId;
			}
			set
			{
				if ((this._JournalId != value))
				{
					if (this._Journal.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._JournalId = value;
					this.SendPropertyChanged("JournalId");
				}
			}
		}

		/// <summary>
		/// Mapped as non-null, so a null value here fails when the row is saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnteredBy", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string EnteredBy
		{
			get
			{
				return this._EnteredBy;
			}
			set
			{
				if ((this._EnteredBy != value))
				{
					this.SendPropertyChanging();
					this._EnteredBy = value;
					this.SendPropertyChanged("EnteredBy");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EnteredOn", DbType="DateTime NOT NULL")]
		public System.DateTime EnteredOn
		{
			get
			{
				return this._EnteredOn;
			}
			set
			{
				if ((this._EnteredOn != value))
				{
					this.SendPropertyChanging();
					this._EnteredOn = value;
					this.SendPropertyChanged("EnteredOn");
				}
			}
		}

		/// <summary>
		/// Nullable cost figure stored on the row itself, separate from TotalCost, which is built
		/// from Margins.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MarginCost", DbType="Money")]
		public System.Nullable<decimal> MarginCost
		{
			get
			{
				return this._MarginCost;
			}
			set
			{
				if ((this._MarginCost != value))
				{
					this.SendPropertyChanging();
					this._MarginCost = value;
					this.SendPropertyChanged("MarginCost");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Complete", DbType="Bit NOT NULL")]
		public bool Complete
		{
			get
			{
				return this._Complete;
			}
			set
			{
				if ((this._Complete != value))
				{
					this.SendPropertyChanging();
					this._Complete = value;
					this.SendPropertyChanged("Complete");
				}
			}
		}

		/// <summary>
		/// One-to-many through StockId. The setter replaces the set's contents through Assign,
		/// which runs the detach and attach callbacks.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_MovementItem", Storage="_MovementItems", ThisKey="StockId", OtherKey="StockId")]
		public EntitySet<MovementItem> MovementItems
		{
			get
			{
				return this._MovementItems;
			}
			set
			{
				this._MovementItems.Assign(value);
			}
		}

		/// <summary>
		/// One-to-one, with the key held on the adjustment row. The check also passes while nothing
		/// has been loaded or assigned, so the first assignment goes through even when it equals
		/// the current null value.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_StockAdjustment", Storage="_StockAdjustment", ThisKey="StockId", OtherKey="StockId", IsUnique=true, IsForeignKey=false)]
		public StockAdjustment StockAdjustment
		{
			get
			{
				return this._StockAdjustment.Entity;
			}
			set
			{
				StockAdjustment previousValue = this._StockAdjustment.Entity;
				if (((previousValue != value)
							|| (this._StockAdjustment.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// This side is cleared before the old child's Stock is reset. If that
						// child's setter writes back here, the equality check then finds nothing
						// left to do.
						this._StockAdjustment.Entity = null;
						previousValue.Stock = null;
					}
					this._StockAdjustment.Entity = value;
					if ((value != null))
					{
						value.Stock = this;
					}
					this.SendPropertyChanged("StockAdjustment");
				}
			}
		}

		/// <summary>
		/// One-to-one refund link; it unlinks and relinks in the same way as StockAdjustment.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_SupplyRefund", Storage="_SupplyRefund", ThisKey="StockId", OtherKey="StockId", IsUnique=true, IsForeignKey=false)]
		public SupplyRefund SupplyRefund
		{
			get
			{
				return this._SupplyRefund.Entity;
			}
			set
			{
				SupplyRefund previousValue = this._SupplyRefund.Entity;
				if (((previousValue != value)
							|| (this._SupplyRefund.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._SupplyRefund.Entity = null;
						previousValue.Stock = null;
					}
					this._SupplyRefund.Entity = value;
					if ((value != null))
					{
						value.Stock = this;
					}
					this.SendPropertyChanged("SupplyRefund");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_RefundItem", Storage="_RefundItems", ThisKey="StockId", OtherKey="StockId")]
		public EntitySet<RefundItem> RefundItems
		{
			get
			{
				return this._RefundItems;
			}
			set
			{
				this._RefundItems.Assign(value);
			}
		}

		/// <summary>
		/// Setting or clearing this row changes IsWholeSale, Threshold, Quantity, BulkPrice and
		/// every money figure derived from Quantity.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_StockWholeSale", Storage="_StockWholeSale", ThisKey="StockId", OtherKey="StockId", IsUnique=true, IsForeignKey=false)]
		public StockWholeSale StockWholeSale
		{
			get
			{
				return this._StockWholeSale.Entity;
			}
			set
			{
				StockWholeSale previousValue = this._StockWholeSale.Entity;
				if (((previousValue != value)
							|| (this._StockWholeSale.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._StockWholeSale.Entity = null;
						previousValue.Stock = null;
					}
					this._StockWholeSale.Entity = value;
					if ((value != null))
					{
						value.Stock = this;
					}
					this.SendPropertyChanged("StockWholeSale");
				}
			}
		}

		/// <summary>
		/// Margin rows supply both TotalCost and OriginalCost.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_Margin", Storage="_Margins", ThisKey="StockId", OtherKey="StockId")]
		public EntitySet<Margin> Margins
		{
			get
			{
				return this._Margins;
			}
			set
			{
				this._Margins.Assign(value);
			}
		}

		/// <summary>
		/// Outlet transfer items; the first one is the last fallback for TrackerDescription.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_OutletTransferItem", Storage="_OutletTransferItems", ThisKey="StockId", OtherKey="StockId")]
		public EntitySet<OutletTransferItem> OutletTransferItems
		{
			get
			{
				return this._OutletTransferItems;
			}
			set
			{
				this._OutletTransferItems.Assign(value);
			}
		}

		/// <summary>
		/// One-to-many incentive rows; assigning runs the attach and detach callbacks.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_IncentiveStock", Storage="_IncentiveStocks", ThisKey="StockId", OtherKey="StockId")]
		public EntitySet<IncentiveStock> IncentiveStocks
		{
			get
			{
				return this._IncentiveStocks;
			}
			set
			{
				this._IncentiveStocks.Assign(value);
			}
		}

		/// <summary>
		/// One-to-one expiry row, linked the same way as the other unique children.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_ExpiryDate", Storage="_ExpiryDate", ThisKey="StockId", OtherKey="StockId", IsUnique=true, IsForeignKey=false)]
		public ExpiryDate ExpiryDate
		{
			get
			{
				return this._ExpiryDate.Entity;
			}
			set
			{
				ExpiryDate previousValue = this._ExpiryDate.Entity;
				if (((previousValue != value)
							|| (this._ExpiryDate.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._ExpiryDate.Entity = null;
						previousValue.Stock = null;
					}
					this._ExpiryDate.Entity = value;
					if ((value != null))
					{
						value.Stock = this;
					}
					this.SendPropertyChanged("ExpiryDate");
				}
			}
		}

		/// <summary>
		/// Unlike the other children, this one matches StockId against OldCost.Id, not against a
		/// StockId column.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_OldCost", Storage="_OldCost", ThisKey="StockId", OtherKey="Id", IsUnique=true, IsForeignKey=false)]
		public OldCost OldCost
		{
			get
			{
				return this._OldCost.Entity;
			}
			set
			{
				OldCost previousValue = this._OldCost.Entity;
				if (((previousValue != value)
							|| (this._OldCost.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._OldCost.Entity = null;
						previousValue.Stock = null;
					}
					this._OldCost.Entity = value;
					if ((value != null))
					{
						value.Stock = this;
					}
					this.SendPropertyChanged("OldCost");
				}
			}
		}

		/// <summary>
		/// Production rows keyed by StockId; assigning replaces the whole set.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_ProductionStock", Storage="_ProductionStocks", ThisKey="StockId", OtherKey="StockId")]
		public EntitySet<ProductionStock> ProductionStocks
		{
			get
			{
				return this._ProductionStocks;
			}
			set
			{
				this._ProductionStocks.Assign(value);
			}
		}

		/// <summary>
		/// Combo rows keyed by StockId; assigning replaces the whole set.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_ComboStock", Storage="_ComboStocks", ThisKey="StockId", OtherKey="StockId")]
		public EntitySet<ComboStock> ComboStocks
		{
			get
			{
				return this._ComboStocks;
			}
			set
			{
				this._ComboStocks.Assign(value);
			}
		}

		/// <summary>
		/// The single tax row read by Tax and NetWithTax.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Stock_StockTax", Storage="_StockTax", ThisKey="StockId", OtherKey="StockId", IsUnique=true, IsForeignKey=false)]
		public StockTax StockTax
		{
			get
			{
				return this._StockTax.Entity;
			}
			set
			{
				StockTax previousValue = this._StockTax.Entity;
				if (((previousValue != value)
							|| (this._StockTax.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._StockTax.Entity = null;
						previousValue.Stock = null;
					}
					this._StockTax.Entity = value;
					if ((value != null))
					{
						value.Stock = this;
					}
					this.SendPropertyChanged("StockTax");
				}
			}
		}

		/// <summary>
		/// This side holds the key. The setter moves this stock from the old staff's Stocks to the
		/// new one's and copies StaffId. Clearing it sets StaffId to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Staff_Stock", Storage="_Staff", ThisKey="StaffId", OtherKey="StaffId", IsForeignKey=true)]
		public Staff Staff
		{
			get
			{
				return this._Staff.Entity;
			}
			set
			{
				Staff previousValue = this._Staff.Entity;
				if (((previousValue != value)
							|| (this._Staff.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Staff.Entity = null;
						previousValue.Stocks.Remove(this);
					}
					this._Staff.Entity = value;
					if ((value != null))
					{
						value.Stocks.Add(this);
						// Writes the field directly because the StaffId setter would now throw,
						// since _Staff has just been given a value.
						this._StaffId = value.StaffId;
					}
					else
					{
						this._StaffId = default(int);
					}
					this.SendPropertyChanged("Staff");
				}
			}
		}

		/// <summary>
		/// Also sets TypeId, and with it the Type enum. Clearing it sets the key to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="StockType_Stock", Storage="_StockType", ThisKey="TypeId", OtherKey="TypeId", IsForeignKey=true)]
		public StockType StockType
		{
			get
			{
				return this._StockType.Entity;
			}
			set
			{
				StockType previousValue = this._StockType.Entity;
				if (((previousValue != value)
							|| (this._StockType.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._StockType.Entity = null;
						previousValue.Stocks.Remove(this);
					}
					this._StockType.Entity = value;
					if ((value != null))
					{
						value.Stocks.Add(this);
						this._TypeId = value.TypeId;
					}
					else
					{
						this._TypeId = default(int);
					}
					this.SendPropertyChanged("StockType");
				}
			}
		}

		/// <summary>
		/// Keeps Store.Stocks and StoreId in step. A null store sets StoreId to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Store_Stock", Storage="_Store", ThisKey="StoreId", OtherKey="StoreId", IsForeignKey=true)]
		public Store Store
		{
			get
			{
				return this._Store.Entity;
			}
			set
			{
				Store previousValue = this._Store.Entity;
				if (((previousValue != value)
							|| (this._Store.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Store.Entity = null;
						previousValue.Stocks.Remove(this);
					}
					this._Store.Entity = value;
					if ((value != null))
					{
						value.Stocks.Add(this);
						this._StoreId = value.StoreId;
					}
					else
					{
						this._StoreId = default(int);
					}
					this.SendPropertyChanged("Store");
				}
			}
		}

		/// <summary>
		/// Description and OriginalCost both read Product, so they depend on this reference being
		/// present.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Product_Stock", Storage="_Product", ThisKey="ProductId", OtherKey="ProductId", IsForeignKey=true)]
		public Product Product
		{
			get
			{
				return this._Product.Entity;
			}
			set
			{
				Product previousValue = this._Product.Entity;
				if (((previousValue != value)
							|| (this._Product.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Product.Entity = null;
						previousValue.Stocks.Remove(this);
					}
					this._Product.Entity = value;
					if ((value != null))
					{
						value.Stocks.Add(this);
						this._ProductId = value.ProductId;
					}
					else
					{
						this._ProductId = default(int);
					}
					this.SendPropertyChanged("Product");
				}
			}
		}

		/// <summary>
		/// Because the key is nullable, clearing it sets JournalId to null rather than 0. A journal
		/// here takes precedence in TrackerDescription.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Journal_Stock", Storage="_Journal", ThisKey="JournalId", OtherKey="JournalId", IsForeignKey=true)]
		public Journal Journal
		{
			get
			{
				return this._Journal.Entity;
			}
			set
			{
				Journal previousValue = this._Journal.Entity;
				if (((previousValue != value)
							|| (this._Journal.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Journal.Entity = null;
						previousValue.Stocks.Remove(this);
					}
					this._Journal.Entity = value;
					if ((value != null))
					{
						value.Stocks.Add(this);
						this._JournalId = value.JournalId;
					}
					else
					{
						this._JournalId = default(Nullable<int>);
					}
					this.SendPropertyChanged("Journal");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Nothing is raised when no handler is subscribed. The shared empty-name args are sent
		/// every time.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Allocates fresh args for each call, carrying the name of the changed property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Called by the MovementItems set when an item is added. It raises a changing notice on
		/// this stock and points the item back at it.
		/// </summary>
		private void attach_MovementItems(MovementItem entity)
		{
			this.SendPropertyChanging();
			entity.Stock = this;
		}

		/// <summary>
		/// Called when an item is removed from MovementItems; it clears the item's back-reference.
		/// </summary>
		private void detach_MovementItems(MovementItem entity)
		{
			this.SendPropertyChanging();
			entity.Stock = null;
		}

		/// <summary>
		/// Add callback for RefundItems; it sets the item's Stock to this row.
		/// </summary>
		private void attach_RefundItems(RefundItem entity)
		{
			this.SendPropertyChanging();
			entity.Stock = this;
		}

		/// <summary>
		/// Remove callback for RefundItems; it clears the back-reference.
		/// </summary>
		private void detach_RefundItems(RefundItem entity)
		{
			this.SendPropertyChanging();
			entity.Stock = null;
		}

		/// <summary>
		/// Add callback for Margins. Margins added this way count toward TotalCost straight away.
		/// </summary>
		private void attach_Margins(Margin entity)
		{
			this.SendPropertyChanging();
			entity.Stock = this;
		}

		private void detach_Margins(Margin entity)
		{
			this.SendPropertyChanging();
			entity.Stock = null;
		}

		/// <summary>
		/// Add callback for OutletTransferItems.
		/// </summary>
		private void attach_OutletTransferItems(OutletTransferItem entity)
		{
			this.SendPropertyChanging();
			entity.Stock = this;
		}

		private void detach_OutletTransferItems(OutletTransferItem entity)
		{
			this.SendPropertyChanging();
			entity.Stock = null;
		}

		/// <summary>
		/// Add callback for IncentiveStocks.
		/// </summary>
		private void attach_IncentiveStocks(IncentiveStock entity)
		{
			this.SendPropertyChanging();
			entity.Stock = this;
		}

		private void detach_IncentiveStocks(IncentiveStock entity)
		{
			this.SendPropertyChanging();
			entity.Stock = null;
		}

		/// <summary>
		/// Add callback for ProductionStocks.
		/// </summary>
		private void attach_ProductionStocks(ProductionStock entity)
		{
			this.SendPropertyChanging();
			entity.Stock = this;
		}

		private void detach_ProductionStocks(ProductionStock entity)
		{
			this.SendPropertyChanging();
			entity.Stock = null;
		}

		/// <summary>
		/// Add callback for ComboStocks; it raises the changing notice before linking the child.
		/// </summary>
		private void attach_ComboStocks(ComboStock entity)
		{
			this.SendPropertyChanging();
			entity.Stock = this;
		}

		/// <summary>
		/// Remove callback for ComboStocks; it clears the child's Stock reference.
		/// </summary>
		private void detach_ComboStocks(ComboStock entity)
		{
			this.SendPropertyChanging();
			entity.Stock = null;
		}
	}
}
