/*
 * Enumerations shared by the license models; several are stored or decoded by ordinal, so the
 * numeric value of each member is part of the encoded license format.
 */
namespace ValbeVan.Permit
{
    public enum LicenseStatus
    {
        ValidLicense,
        NotLicensed,
        InvalidLicense,
        ExpiredLicense,
        InvalidSystem,
        DateManipulated
    }

    /// <summary>
    /// Plans and DeploymentType are rebuilt from single digits of a license key in License, so
    /// inserting or reordering members changes how existing keys decode.
    /// </summary>
    public enum Plans
    {
        Trial,
        Lifetime,
        Annual,
        Monthly
    }

    public enum DeploymentType
    {
        Local,
        Cloud,
        Hybrid
    }

    /// <summary>
    /// Ordinals index the features array read by License.SetValidLicense.
    /// </summary>
    public enum ExtraFeatures
    {
        OnlineReporting,
        MultiOutlets,
        WebStore,
    }

    public enum PaymentServicePlans
    {
        Inactive,
        Max300,
        Max700,
        Over700,
    }

    public enum LicenseOption
    {
        Basic,
        SalesAndRefund,
        InventoryManagement,
        Accounting,
        CustomerReward,
        AdvanceInventory,
        Wholesales,
        PriceProfiles,
        PayrollAndAttendance,
        ProductionManagement,
        MedicalHistory,
        LaboratoryManagement,
        HospitalManagement,
        HotelManagement,
    }

    public enum PersistLicenseVersion
    {
        Version00,
        Version01,
        Version02
    }
}
