/*
 * Holds the database object names as string constants, so code can refer to tables and views by
 * name instead of repeating literals. Tables lists nine base tables, and Views lists their
 * vw_-prefixed views.
 */
namespace ValbeVan
{
    public static class DB
    {
        public static class Tables
        {
            public const string Products = "Products";
            public const string Manufacturers = "Manufacturers";
            public const string Categories = "Categories";
            public const string Departments = "Departments";
            public const string Services = "Services";
            public const string Customers = "Customers";
            public const string Guests = "Guests";
            public const string Patients = "Patients";
            public const string Consultations = "Consultations";
        }

        public static class Views
        {
            public const string Products = "vw_Products";
            public const string Manufacturers = "vw_Manufacturers";
            public const string Categories = "vw_Categories";
            public const string Departments = "vw_Departments";
            public const string Services = "vw_Services";
            public const string Customers = "vw_Customers";
            public const string Guests = "vw_Guests";
            public const string Patients = "vw_Patients";
            public const string Consultations = "vw_Consultations";
            /// <summary>
            /// ProductLogs exists only as a view, because Tables has no matching base-table entry.
            /// </summary>
            public const string ProductLogs = "vw_ProductLogs";
        }
    }
}
