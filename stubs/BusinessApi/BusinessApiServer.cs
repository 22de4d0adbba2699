// Stands in for the business/licence/payment server (the hosts in Utils.BusinessURLs and Utils.PaymentURLs):
// every licence, subscription and limit request is refused, every payment is unpaid, lists are empty;
// a business's connection strings come from businesses.json beside the stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace BusinessApi
{
    public class BusinessApiServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Dictionary<string, string>> businesses;

        public BusinessApiServer(int port, string businessesFile = null)
        {
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            businessesFile = businessesFile ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "businesses.json");
            businesses = File.Exists(businessesFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(businessesFile))
                : new Dictionary<string, Dictionary<string, string>>();
        }

        public string BaseAddress { get; }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(ar);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return;
            }
            using (var reader = new StreamReader(context.Request.InputStream))
                reader.ReadToEnd();
            var path = context.Request.Url.AbsolutePath.TrimEnd('/');
            var (status, body) = Answer(context.Request.HttpMethod, path);
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = body.StartsWith("{") || body.StartsWith("[") || body.StartsWith("\"") ? "application/json" : "text/plain";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        (int, string) Answer(string method, string path)
        {
            // A business's connection strings (CloudString, WebString, StoreString).
            var connection = Regex.Match(path, @"/connection/([^/]+)$");
            if (connection.Success)
                return businesses.TryGetValue(Uri.UnescapeDataString(connection.Groups[1].Value), out var connections)
                    ? (200, Json(connections))
                    : (404, "Unknown business or route.");

            // Licence, subscription and limits: refused.
            if (Regex.IsMatch(path, @"/(limits|outlet/limits|outlet/license|subscription)/[^/]+(/[^/]+)?$"))
                return (403, "Refused: this business has no active licence or subscription.");

            // Payments answer in the ServiceResponse envelope the payment client reads.
            if (path.EndsWith("/payments/status") || path.EndsWith("/payments/download"))
                return (200, Json(new { success = true, message = "Payment not received", data = new { status = "pending" } }));
            if (path.EndsWith("/pay/terminal") || path.EndsWith("/pay/dynamic") || path.EndsWith("/payments/assign")
                || Regex.IsMatch(path, @"/payments/redirect/\d+$"))
                return (200, Json(new { success = false, message = "Payment not received", data = (object)null }));

            if (Regex.IsMatch(path, @"/(outlets/[^/]+|products|manufacturers|devices)$"))
                return (200, "[]");
            if (method == "POST" && (path.EndsWith("/send-receipt") || Regex.IsMatch(path, @"/outlet/update-backup/\d+$")))
                return (200, "");
            if (method == "HEAD" || path.Length == 0)
                return (200, "");
            return (404, "Unknown business or route.");
        }

        static string Json(object value) => JsonConvert.SerializeObject(value);
    }
}
