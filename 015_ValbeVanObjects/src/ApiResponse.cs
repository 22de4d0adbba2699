/*
 * Generic envelope that pairs returned data with a message, a success flag and an HTTP status
 * code.
 */
namespace ValbeVan.Objects
{
    using System.Net;

    public class ApiResponse<T>
    {
        public T Data { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
    }
}
