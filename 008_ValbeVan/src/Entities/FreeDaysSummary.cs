/*
 * Holds one row of a database view that gives each staff member's name, total credit, total debit
 * and balance, read through LINQ to SQL. Unlike the table entities it raises no change events and
 * declares no primary key. Each setter only stores a value that differs from the current one.
 */
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_FreeDaysSummary")]
    public class FreeDaysSummary
    {
        private int _StaffId;
        private string _FullName;
        /// <summary>
        /// TotalCredit and Balance are nullable to match their view columns, so a missing value
        /// comes back as null rather than zero; TotalDebit is declared not null.
        /// </summary>
        private int? _TotalCredit;
        private int _TotalDebit;
        private int? _Balance;

        [Column(Storage = "_StaffId", DbType = "Int NOT NULL")]
        public int StaffId
        {
            get => _StaffId;
            set
            {
                if (_StaffId != value)
                {
                    _StaffId = value;
                }
            }
        }

        /// <summary>
        /// Up to 101 characters and nullable, so FullName can be null.
        /// </summary>
        [Column(Storage = "_FullName", DbType = "VarChar(101)")]
        public string FullName
        {
            get => _FullName;
            set
            {
                if (_FullName != value)
                {
                    _FullName = value;
                }
            }
        }

        [Column(Storage = "_TotalCredit", DbType = "Int")]
        public int? TotalCredit
        {
            get => _TotalCredit;
            set
            {
                if (_TotalCredit != value)
                {
                    _TotalCredit = value;
                }
            }
        }

        [Column(Storage = "_TotalDebit", DbType = "Int NOT NULL")]
        public int TotalDebit
        {
            get => _TotalDebit;
            set
            {
                if (_TotalDebit != value)
                {
                    _TotalDebit = value;
                }
            }
        }

        [Column(Storage = "_Balance", DbType = "Int")]
        public int? Balance
        {
            get => _Balance;
            set
            {
                if (_Balance != value)
                {
                    _Balance = value;
                }
            }
        }
    }
}
