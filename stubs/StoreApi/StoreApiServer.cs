// Stands in for the store app API (ALVEZOAppAPI/GetStoreDetails): answers from the store profiles in stores.json.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StoreApi
{
    public class StoreApiServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataFile;

        public StoreApiServer(int port, string dataFile)
        {
            this.dataFile = dataFile;
            BaseAddress = "http://127.0.0.1:" + port + "/api/";
            listener.Prefixes.Add(BaseAddress);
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
            var response = context.Response;
            if (!context.Request.Url.AbsolutePath.EndsWith("/ALVEZOAppAPI/GetStoreDetails", StringComparison.OrdinalIgnoreCase))
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            var storeId = context.Request.QueryString["storeid"];
            int.TryParse(context.Request.QueryString["versionId"], out var versionId);
            var profile = JArray.Parse(File.ReadAllText(dataFile))
                .FirstOrDefault(p => (string)p["store_id"] == storeId);
            if (profile == null)
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            // A profile is sent only when it is newer than the version the app holds.
            var update = (int)profile["version"] > versionId;
            var body = JsonConvert.SerializeObject(new { valbeVan = update ? profile : null, update });
            var bytes = Encoding.UTF8.GetBytes(body);
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
