/*
 * Checks the id helpers, text cleaning, order status mapping and shop paging without the database
 * or shop that Fixture builds. Ids use a comma decimal separator, so each fact runs under the
 * it-IT culture that the constructor sets on the test thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoluzioniWS.Service;
using Xunit;

namespace SoluzioniWS.Tests
{
    // The rules of SoluzioniUtil, DocumentoService and WooCommerceHelper, in the culture that Program.Main sets.
    public class RulesTests
    {
        /// <summary>
        /// xUnit creates a new instance for each fact, so every fact gets this culture.
        /// </summary>
        public RulesTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("it-IT");
        }

        [Fact]
        public void IdsAreWrittenAndReadInTheItalianCulture_CreaIDGivesDistinctOnes()
        {
            // Ids are written with four decimals and a comma, from int, decimal and nullable int
            // alike.
            Assert.Equal(("12,0000", "12,5000", "12,0000"), (12.ToId(), 12.5m.ToId(), ((int?)12).ToId()));
            // "12.5" becomes "12,5" without padding, a zero id becomes null, and an empty string
            // stays empty.
            Assert.Equal(("12,5", (string)null, ""), ("12.5".ToId(), "0,0000".ToId(), "".ToId()));
            Assert.Equal((12.5m, 0m, 31), ("12.5".FromId(), ((string)null).FromId(), "31,0000".ToInt()));

            // 150 ids made in a row must all differ and be whole numbers in id form.
            var ids = Enumerable.Range(0, 150).Select(i => SoluzioniUtil.CreaID(0)).ToList();

            Assert.Equal(150, ids.Distinct().Count());
            Assert.All(ids, id => Assert.EndsWith(",0000", id));
        }

        [Fact]
        public void PulisciString_RemovesTheConfiguredSentencesAndWhatWooCommerceRefuses()
        {
            // The pipe separates the sentences to remove.
            Fixture.SetConfig("EliminaDescrizioni", " - OFFERTA| (ultimi pezzi)");

            Assert.Equal("Caff 12 - 1 kg ", SoluzioniUtil.PulisciString("Caffè €12 * 1 kg - OFFERTA (ultimi pezzi)"));
            // Cleaning removes the refused characters before the text is cut to 7 characters.
            Assert.Equal("Caff 12", SoluzioniUtil.TruncPulisci("Caffè €12 * 1 kg", 7));
        }

        [Fact]
        public void TheOrderStatusGivesStatoAndChiuso()
        {
            var status = new[] { "completed", "on-hold", "cancelled", "processing", "pending" };

            Assert.Equal(new[] { "N", "N", "X", "F", "S" }, status.Select(DocumentoService.GetStato));
            Assert.Equal(new[] { true, false, true, false, false }, status.Select(DocumentoService.GetChiuso));
        }

        [Fact]
        public void ReadAllData_ReadsPagesOf100UntilOneIsShortOrEmpty()
        {
            var asked = new List<Dictionary<string, string>>();
            // shop(count) serves the integers 0 to count-1 one page at a time, using the page and
            // per_page values of each request.
            Func<int, Func<Dictionary<string, string>, Task<List<int>>>> shop = count => p =>
            {
                asked.Add(p);
                return Task.FromResult(Enumerable.Range(0, count).Skip((int.Parse(p["page"]) - 1) * int.Parse(p["per_page"])).Take(int.Parse(p["per_page"])).ToList());
            };

            // 230 items take three requests of 100, and the caller's status filter is sent with
            // each one.
            Assert.Equal(Enumerable.Range(0, 230), WooCommerceHelper.ReadAllData(shop(230), new Dictionary<string, string> { { "status", "publish" } }));
            Assert.Equal(new[] { ("1", "100", "publish"), ("2", "100", "publish"), ("3", "100", "publish") }, asked.Select(p => (p["page"], p["per_page"], p["status"])));

            asked.Clear();
            // 200 items fill two pages exactly, so a third, empty page ends the reading.
            Assert.Equal(200, WooCommerceHelper.ReadAllData(shop(200)).Count);
            Assert.Equal(3, asked.Count);
            Assert.Empty(WooCommerceHelper.ReadAllData(shop(0)));
        }
    }
}
