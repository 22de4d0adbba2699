/*
 * Maps a row of dbo.Premiums for LINQ to SQL, with two child collections, StaffPremiums and
 * WagePremiums, both joined on PremiumId. Adding to or removing from either set runs a callback
 * that raises PropertyChanging on this premium and sets or clears the child's Premium reference.
 * Description, TypeId and PremiumId raise change events around each write, while IsTaxable and
 * IsPensionable are auto-properties that raise none.
 */
namespace ValbeVan.Entities
{
	using System;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System.Data.SqlClient;
	using System.Data.Linq.SqlClient;
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Premiums")]
	public class Premium : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private int _PremiumId;
		private string _Description;
		private int _TypeId;
		private EntitySet<StaffPremium> _StaffPremiums;
		private EntitySet<WagePremium> _WagePremiums;

		/// <summary>
		/// Displays as Description, a required string of up to 30 characters.
		/// </summary>
		public override string ToString() => this.Description;

        /// <summary>
        /// Wires each set to its attach and detach callbacks before any items can be added.
        /// </summary>
        public Premium()
		{
			this._StaffPremiums = new EntitySet<StaffPremium>(new Action<StaffPremium>(this.attach_StaffPremiums), new Action<StaffPremium>(this.detach_StaffPremiums));
			this._WagePremiums = new EntitySet<WagePremium>(new Action<WagePremium>(this.attach_WagePremiums), new Action<WagePremium>(this.detach_WagePremiums));
		}
		
		/// <summary>
		/// The primary key. No reference depends on it here, so unlike PayrollStaff.StaffId there
		/// is no guard against changing it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PremiumId", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int PremiumId
		{
			get {
				return this._PremiumId;
			}
			set {
				if ((this._PremiumId != value))
				{
					this.SendPropertyChanging();
					this._PremiumId = value;
					this.SendPropertyChanged("PremiumId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="VarChar(30) NOT NULL", CanBeNull=false)]
		public string Description
		{
			get {
				return this._Description;
			}
			set {
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		/// <summary>
		/// A plain required int with no association declared in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeId", DbType="Int NOT NULL")]
		public int TypeId
		{
			get {
				return this._TypeId;
			}
			set {
				if ((this._TypeId != value))
				{
					this.SendPropertyChanging();
					this._TypeId = value;
					this.SendPropertyChanged("TypeId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Premium_StaffPremium", Storage="_StaffPremiums", ThisKey="PremiumId", OtherKey="PremiumId")]
		public EntitySet<StaffPremium> StaffPremiums
		{
			get => this._StaffPremiums;
			// Assign fills the existing set, so the callbacks wired in the constructor stay
			// attached.
			set => this._StaffPremiums.Assign(value);
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Premium_WagePremium", Storage="_WagePremiums", ThisKey="PremiumId", OtherKey="PremiumId")]
		public EntitySet<WagePremium> WagePremiums
		{
			get => this._WagePremiums;
			set => this._WagePremiums.Assign(value);
		}
		
		/// <summary>
		/// Has no Storage, so LINQ to SQL reads and writes through the property itself.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Bit NOT NULL")]
		public bool IsTaxable { get; set; }

		[global::System.Data.Linq.Mapping.ColumnAttribute(DbType="Bit NOT NULL")]
		public bool IsPensionable { get; set; }

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a StaffPremium is added to StaffPremiums and points the child back at this
		/// premium.
		/// </summary>
		private void attach_StaffPremiums(StaffPremium entity)
		{
			this.SendPropertyChanging();
			entity.Premium = this;
		}
		
		/// <summary>
		/// Runs on removal and clears the child's Premium reference.
		/// </summary>
		private void detach_StaffPremiums(StaffPremium entity)
		{
			this.SendPropertyChanging();
			entity.Premium = null;
		}
		
		/// <summary>
		/// Same pair as for StaffPremiums, for WagePremiums.
		/// </summary>
		private void attach_WagePremiums(WagePremium entity)
		{
			this.SendPropertyChanging();
			entity.Premium = this;
		}
		
		private void detach_WagePremiums(WagePremium entity)
		{
			this.SendPropertyChanging();
			entity.Premium = null;
		}

        /// <summary>
        /// One shared args object with an empty property name, created before any instance, so
        /// SendPropertyChanging never sees it unset.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	}
}
