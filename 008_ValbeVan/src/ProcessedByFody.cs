/// <summary>
/// Two string constants recording the Fody and Realm weaver versions.
/// </summary>
internal class ProcessedByFody
{
    internal const string FodyVersion = "2.0.6";
    internal const string RealmWeaver = "1.4.0.0";
}
