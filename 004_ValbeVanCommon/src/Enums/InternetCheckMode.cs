namespace ValbeVan.Common.Enums
{
    public enum InternetCheckMode
    {
        Auto,
        AlwaysProxy,
        NoCheck,
        ForceProxy,
        AlwaysUseProxy,
        Force,
        ForcedProxy
    }
}
