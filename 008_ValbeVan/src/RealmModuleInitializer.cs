using Realms.Schema;

internal class RealmModuleInitializer
{
    // Run when the assembly loads, as Fody's module initializer did.
    [System.Runtime.CompilerServices.ModuleInitializer]
    public static void Initialize()
    {
        // Registers StoreDetails as the only type in the default Realm schema.
        RealmSchema.AddDefaultTypes(new[] { typeof(ValbeVan.Models.StoreDetails)});
    }
}
