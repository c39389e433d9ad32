using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using SoluzioniWS;
using SoluzioniWS.Service;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoluzioniWS.Tests
{
    // Each test starts as the program does, on a database created fresh from stubs/Access/Soluzioni.sql and the
    // shop stand-in started fresh from stubs/WooCommerceShop/shop.json, its orders moved as many days as today is
    // past the day the data was written, so that they keep their place in this month, this year and last year.
    public abstract class Fixture
    {
        private static HttpListener shop;
        protected readonly List<string> Log = new List<string>();
        protected readonly List<JToken> ShopOrders;
        protected readonly WCObject Wc;

        protected Fixture()
        {
            var culture = CultureInfo.CreateSpecificCulture("it-IT");
            // The expected ids, as "15,0000", use the Italian decimal comma, so this thread and
            // every later one must run in it-IT.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
            // The relative file names below resolve against the test output folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            DapperHelper.Init();

            // Each test gets a new database; a missing file is no error.
            File.Delete("Soluzioni.test.db");
            using (var db = new SqliteConnection("Data Source=Soluzioni.test.db"))
            {
                db.Open();
                new SqliteCommand(File.ReadAllText("Soluzioni.sql"), db).ExecuteNonQuery();
            }

            var data = JObject.Parse(File.ReadAllText("shop.json"));
            ShopOrders = data["orders"].ToList();
            foreach (var order in ShopOrders)
                order["date_created"] = ((DateTime)order["date_created"]).AddDays((DateTime.Today - new DateTime(2026, 12, 10)).Days);
            StartShop(data);
            Wc = new WCObject(new RestAPI(ConfigurationManager.AppSettings["ApiUrl"], "ck_test", "cs_test"));

            // Settings set by SetConfig last for the whole process, so each test sets them back.
            SetConfig("AttivaSincroDisponibilita", "0");
            SetConfig("EliminaDescrizioni", "");
            // The cache is static and would still hold the last test's rows.
            SoluzioniDatabase.FlushCache();
            SoluzioniUtil.WriteLine = Log.Add;
        }

        protected static void StartShop(JObject data)
        {
            // The shop serves from this file, so a test's changes to the data are written out
            // first.
            File.WriteAllText("shop.test.json", data.ToString());
            // The listener of the previous test is closed, so the new one can take the same
            // ApiUrl.
            shop?.Close();
            shop = WooCommerceShop.Shop.Start(ConfigurationManager.AppSettings["ApiUrl"], "shop.test.json");
        }

        // The program reads its settings at each call; Mono builds AppSettings anew each time from the configuration it keeps.
        internal static void SetConfig(string key, string value)
        {
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            // The key must already be in the configuration: a missing key gives null here, and the
            // assignment throws.
            config.AppSettings.Settings[key].Value = value;
        }

        protected static List<T> Db<T>(string from) => DapperHelper.Query<T>("SELECT * FROM " + from).ToList();

        // The ids that SyncOrdini imports from a start date: the shop's orders after it, but the one whose customer
        // the shop's customer list lacks (5).
        protected string[] OrdersAfter(DateTime start) => ShopOrders
            .Where(o => (DateTime)o["date_created"] > start && (int)o["customer_id"] != 5)
            .Select(o => ((int)o["id"]).ToId()).OrderBy(id => id).ToArray();
    }
}
