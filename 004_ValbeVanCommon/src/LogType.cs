/*
 * Three log levels as short codes: Inf 0, Wrn 1, Err 2.
 */
namespace ValbeVan.Common
{
    public enum LogType
    {
        Inf = 0,
        Wrn = 1,
        Err = 2
    }
}
