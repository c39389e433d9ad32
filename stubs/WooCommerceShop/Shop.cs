// Stand-in for the WooCommerce shop: a small HTTP server that answers the WooCommerce REST v3 requests that
// SoluzioniWS sends through WooCommerceNET, from a JSON data file (shop.json) loaded at start. Each key of the file
// is a list's path (products, products/21/variations, ...); updates are kept in memory while it runs.
// Usage: mono WooCommerceShop.exe http://127.0.0.1:8085/wp-json/wc/v3/ shop.json
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WooCommerceShop
{
    public static class Shop
    {
        public static void Main(string[] args)
        {
            Start(args[0], args[1]);
            Console.WriteLine("WooCommerce shop stand-in on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix, string file)
        {
            var data = JObject.Parse(File.ReadAllText(file));
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        lock (data)
                            Answer(context, data, new Uri(prefix).AbsolutePath);
                    }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, JObject data, string root)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Substring(root.Length).Trim('/');
            var query = request.QueryString;
            JToken answer = null;
            if (data[path] is JArray list)
            {
                var items = list.AsEnumerable();
                if (query["status"] != null)
                    items = items.Where(i => (string)i["status"] == query["status"]);
                if (query["after"] != null)
                    items = items.Where(i => (DateTime)i["date_created"] > DateTime.Parse(query["after"], CultureInfo.InvariantCulture));
                int perPage = int.Parse(query["per_page"] ?? "10"), page = int.Parse(query["page"] ?? "1");
                // Items come in the file's order, whereas WooCommerce sorts lists by creation
                // date, newest first, by default; orderby, order and every filter but status and
                // after are ignored here.
                answer = new JArray(items.Skip((page - 1) * perPage).Take(perPage));
            }
            else if (path.Contains('/'))
            {
                var cut = path.LastIndexOf('/');
                answer = (data[path.Substring(0, cut)] as JArray)?.FirstOrDefault(i => (string)i["id"] == path.Substring(cut + 1));
                if (answer != null && request.HttpMethod == "PUT")
                    using (var body = new StreamReader(request.InputStream))
                        ((JObject)answer).Merge(JObject.Parse(body.ReadToEnd()), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            }
            var bytes = Encoding.UTF8.GetBytes(answer?.ToString(Formatting.None) ?? "{\"code\":\"woocommerce_rest_invalid_id\"}");
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
