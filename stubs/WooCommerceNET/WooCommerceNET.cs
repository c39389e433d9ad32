// Stand-in for the WooCommerceNET library, which NuGet does not serve: only the members that SoluzioniWS calls.
// Every call is a real HTTP request to the shop's WooCommerce REST v3 API at the RestAPI url, JSON through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WooCommerceNET.WooCommerce.v2;

namespace WooCommerceNET
{
    public class RestAPI
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly string url;
        private readonly string key;
        private readonly string secret;

        public RestAPI(string url, string key, string secret)
        {
            this.url = url.TrimEnd('/') + "/";
            this.key = key;
            this.secret = secret;
        }

        // The jobs wait on these tasks from the form's thread: nothing here resumes on the caller's context.
        internal async Task<T> Send<T>(HttpMethod method, string endpoint, Dictionary<string, string> parms = null, object body = null)
        {
            var query = new Dictionary<string, string>(parms ?? new Dictionary<string, string>()) { ["consumer_key"] = key, ["consumer_secret"] = secret };
            var request = new HttpRequestMessage(method, url + endpoint + "?" + string.Join("&", query.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value))));
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json");
            using (var response = await Client.SendAsync(request).ConfigureAwait(false))
            {
                var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"WooCommerce {method} {endpoint}: {(int)response.StatusCode} {json}");
                return JsonConvert.DeserializeObject<T>(json);
            }
        }
    }
}

namespace WooCommerceNET.WooCommerce.v3
{
    public class WCObject
    {
        public WCObject(RestAPI api)
        {
            Category = new WCItem<ProductCategory>(api, "products/categories");
            Product = new WCProductItem(api);
            Customer = new WCItem<Customer>(api, "customers");
            Order = new WCItem<Order>(api, "orders");
        }

        public WCItem<ProductCategory> Category { get; }
        public WCProductItem Product { get; }
        public WCItem<Customer> Customer { get; }
        public WCItem<Order> Order { get; }
    }

    public class WCItem<T>
    {
        protected readonly RestAPI API;
        private readonly string endpoint;

        public WCItem(RestAPI api, string endpoint)
        {
            API = api;
            this.endpoint = endpoint;
        }

        public Task<List<T>> GetAll(Dictionary<string, string> parms = null) => API.Send<List<T>>(HttpMethod.Get, endpoint, parms);

        public Task<T> Get(int id) => API.Send<T>(HttpMethod.Get, endpoint + "/" + id);

        public Task<T> Update(int id, T item) => API.Send<T>(HttpMethod.Put, endpoint + "/" + id, null, item);
    }

    public class WCProductItem : WCItem<Product>
    {
        public WCProductItem(RestAPI api) : base(api, "products")
        {
            Variations = new WCVariationItem(api);
        }

        public WCVariationItem Variations { get; }
    }

    public class WCVariationItem
    {
        private readonly RestAPI api;

        public WCVariationItem(RestAPI api)
        {
            this.api = api;
        }

        private WCItem<Variation> Of(int? productId) => new WCItem<Variation>(api, "products/" + productId + "/variations");

        public Task<List<Variation>> GetAll(int? productId, Dictionary<string, string> parms = null) => Of(productId).GetAll(parms);

        public Task<Variation> Get(int id, int productId) => Of(productId).Get(id);

        public Task<Variation> Update(int id, Variation item, int productId) => Of(productId).Update(id, item);
    }

    public class ProductCategory
    {
        public int? id { get; set; }
        public string name { get; set; }
        public int? parent { get; set; }
    }

    public class ProductCategoryLine
    {
        public int? id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Only these fields are read from the shop's JSON, and Update sends back only these, with
    /// nulls left out; the library's Product carries many more.
    /// </summary>
    public class Product
    {
        public int? id { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public decimal? price { get; set; }
        public bool? manage_stock { get; set; }
        public int? stock_quantity { get; set; }
        public string stock_status { get; set; }
        public List<ProductCategoryLine> categories { get; set; }
        public List<int> variations { get; set; }
    }

    public class Variation
    {
        public int? id { get; set; }
        public decimal? price { get; set; }
        public int? stock_quantity { get; set; }
        public string stock_status { get; set; }
        public List<VariationAttribute> attributes { get; set; }
    }

    public class VariationAttribute
    {
        public string option { get; set; }
    }

    public class Customer
    {
        public int? id { get; set; }
        public string email { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public OrderBilling billing { get; set; }
        public List<OrderMeta> meta_data { get; set; }
    }

    /// <summary>
    /// As with Product, fields of the shop's order not listed here are dropped when the JSON is
    /// read, unlike the library's fuller Order.
    /// </summary>
    public class Order
    {
        public int? id { get; set; }
        public string number { get; set; }
        public string status { get; set; }
        public DateTime? date_created { get; set; }
        public decimal? discount_total { get; set; }
        public decimal? total { get; set; }
        public decimal? total_tax { get; set; }
        public int? customer_id { get; set; }
        public OrderBilling billing { get; set; }
        public List<OrderMeta> meta_data { get; set; }
        public List<OrderLineItem> line_items { get; set; }
    }
}

namespace WooCommerceNET.WooCommerce.v2
{
    public class OrderLineItem
    {
        public int? id { get; set; }
        public string name { get; set; }
        public int? product_id { get; set; }
        public decimal? quantity { get; set; }
        public decimal? subtotal { get; set; }
        public decimal? price { get; set; }
    }

    public class OrderBilling
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string company { get; set; }
        public string address_1 { get; set; }
        public string address_2 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postcode { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
    }

    public class OrderMeta
    {
        public string key { get; set; }
        public object value { get; set; }
    }
}
