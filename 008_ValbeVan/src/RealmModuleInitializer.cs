using Realms.Schema;

internal class RealmModuleInitializer
{
    public static void Initialize()
    {
        // Registers StoreDetails as the only type in the default Realm schema.
        RealmSchema.AddDefaultTypes(new[] { typeof(ValbeVan.Models.StoreDetails)});
    }
}
