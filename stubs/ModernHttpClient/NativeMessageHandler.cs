// Stands in for ModernHttpClient (NativeMessageHandler): hands requests on to the framework's HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
