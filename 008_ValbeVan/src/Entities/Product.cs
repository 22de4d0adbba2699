/*
 * Maps a row of dbo.Products to an object that LINQ to SQL can load, track and save. It also maps
 * the child rows that point at this product and the brand, category and manufacturer it points at.
 * Every column setter ignores an equal value; otherwise it wraps the write in SendPropertyChanging
 * and SendPropertyChanged, which is how a tracking DataContext learns of edits. Child collections
 * are EntitySets whose attach and detach callbacks set or clear each child's Product. The three
 * parent references keep their key column and the parent's Products set in step. On top of the
 * mapping, PriceItems flattens cost, retail, bulk, wholesale and price-profile prices into one
 * list, and HasPrices reports whether any of the three extra price sets has rows.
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
    /// <summary>
    /// The Table attribute binds the class to dbo.Products. Implementing INotifyPropertyChanging
    /// lets the DataContext wait to capture original values until a setter says a change is coming,
    /// rather than copying every loaded entity up front.
    /// </summary>
    [Table(Name = "dbo.Products")]
    public class Product : INotifyPropertyChanging, INotifyPropertyChanged      
    {
        /// <summary>
        /// One shared instance with an empty property name goes out on every PropertyChanging
        /// raise. Handlers learn that this product is about to change, but not which member.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// The column attributes below name these fields as Storage, so LINQ to SQL writes loaded
        /// values straight into them without running the setters or raising events.
        /// </summary>
        private int _ProductId;
        private int _ManufacturerId;
        private string _Code;
        private string _Description;
        private decimal _Price;
        private string _Unit;
        private int _CategoryId;
        private int _ReorderLevel;
        private int _OrderQuantity;
        private bool _Active;
        private string _UpdatedBy;
        private DateTime _UpdatedOn;
        private string _GenericName;
        private decimal _Cost;
        private string _UniversalId;
        private bool _AllowFractions;
        private decimal _Markup;
        private bool _Taxable;
        private bool _Watched;
        private bool _Online;
        private bool _RawMaterial;
        private int _RecurringQty;
        private int _ValbeVanId;
        private bool _Produce;
        /// <summary>
        /// This is the only nullable key. A product may have no brand, and the Brand association
        /// declares SET NULL as its delete rule.
        /// </summary>
        private Nullable<int> _BrandId;
        private int _ValbeVanNum;
        private int _ValbeVanDen;
        /// <summary>
        /// Each child table gets one EntitySet. The constructor builds each set with callbacks so
        /// that adding or removing an item also updates the item's Product reference.
        /// </summary>
        private EntitySet<PriceProfileProduct> _PriceProfileProducts;
        private EntitySet<SupplierProduct> _SupplierProducts;
        private EntitySet<ProductLocation> _ProductLocations;
        private EntitySet<PriceGroupItem> _PriceGroupItems;
        private EntitySet<RefundItem> _RefundItems;
        private EntitySet<ServiceProduct> _ServiceProducts;
        private EntitySet<StoreProduct> _StoreProducts;
        private EntitySet<StoreRequest> _StoreRequests;
        private EntitySet<StockCountItem> _StockCountItems;
        private EntitySet<ProductFormulaMaterial> _ProductFormulaMaterials;
        /// <summary>
        /// The single references start as default EntityRef values, so HasLoadedOrAssignedValue is
        /// false until something is loaded or assigned; the key setters depend on that flag.
        /// </summary>
        private EntityRef<ProductFormula> _ProductFormula;
        private EntitySet<WholeSale> _WholeSales;
        private EntitySet<ProductTag> _ProductTags;
        private EntitySet<RoomConsumable> _RoomConsumables;
        private EntitySet<ProductionStock> _ProductionStocks;
        private EntitySet<OrderItem> _OrderItems;
        private EntitySet<Price> _Prices;
        private EntitySet<Stock> _Stocks;
        private EntityRef<Brand> _Brand;
        private EntityRef<Category> _Category;
        private EntityRef<Manufacturer> _Manufacturer;

        /// <summary>
        /// Display text for the Active flag, not mapped to a column. The Active setter raises
        /// PropertyChanged only for "Active", so a binding to this text gets no notice of its own.
        /// </summary>
        public string ActiveDescription
        {
            get
            {
                if (Active == false)
                {
                    return "Disabled";
                }
                return "Active";
            }
        }


        /// <summary>
        /// Rebuilt on every read, in a fixed order: last cost, retail, one entry per Price, one per
        /// WholeSale, then one per PriceProfileProduct. Items are new PriceItem objects, so editing
        /// them does not change the entity. Example: a product with two Price rows, one WholeSale
        /// row and no profiles yields five items.
        /// </summary>
        public IEnumerable<PriceItem> PriceItems
        {
            get
            {
                // Any exception while building the list discards everything, including the two
                // base entries, and returns an empty list. That covers exceptions from lazily
                // loading the sets and from reading a profile.
                try
                {
                    // The first two entries come from this row's own columns, which the right-hand
                    // Cost and Price read. PriceId repeats ProductId and Quantity is 1. With Cost
                    // 4.50 and Price 6.00, the cost entry holds 4.50 in BulkPrice, RetailPrice and
                    // Price, and the retail entry holds 6.00 in all three.
                    var results = new List<PriceItem>
                    {
                        new PriceItem
                        {
                            PriceId = ProductId,
                            ProductId = ProductId,
                            Type = PriceTypes.CostPrice,
                            BulkPrice = Cost,
                            Quantity = 1,
                            RetailPrice = Cost,
                            Price = Cost,
                            Description = "Last Cost Price"
                        },
                        new PriceItem
                        {
                            PriceId = ProductId,
                            ProductId = ProductId,
                            Type = PriceTypes.RetailPrice,
                            BulkPrice = Price,
                            Quantity = 1,
                            RetailPrice = Price,
                            Price = Price,
                            Description = "Retail Price"
                        }
                    };

                    // On first use, enumerating the set may query the database if the product
                    // belongs to a context with deferred loading. The description joins the row's
                    // text and quantity, so "Box" with quantity 12 becomes "Box @ 12".
                    foreach (var p in this.Prices)
                    {
                        results.Add(new PriceItem
                        {
                            PriceId = p.PriceId,
                            ProductId = ProductId,
                            Type = PriceTypes.BulkPrice,
                            BulkPrice = p.BulkPrice,
                            Quantity = p.Quantity,
                            RetailPrice = p.RetailPrice,
                            Price = p.Value,
                            Description = string.Format("{0} @ {1}", p.Description, p.Quantity)
                        });
                    }

                    // Wholesale rows keep their own quantity, bulk, retail and price figures. The
                    // description gains a trailing " - WS " suffix, so "Case" becomes "Case - WS
                    // ".
                    foreach (var p in this.WholeSales)
                    {
                        results.Add(new PriceItem
                        {
                            PriceId = p.WholeSaleId,
                            ProductId = ProductId,
                            Type = PriceTypes.WholeSalePrice,
                            BulkPrice = p.BulkPrice,
                            Quantity = p.Quantity,
                            RetailPrice = p.RetailPrice,
                            Price = p.Price,
                            Description = string.Format("{0} - WS ", p.Description)
                        });
                    }

                    // Profile rows use the row's Price for both BulkPrice and RetailPrice,
                    // PreferredPrice as the effective Price, and the profile's Rate cast to
                    // decimal as Markup. Each row reads its PriceProfile twice, so one row whose
                    // profile cannot be read sends the whole property to the catch below.
                    foreach (var p in this.PriceProfileProducts)
                    {
                        results.Add(new PriceItem
                        {
                            PriceId = p.Id,
                            ProductId = ProductId,
                            ProfileId = p.ProfileId,
                            Type = PriceTypes.PriceProfile,
                            BulkPrice = p.Price,
                            Quantity = 1,
                            RetailPrice = p.Price,
                            Price = p.PreferredPrice,
                            Markup = (decimal)p.PriceProfile.Rate,
                            Description = string.Format("{0} Price", p.PriceProfile.Description),

                        });
                    }

                    return results;
                }
                catch (Exception)
                {
                    // Callers therefore cannot tell a failure from a product whose price sets are
                    // empty and whose base entries were also lost.
                    return new List<PriceItem>();
                }
            }
        }


        /// <summary>
        /// True when at least one Price, WholeSale or PriceProfileProduct row exists. The Cost and
        /// Price columns are not counted, so this can be false while PriceItems still returns its
        /// two base entries. The checks short-circuit left to right, and each Any() may trigger a
        /// load of a set not yet fetched.
        /// </summary>
        public bool HasPrices
        {
            get
            {
                return this.Prices.Any() || this.WholeSales.Any() || this.PriceProfileProducts.Any();
            }
        }


        /// <summary>
        /// Returns the Description column, which is null on a new instance until set.
        /// </summary>
        public override string ToString()
        {
            return this.Description;
        }

        /// <summary>
        /// Wires every child EntitySet to its attach and detach pair. Adding a child through a
        /// collection then sets the child's Product, and removing it clears it. Without these
        /// callbacks the collection and the child's reference would disagree until the next load.
        /// </summary>
        public Product()
        {
            this._PriceProfileProducts = new EntitySet<PriceProfileProduct>(new Action<PriceProfileProduct>(this.attach_PriceProfileProducts), new Action<PriceProfileProduct>(this.detach_PriceProfileProducts));
            this._SupplierProducts = new EntitySet<SupplierProduct>(new Action<SupplierProduct>(this.attach_SupplierProducts), new Action<SupplierProduct>(this.detach_SupplierProducts));
            this._ProductLocations = new EntitySet<ProductLocation>(new Action<ProductLocation>(this.attach_ProductLocations), new Action<ProductLocation>(this.detach_ProductLocations));
            this._PriceGroupItems = new EntitySet<PriceGroupItem>(new Action<PriceGroupItem>(this.attach_PriceGroupItems), new Action<PriceGroupItem>(this.detach_PriceGroupItems));
            this._RefundItems = new EntitySet<RefundItem>(new Action<RefundItem>(this.attach_RefundItems), new Action<RefundItem>(this.detach_RefundItems));
            this._ServiceProducts = new EntitySet<ServiceProduct>(new Action<ServiceProduct>(this.attach_ServiceProducts), new Action<ServiceProduct>(this.detach_ServiceProducts));
            this._StoreProducts = new EntitySet<StoreProduct>(new Action<StoreProduct>(this.attach_StoreProducts), new Action<StoreProduct>(this.detach_StoreProducts));
            this._StoreRequests = new EntitySet<StoreRequest>(new Action<StoreRequest>(this.attach_StoreRequests), new Action<StoreRequest>(this.detach_StoreRequests));
            this._StockCountItems = new EntitySet<StockCountItem>(new Action<StockCountItem>(this.attach_StockCountItems), new Action<StockCountItem>(this.detach_StockCountItems));
            this._ProductFormulaMaterials = new EntitySet<ProductFormulaMaterial>(new Action<ProductFormulaMaterial>(this.attach_ProductFormulaMaterials), new Action<ProductFormulaMaterial>(this.detach_ProductFormulaMaterials));
            // A default EntityRef holds no loaded or assigned value, so the guarded key setters
            // accept writes until the reference is used.
            this._ProductFormula = default(EntityRef<ProductFormula>);
            this._WholeSales = new EntitySet<WholeSale>(new Action<WholeSale>(this.attach_WholeSales), new Action<WholeSale>(this.detach_WholeSales));
            this._ProductTags = new EntitySet<ProductTag>(new Action<ProductTag>(this.attach_ProductTags), new Action<ProductTag>(this.detach_ProductTags));
            this._RoomConsumables = new EntitySet<RoomConsumable>(new Action<RoomConsumable>(this.attach_RoomConsumables), new Action<RoomConsumable>(this.detach_RoomConsumables));
            this._ProductionStocks = new EntitySet<ProductionStock>(new Action<ProductionStock>(this.attach_ProductionStocks), new Action<ProductionStock>(this.detach_ProductionStocks));
            this._OrderItems = new EntitySet<OrderItem>(new Action<OrderItem>(this.attach_OrderItems), new Action<OrderItem>(this.detach_OrderItems));
            this._Prices = new EntitySet<Price>(new Action<Price>(this.attach_Prices), new Action<Price>(this.detach_Prices));
            this._Stocks = new EntitySet<Stock>(new Action<Stock>(this.attach_Stocks), new Action<Stock>(this.detach_Stocks));
            this._Brand = default(EntityRef<Brand>);
            this._Category = default(EntityRef<Category>);
            this._Manufacturer = default(EntityRef<Manufacturer>);
        }

        /// <summary>
        /// The database generates this identity key. It is 0 on a new product, and
        /// AutoSync.OnInsert reads the generated value back after the insert. Every child
        /// association below, and ProductFormula, joins on this value.
        /// </summary>
        [Column(Storage = "_ProductId", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int ProductId
        {
            get
            {
                return this._ProductId;
            }
            set
            {
                // An equal value returns early, so no events fire and the context records no edit.
                if (this._ProductId != value)
                {
                    // Changing is raised before the field is overwritten so that a tracking
                    // context can still capture the old value. Raising it after the write would
                    // lose the original value the update needs.
                    this.SendPropertyChanging();
                    this._ProductId = value;
                    this.SendPropertyChanged("ProductId");
                }
            }
        }

        /// <summary>
        /// Foreign key to the manufacturer. It can be written directly only while the Manufacturer
        /// reference is untouched.
        /// </summary>
        [Column(Storage = "_ManufacturerId", DbType = "Int NOT NULL")]
        public int ManufacturerId
        {
            get
            {
                return this._ManufacturerId;
            }
            set
            {
                if (this._ManufacturerId != value)
                {
                    // Once Manufacturer has been loaded or assigned, the raw key is locked and
                    // this throws. Change the Manufacturer property instead, which rewrites the
                    // key itself.
                    if (this._Manufacturer.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._ManufacturerId = value;
                    this.SendPropertyChanged("ManufacturerId");
                }
            }
        }

        /// <summary>
        /// VarChar(20) NOT NULL. The setter checks neither length nor null, so oversized or null
        /// values fail only when changes are submitted.
        /// </summary>
        [Column(Storage = "_Code", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
        public string Code
        {
            get
            {
                return this._Code;
            }
            set
            {
                if (this._Code != value)
                {
                    this.SendPropertyChanging();
                    this._Code = value;
                    this.SendPropertyChanged("Code");
                }
            }
        }

        /// <summary>
        /// VarChar(150) NOT NULL, and also the text ToString returns. As with Code, the limits are
        /// left to the database.
        /// </summary>
        [Column(Storage = "_Description", DbType = "VarChar(150) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if (this._Description != value)
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Money column that PriceItems reports as the "Retail Price" entry. Note that the type and
        /// collection also named Price are separate members.
        /// </summary>
        [Column(Storage = "_Price", DbType = "Money NOT NULL")]
        public decimal Price
        {
            get
            {
                return this._Price;
            }
            set
            {
                if (this._Price != value)
                {
                    this.SendPropertyChanging();
                    this._Price = value;
                    this.SendPropertyChanged("Price");
                }
            }
        }

        [Column(Storage = "_Unit", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
        public string Unit
        {
            get
            {
                return this._Unit;
            }
            set
            {
                if (this._Unit != value)
                {
                    this.SendPropertyChanging();
                    this._Unit = value;
                    this.SendPropertyChanged("Unit");
                }
            }
        }

        /// <summary>
        /// Has the same guard as ManufacturerId. Once the Category reference is loaded or assigned,
        /// set Category rather than this key.
        /// </summary>
        [Column(Storage = "_CategoryId", DbType = "Int NOT NULL")]
        public int CategoryId
        {
            get
            {
                return this._CategoryId;
            }
            set
            {
                if (this._CategoryId != value)
                {
                    if (this._Category.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._CategoryId = value;
                    this.SendPropertyChanged("CategoryId");
                }
            }
        }

        /// <summary>
        /// Plain int column. No check ties it to OrderQuantity or to stock levels.
        /// </summary>
        [Column(Storage = "_ReorderLevel", DbType = "Int NOT NULL")]
        public int ReorderLevel
        {
            get
            {
                return this._ReorderLevel;
            }
            set
            {
                if (this._ReorderLevel != value)
                {
                    this.SendPropertyChanging();
                    this._ReorderLevel = value;
                    this.SendPropertyChanged("ReorderLevel");
                }
            }
        }

        [Column(Storage = "_OrderQuantity", DbType = "Int NOT NULL")]
        public int OrderQuantity
        {
            get
            {
                return this._OrderQuantity;
            }
            set
            {
                if (this._OrderQuantity != value)
                {
                    this.SendPropertyChanging();
                    this._OrderQuantity = value;
                    this.SendPropertyChanged("OrderQuantity");
                }
            }
        }

        /// <summary>
        /// Drives ActiveDescription: false shows "Disabled" and true shows "Active".
        /// </summary>
        [Column(Storage = "_Active", DbType = "Bit NOT NULL")]
        public bool Active
        {
            get
            {
                return this._Active;
            }
            set
            {
                if (this._Active != value)
                {
                    this.SendPropertyChanging();
                    this._Active = value;
                    this.SendPropertyChanged("Active");
                }
            }
        }

        /// <summary>
        /// NOT NULL string. A new instance holds null here, so it must be filled before insert.
        /// </summary>
        [Column(Storage = "_UpdatedBy", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string UpdatedBy
        {
            get
            {
                return this._UpdatedBy;
            }
            set
            {
                if (this._UpdatedBy != value)
                {
                    this.SendPropertyChanging();
                    this._UpdatedBy = value;
                    this.SendPropertyChanged("UpdatedBy");
                }
            }
        }

        /// <summary>
        /// A new product holds DateTime.MinValue, which lies outside the range of the SQL DateTime
        /// type. This must be set before the row is inserted.
        /// </summary>
        [Column(Storage = "_UpdatedOn", DbType = "DateTime NOT NULL")]
        public DateTime UpdatedOn
        {
            get
            {
                return this._UpdatedOn;
            }
            set
            {
                if (this._UpdatedOn != value)
                {
                    this.SendPropertyChanging();
                    this._UpdatedOn = value;
                    this.SendPropertyChanged("UpdatedOn");
                }
            }
        }

        [Column(Storage = "_GenericName", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string GenericName
        {
            get
            {
                return this._GenericName;
            }
            set
            {
                if (this._GenericName != value)
                {
                    this.SendPropertyChanging();
                    this._GenericName = value;
                    this.SendPropertyChanged("GenericName");
                }
            }
        }

        /// <summary>
        /// Money column that PriceItems reports as the "Last Cost Price" entry.
        /// </summary>
        [Column(Storage = "_Cost", DbType = "Money NOT NULL")]
        public decimal Cost
        {
            get
            {
                return this._Cost;
            }
            set
            {
                if (this._Cost != value)
                {
                    this.SendPropertyChanging();
                    this._Cost = value;
                    this.SendPropertyChanged("Cost");
                }
            }
        }

        [Column(Storage = "_UniversalId", DbType = "VarChar(20) NOT NULL", CanBeNull = false)]
        public string UniversalId
        {
            get
            {
                return this._UniversalId;
            }
            set
            {
                if (this._UniversalId != value)
                {
                    this.SendPropertyChanging();
                    this._UniversalId = value;
                    this.SendPropertyChanged("UniversalId");
                }
            }
        }

        [Column(Storage = "_AllowFractions", DbType = "Bit NOT NULL")]
        public bool AllowFractions
        {
            get
            {
                return this._AllowFractions;
            }
            set
            {
                if (this._AllowFractions != value)
                {
                    this.SendPropertyChanging();
                    this._AllowFractions = value;
                    this.SendPropertyChanged("AllowFractions");
                }
            }
        }

        /// <summary>
        /// Money column that PriceItems does not read; profile entries take their Markup from the
        /// profile's Rate instead.
        /// </summary>
        [Column(Storage = "_Markup", DbType = "Money NOT NULL")]
        public decimal Markup
        {
            get
            {
                return this._Markup;
            }
            set
            {
                if (this._Markup != value)
                {
                    this.SendPropertyChanging();
                    this._Markup = value;
                    this.SendPropertyChanged("Markup");
                }
            }
        }

        [Column(Storage = "_Taxable", DbType = "Bit NOT NULL")]
        public bool Taxable
        {
            get
            {
                return this._Taxable;
            }
            set
            {
                if (this._Taxable != value)
                {
                    this.SendPropertyChanging();
                    this._Taxable = value;
                    this.SendPropertyChanged("Taxable");
                }
            }
        }

        [Column(Storage = "_Watched", DbType = "Bit NOT NULL")]
        public bool Watched
        {
            get
            {
                return this._Watched;
            }
            set
            {
                if (this._Watched != value)
                {
                    this.SendPropertyChanging();
                    this._Watched = value;
                    this.SendPropertyChanged("Watched");
                }
            }
        }

        [Column(Storage = "_Online", DbType = "Bit NOT NULL")]
        public bool Online
        {
            get
            {
                return this._Online;
            }
            set
            {
                if (this._Online != value)
                {
                    this.SendPropertyChanging();
                    this._Online = value;
                    this.SendPropertyChanged("Online");
                }
            }
        }

        [Column(Storage = "_RawMaterial", DbType = "Bit NOT NULL")]
        public bool RawMaterial
        {
            get
            {
                return this._RawMaterial;
            }
            set
            {
                if (this._RawMaterial != value)
                {
                    this.SendPropertyChanging();
                    this._RawMaterial = value;
                    this.SendPropertyChanged("RawMaterial");
                }
            }
        }

        /// <summary>
        /// Plain int column with the standard change-notifying setter.
        /// </summary>
        [Column(Storage = "_RecurringQty", DbType = "Int NOT NULL")]
        public int RecurringQty
        {
            get
            {
                return this._RecurringQty;
            }
            set
            {
                if (this._RecurringQty != value)
                {
                    this.SendPropertyChanging();
                    this._RecurringQty = value;
                    this.SendPropertyChanged("RecurringQty");
                }
            }
        }

        [Column(Storage = "_ValbeVanId", DbType = "Int NOT NULL")]
        public int ValbeVanId
        {
            get
            {
                return this._ValbeVanId;
            }
            set
            {
                if (this._ValbeVanId != value)
                {
                    this.SendPropertyChanging();
                    this._ValbeVanId = value;
                    this.SendPropertyChanged("ValbeVanId");
                }
            }
        }

        [Column(Storage = "_Produce", DbType = "Bit NOT NULL")]
        public bool Produce
        {
            get
            {
                return this._Produce;
            }
            set
            {
                if (this._Produce != value)
                {
                    this.SendPropertyChanging();
                    this._Produce = value;
                    this.SendPropertyChanged("Produce");
                }
            }
        }

        /// <summary>
        /// Nullable key to the brand. Null means no brand, and the setter is locked once Brand is
        /// loaded or assigned.
        /// </summary>
        [Column(Storage = "_BrandId", DbType = "Int")]
        public Nullable<int> BrandId
        {
            get
            {
                return this._BrandId;
            }
            set
            {
                // Uses the lifted comparison for Nullable<int>: null against null counts as equal,
                // so clearing an already empty key raises no events.
                if (this._BrandId != value)
                {
                    if (this._Brand.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._BrandId = value;
                    this.SendPropertyChanged("BrandId");
                }
            }
        }

        [Column(Storage = "_ValbeVanNum", DbType = "Int NOT NULL")]
        public int ValbeVanNum
        {
            get
            {
                return this._ValbeVanNum;
            }
            set
            {
                if (this._ValbeVanNum != value)
                {
                    this.SendPropertyChanging();
                    this._ValbeVanNum = value;
                    this.SendPropertyChanged("ValbeVanNum");
                }
            }
        }

        [Column(Storage = "_ValbeVanDen", DbType = "Int NOT NULL")]
        public int ValbeVanDen
        {
            get
            {
                return this._ValbeVanDen;
            }
            set
            {
                if (this._ValbeVanDen != value)
                {
                    this.SendPropertyChanging();
                    this._ValbeVanDen = value;
                    this.SendPropertyChanged("ValbeVanDen");
                }
            }
        }

        /// <summary>
        /// Child sets join ProductId on both sides.
        /// </summary>
        [Association(Name = "Product_PriceProfileProduct", Storage = "_PriceProfileProducts", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<PriceProfileProduct> PriceProfileProducts
        {
            get
            {
                return this._PriceProfileProducts;
            }
            set
            {
                // Assign copies the given items into the existing EntitySet instead of replacing
                // the field. The attach and detach callbacks set up in the constructor therefore
                // keep running for the new items.
                this._PriceProfileProducts.Assign(value);
            }
        }

        [Association(Name = "Product_SupplierProduct", Storage = "_SupplierProducts", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<SupplierProduct> SupplierProducts
        {
            get
            {
                return this._SupplierProducts;
            }
            set
            {
                this._SupplierProducts.Assign(value);
            }
        }

        [Association(Name = "Product_ProductLocation", Storage = "_ProductLocations", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<ProductLocation> ProductLocations
        {
            get
            {
                return this._ProductLocations;
            }
            set
            {
                this._ProductLocations.Assign(value);
            }
        }

        [Association(Name = "Product_PriceGroupItem", Storage = "_PriceGroupItems", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<PriceGroupItem> PriceGroupItems
        {
            get
            {
                return this._PriceGroupItems;
            }
            set
            {
                this._PriceGroupItems.Assign(value);
            }
        }

        [Association(Name = "Product_RefundItem", Storage = "_RefundItems", ThisKey = "ProductId", OtherKey = "ProductId")]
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

        [Association(Name = "Product_ServiceProduct", Storage = "_ServiceProducts", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<ServiceProduct> ServiceProducts
        {
            get
            {
                return this._ServiceProducts;
            }
            set
            {
                this._ServiceProducts.Assign(value);
            }
        }

        [Association(Name = "Product_StoreProduct", Storage = "_StoreProducts", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<StoreProduct> StoreProducts
        {
            get
            {
                return this._StoreProducts;
            }
            set
            {
                this._StoreProducts.Assign(value);
            }
        }

        [Association(Name = "Product_StoreRequest", Storage = "_StoreRequests", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<StoreRequest> StoreRequests
        {
            get
            {
                return this._StoreRequests;
            }
            set
            {
                this._StoreRequests.Assign(value);
            }
        }

        [Association(Name = "Product_StockCountItem", Storage = "_StockCountItems", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<StockCountItem> StockCountItems
        {
            get
            {
                return this._StockCountItems;
            }
            set
            {
                this._StockCountItems.Assign(value);
            }
        }

        /// <summary>
        /// Unlike the other sets, this joins ProductId to MaterialId. It holds the formula lines
        /// that use this product as a material, not the lines of the product's own formula.
        /// </summary>
        [Association(Name = "Product_ProductFormulaMaterial", Storage = "_ProductFormulaMaterials", ThisKey = "ProductId", OtherKey = "MaterialId")]
        public EntitySet<ProductFormulaMaterial> ProductFormulaMaterials
        {
            get
            {
                return this._ProductFormulaMaterials;
            }
            set
            {
                this._ProductFormulaMaterials.Assign(value);
            }
        }

        /// <summary>
        /// One-to-one link where the ProductFormula's Id equals this ProductId. Because
        /// IsForeignKey is false, the key lives on the formula side and this class has no column
        /// for it.
        /// </summary>
        [Association(Name = "Product_ProductFormula", Storage = "_ProductFormula", ThisKey = "ProductId", OtherKey = "Id", IsUnique = true, IsForeignKey = false)]
        public ProductFormula ProductFormula
        {
            get
            {
                return this._ProductFormula.Entity;
            }
            set
            {
                ProductFormula previousValue = this._ProductFormula.Entity;
                // Proceeds when the value differs, or when nothing has been loaded or assigned
                // yet. The first assignment is therefore recorded even when it equals the current
                // null.
                if ((previousValue != value) || (this._ProductFormula.HasLoadedOrAssignedValue == false))
                {
                    this.SendPropertyChanging();
                    // The old formula is cut loose before the new one is attached, and each side's
                    // Product is updated so both ends of the one-to-one link point at each other.
                    if (previousValue != null)
                    {
                        this._ProductFormula.Entity = null;
                        previousValue.Product = null;
                    }
                    this._ProductFormula.Entity = value;
                    if (value != null)
                    {
                        value.Product = this;
                    }
                    this.SendPropertyChanged("ProductFormula");
                }
            }
        }

        [Association(Name = "Product_WholeSale", Storage = "_WholeSales", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<WholeSale> WholeSales
        {
            get
            {
                return this._WholeSales;
            }
            set
            {
                this._WholeSales.Assign(value);
            }
        }

        [Association(Name = "Product_ProductTag", Storage = "_ProductTags", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<ProductTag> ProductTags
        {
            get
            {
                return this._ProductTags;
            }
            set
            {
                this._ProductTags.Assign(value);
            }
        }

        [Association(Name = "Product_RoomConsumable", Storage = "_RoomConsumables", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<RoomConsumable> RoomConsumables
        {
            get
            {
                return this._RoomConsumables;
            }
            set
            {
                this._RoomConsumables.Assign(value);
            }
        }

        [Association(Name = "Product_ProductionStock", Storage = "_ProductionStocks", ThisKey = "ProductId", OtherKey = "ProductId")]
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

        [Association(Name = "Product_OrderItem", Storage = "_OrderItems", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<OrderItem> OrderItems
        {
            get
            {
                return this._OrderItems;
            }
            set
            {
                this._OrderItems.Assign(value);
            }
        }

        [Association(Name = "Product_Price", Storage = "_Prices", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<Price> Prices
        {
            get
            {
                return this._Prices;
            }
            set
            {
                this._Prices.Assign(value);
            }
        }

        [Association(Name = "Product_Stock", Storage = "_Stocks", ThisKey = "ProductId", OtherKey = "ProductId")]
        public EntitySet<Stock> Stocks
        {
            get
            {
                return this._Stocks;
            }
            set
            {
                this._Stocks.Assign(value);
            }
        }

        /// <summary>
        /// Parent reference joined on BrandId. Assigning it moves this product from the old brand's
        /// Products set to the new one's and copies the brand's Id into BrandId.
        /// </summary>
        [Association(Name = "Brand_Product", Storage = "_Brand", ThisKey = "BrandId", OtherKey = "Id", IsForeignKey = true, DeleteRule = "SET NULL")]
        public Brand Brand
        {
            get
            {
                return this._Brand.Entity;
            }
            set
            {
                Brand previousValue = this._Brand.Entity;
                // Same entry test as ProductFormula: it also runs for an unchanged value while the
                // reference has never been loaded or assigned.
                if ((previousValue != value) || (this._Brand.HasLoadedOrAssignedValue == false))
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        // The reference is emptied before the old brand's set is told. If that
                        // removal sets this Brand back to null, this setter sees old and new both
                        // null, with a value already assigned, and returns at once.
                        this._Brand.Entity = null;
                        previousValue.Products.Remove(this);
                    }
                    this._Brand.Entity = value;
                    if (value != null)
                    {
                        value.Products.Add(this);
                        // Writes the field directly. The BrandId setter would throw here, because
                        // the reference now counts as assigned.
                        this._BrandId = value.Id;
                    }
                    else
                    {
                        // Clearing the brand leaves BrandId null, which the nullable column stores
                        // as NULL.
                        this._BrandId = default(Nullable<int>);
                    }
                    this.SendPropertyChanged("Brand");
                }
            }
        }

        /// <summary>
        /// Parent reference joined on CategoryId. It follows the same steps as Brand, except the
        /// key cannot be null.
        /// </summary>
        [Association(Name = "Category_Product", Storage = "_Category", ThisKey = "CategoryId", OtherKey = "CategoryId", IsForeignKey = true)]
        public Category Category
        {
            get
            {
                return this._Category.Entity;
            }
            set
            {
                Category previousValue = this._Category.Entity;
                if ((previousValue != value) || (this._Category.HasLoadedOrAssignedValue == false))
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._Category.Entity = null;
                        previousValue.Products.Remove(this);
                    }
                    this._Category.Entity = value;
                    if (value != null)
                    {
                        value.Products.Add(this);
                        // Copies the category's key so the column and the reference agree. As with
                        // Brand, the guarded CategoryId setter is bypassed.
                        this._CategoryId = value.CategoryId;
                    }
                    else
                    {
                        // Clearing resets CategoryId to 0, not null, because the column is an int
                        // NOT NULL. A product saved without a category carries key 0.
                        this._CategoryId = default(int);
                    }
                    this.SendPropertyChanged("Category");
                }
            }
        }

        /// <summary>
        /// Parent reference joined on ManufacturerId, using the same pattern as Category.
        /// </summary>
        [Association(Name = "Manufacturer_Product", Storage = "_Manufacturer", ThisKey = "ManufacturerId", OtherKey = "ManufacturerId", IsForeignKey = true)]
        public Manufacturer Manufacturer
        {
            get
            {
                return this._Manufacturer.Entity;
            }
            set
            {
                Manufacturer previousValue = this._Manufacturer.Entity;
                if ((previousValue != value) || (this._Manufacturer.HasLoadedOrAssignedValue == false))
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._Manufacturer.Entity = null;
                        previousValue.Products.Remove(this);
                    }
                    this._Manufacturer.Entity = value;
                    if (value != null)
                    {
                        value.Products.Add(this);
                        this._ManufacturerId = value.ManufacturerId;
                    }
                    else
                    {
                        // Clearing the manufacturer resets ManufacturerId to 0, the same as
                        // CategoryId.
                        this._ManufacturerId = default(int);
                    }
                    this.SendPropertyChanged("Manufacturer");
                }
            }
        }

        /// <summary>
        /// PropertyChanging always carries the shared empty-name args. PropertyChanged carries the
        /// name of the member that changed.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual, so a subclass can observe every pending change. With no subscriber it does
        /// nothing, and the setters still write.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Creates new args per call. The reference setters pass the reference name, such as
        /// "Brand", and not the key name, even though they also rewrite the key field.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs when an item is added to PriceProfileProducts. It announces a change on this
        /// product first, then points the child at this product so both sides agree. Such rows then
        /// show up in PriceItems and make HasPrices true.
        /// </summary>
        private void attach_PriceProfileProducts(PriceProfileProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        /// <summary>
        /// Runs when an item is removed from the set. Clearing the child's Product unlinks it; what
        /// happens to the child's key is left to the child's own setter.
        /// </summary>
        private void detach_PriceProfileProducts(PriceProfileProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        /// <summary>
        /// Pairs like this one repeat the same two steps for each child type: announce the change,
        /// then set or clear the child's Product.
        /// </summary>
        private void attach_SupplierProducts(SupplierProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_SupplierProducts(SupplierProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_ProductLocations(ProductLocation entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_ProductLocations(ProductLocation entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_PriceGroupItems(PriceGroupItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_PriceGroupItems(PriceGroupItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_RefundItems(RefundItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_RefundItems(RefundItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_ServiceProducts(ServiceProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_ServiceProducts(ServiceProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_StoreProducts(StoreProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_StoreProducts(StoreProduct entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_StoreRequests(StoreRequest entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_StoreRequests(StoreRequest entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_StockCountItems(StockCountItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_StockCountItems(StockCountItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        /// <summary>
        /// This set is joined on MaterialId, so the Product set here is the material the formula
        /// line consumes.
        /// </summary>
        private void attach_ProductFormulaMaterials(ProductFormulaMaterial entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_ProductFormulaMaterials(ProductFormulaMaterial entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        /// <summary>
        /// Adding a WholeSale through WholeSales puts it into the wholesale entries of PriceItems
        /// and makes HasPrices true.
        /// </summary>
        private void attach_WholeSales(WholeSale entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_WholeSales(WholeSale entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_ProductTags(ProductTag entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_ProductTags(ProductTag entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_RoomConsumables(RoomConsumable entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_RoomConsumables(RoomConsumable entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_ProductionStocks(ProductionStock entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_ProductionStocks(ProductionStock entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        private void attach_OrderItems(OrderItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_OrderItems(OrderItem entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        /// <summary>
        /// Adding a Price through Prices puts it among the BulkPrice entries of PriceItems and
        /// makes HasPrices true.
        /// </summary>
        private void attach_Prices(Price entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        /// <summary>
        /// After removal the Price no longer shows in PriceItems read through this product.
        /// HasPrices falls to false only if WholeSales and PriceProfileProducts are empty too.
        /// </summary>
        private void detach_Prices(Price entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }

        /// <summary>
        /// The last callback pair; like the others, it differs only in the child type it handles.
        /// </summary>
        private void attach_Stocks(Stock entity)
        {
            this.SendPropertyChanging();
            entity.Product = this;
        }

        private void detach_Stocks(Stock entity)
        {
            this.SendPropertyChanging();
            entity.Product = null;
        }
    }
}
