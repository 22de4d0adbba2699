/*
 * Appends each string of a list to the builder as its own line, in list order.
 */
namespace ValbeVan.Sync;

using System.Text;

public static class StringBuilderExtension
{
    public static void Append(this StringBuilder sb, List<string> strings)
    {
        strings.ForEach(x =>
        {
            sb.AppendLine(x);
        });
    }
}
