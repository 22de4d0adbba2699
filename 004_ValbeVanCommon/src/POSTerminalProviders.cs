/*
 * Numbers None and six terminal providers 0 to 6; the later members are aliases of those values,
 * so either name compares, casts and parses to the same value.
 */
namespace ValbeVan.Common
{
    public enum POSTerminalProviders
    {
        None = 0,
        Evlator = 1,
        UnifiedPaymentVerifone = 2,
        UnifiedPaymentBitel = 3,
        GlobalAccelerexNexgo = 4,
        MoniePoint = 5,
        HydrogenPayTcp = 6,
        Local = None,
        NONE = None,
        EvlatorPOS = Evlator,
        Verifone = UnifiedPaymentVerifone,
        Bitel = UnifiedPaymentBitel,
        GAGlobal = GlobalAccelerexNexgo,
        GAAccelerex = GlobalAccelerexNexgo,
        HydrogenPay = HydrogenPayTcp
    }
}
