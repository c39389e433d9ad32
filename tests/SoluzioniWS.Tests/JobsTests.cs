/*
 * Runs each job from the fresh Fixture state and checks the rows, log lines and shop quantities it
 * leaves. Facts that import orders or load stock run the product and customer syncs first when the
 * expected rows depend on them. The order-window facts compare SyncOrdini with OrdersAfter. That
 * helper filters the shop's orders, already shifted by the Fixture, by date, and drops the order
 * whose customer is missing from the customer list.
 */
using System;
using System.Data;
using System.Linq;
using SoluzioniWS.Models;
using SoluzioniWS.Service;
using WooCommerceNET.WooCommerce.v3;
using Xunit;

namespace SoluzioniWS.Tests
{
    // One test for each button of Form1, through the call that its handler makes (shared/JOBS.md).
    public class JobsTests : Fixture
    {
        [Fact]
        public void Categorie_InsertsTheShopsCategoriesWithTheirParent()
        {
            // Parents come before their children in the result, so 16 can point to 15.
            var categorie = SyncSoluzioniService.SyncCategorie();

            Assert.Equal(new[] { ("15,0000", "Abbigliamento", null), ("16,0000", "Magliette", "15,0000"), ("17,0000", "Accessori", (string)null) },
                categorie.Select(c => (c.IDCategoria, c.Categoria, c.IDCategoriaPadre)));
            Assert.Contains("\tINSERT: 16,0000 Magliette", Log);
        }

        [Fact]
        public void Prodotti_InsertsEachProductFromTheModelWithItsPriceAndCategories()
        {
            // The result starts with model product 1,0000, followed by the shop's products in id
            // order.
            var prodotti = SyncSoluzioniService.SyncProdotti().ToList();

            Assert.Equal(new[] { "1,0000", "21,0000", "22,0000", "23,0000", "24,0000", "25,0000" }, prodotti.Select(p => p.IDProdotto));
            var cappellino = prodotti[2];
            // The shop id becomes CodiceProdotto as plain text, while the IVA, unit and supplier
            // ids are 1,0000. Interrotto is "N" and Importato is 1.
            Assert.Equal(("Cappellino", "22", "1,0000", "1,0000", "1,0000", "N", (short)1),
                (cappellino.Prodotto, cappellino.CodiceProdotto, cappellino.IDIVA, cappellino.IDUnitaDiMisura, cappellino.IDFornitore, cappellino.Interrotto, cappellino.Importato));
            // The shop price is written to list 2,0000.
            Assert.Equal(12.5, Db<TablePrezziListino>("PrezziListino WHERE IDListino='2,0000' AND IDProdotto='22,0000'").Single().Prezzo);
            // Product 21 is linked to 16 as its main category and to 15 as a secondary one.
            Assert.Equal(new[] { ("16,0000", true), ("15,0000", false) },
                Db<TableMultiCategoria>("Multicategoria WHERE IDProdotto='21,0000'").Select(m => (m.IDCategoria, m.Principale)));
        }

        [Fact]
        public void Clienti_InsertsEachNewCustomerFromTheModel()
        {
            var clienti = SyncSoluzioniService.SyncAnagrafica().ToList();

            // Model customer 1,0000 comes first, then the shop's customers 2 to 4.
            Assert.Equal(new[] { "1,0000", "2,0000", "3,0000", "4,0000" }, clienti.Select(c => c.IDANAGRAFICA));
            var bianchi = clienti[2];
            Assert.Equal(("3", "Bianchi Srl", "Bianchi Anna", "Via Dante 12", "Bologna", "BO", "40121", "051 765432", "anna@bianchi.example.com"),
                (bianchi.CODICE, bianchi.RAGIONESOCIALE, bianchi.NOMECONTATTO, bianchi.INDIRIZZO, bianchi.CITTA, bianchi.PROVINCIA, bianchi.CAP, bianchi.TELEFONO, bianchi.EMAIL));
            // Company, payment, price list, customer type and default recipient are the same fixed
            // values for each inserted customer.
            Assert.Equal(("1,0000", "1,0000", "2,0000", "S", true), (bianchi.IDSOCIETACONTABILITA, bianchi.IDPAGAMENTO, bianchi.IDLISTINO, bianchi.TIPOCLIENTE, bianchi.DestinatarioDefault));
        }

        [Fact]
        public void Ordini_ImportsEachOrderWithItsLinesAndTheCustomersSpese()
        {
            SyncSoluzioniService.SyncProdotti();
            SyncSoluzioniService.SyncAnagrafica();

            var ordini = SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1));

            // Order 103 is missing because its customer 5 is not in ANAGRAFICA.
            Assert.Equal(new[] { "101,0000", "102,0000", "104,0000", "105,0000", "106,0000" }, ordini);
            var ordine = Db<TableDocumenti>("Documenti WHERE IDDocumento='101,0000'").Single();
            // The shop id becomes NumeroDocumento and the year comes from the order date. Note
            // keeps the shop status, and Stato F is GetStato's value for "processing".
            Assert.Equal(("1,0000", 101, ((DateTime)ShopOrders[0]["date_created"]).Year, "F", false, "processing"), (ordine.IDTipoDocumento, ordine.NumeroDocumento, ordine.Anno, ordine.Stato, ordine.Chiuso, ordine.Note));
            // The taxable 44.9 is the sum of the two lines, 25.0 + 19.9, and the total 54.78 is
            // 44.9 + 9.88 of IVA.
            Assert.Equal((54.78, 9.88, 44.9, 0.0), (ordine.TotaleBolla, ordine.TotaleIVA, ordine.TotaleImponibile, ordine.TotaleSconto));
            Assert.Equal(("2,0000", "2,0000", "1,0000"), (ordine.IDAnagrafica, ordine.IDListino, ordine.IDPagamento));
            Assert.Equal(new[] { ("22,0000", 2.0, 12.5, 25.0), ("21,0000", 1.0, 19.9, 19.9) },
                Db<TableRigheDocumento>("RigheDocumento WHERE IDDocumento='101,0000'").Select(r => (r.IDProdotto, r.Quantita, r.PrezzoUnitario, r.ImportoRiga)));
            // Customer 2's order gets one spesa of 5.9 under IDSpesa 1,0000.
            Assert.Equal(("1,0000", 5.9), Db<TableSpeseDocumento>("SpeseDocumento WHERE IDDocumento='101,0000'").Select(s => (s.IDSpesa, s.ImportoSpesa)).Single());
        }

        [Fact]
        public void SincronizzaUltimoAnno_ImportsTheOrdersFromTheFirstOfJanuary()
        {
            SyncSoluzioniService.SyncAnagrafica();

            // "Y" gives January 1 of the current year.
            var start = DocumentoService.GetLastOrder("Y");

            Assert.Equal(new DateTime(DateTime.Today.Year, 1, 1), start);
            // Both sides are sorted so the comparison does not depend on the order in which
            // SyncOrdini imports.
            Assert.Equal(OrdersAfter(start), SyncSoluzioniService.SyncOrdini(start).OrderBy(id => id));
        }

        [Fact]
        public void SincronizzaUltimoMese_ImportsTheOrdersFromTheFirstOfTheMonth()
        {
            SyncSoluzioniService.SyncAnagrafica();

            // "M" gives the first day of the current month.
            var start = DocumentoService.GetLastOrder("M");

            Assert.Equal(new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1), start);
            Assert.Equal(OrdersAfter(start), SyncSoluzioniService.SyncOrdini(start).OrderBy(id => id));
        }

        [Fact]
        public void SincronizzaSoloUltimi_StartsFromTheDayOfTheNewestOrderDocument()
        {
            // With no order documents yet, an empty mode falls back to January 1 of the current
            // year.
            Assert.Equal(new DateTime(DateTime.Today.Year, 1, 1), DocumentoService.GetLastOrder(""));
            SyncSoluzioniService.SyncAnagrafica();
            SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1));

            var start = DocumentoService.GetLastOrder("");

            // Afterwards the start is the date of the newest imported order. Order 103 is excluded
            // because it was not imported.
            Assert.Equal(ShopOrders.Where(o => (int)o["id"] != 103).Max(o => (DateTime)o["date_created"]).Date, start);
            // Starting from that day imports nothing new; order 105 falls in the window and is
            // skipped as already present.
            Assert.Empty(SyncSoluzioniService.SyncOrdini(start));
            Assert.Contains(Log, l => l.StartsWith("\tORDINE SKIP: 105,0000"));
        }

        [Fact]
        public void ControlloMagazzino_RecordsTheShopsStockAndOnlyLogsTheDifferencesWhenSyncIsOff()
        {
            SyncSoluzioniService.ImportMovimentoMagazzinoProdotti(SoluzioniUtil.GetIdCarico());
            Wc.Product.Variations.Update(32, new Variation { stock_quantity = 1 }, 21).Wait();

            // With sync off, the one difference (variation 32) is counted and logged but not
            // written to the shop.
            Assert.Equal(1, SyncSoluzioniService.ExportEsistenzaProdotti());

            Assert.Contains("*** DEBUG Q.TA': 32,0000 WEB:1 SOLUZ: 6 - Maglietta Logo - Blu [VARIANTE]", Log);
            Assert.Equal(1, Wc.Product.Variations.Get(32, 21).Result.stock_quantity);
            var registrazione = Db<TableDocumenti>("Documenti WHERE IDCausale='2,0000'").Single();
            // The recording is document type 2,0000 under causale 2,0000, numbered 2 after the
            // load's number 1, with one row for each of the 6 items.
            Assert.Equal(("2,0000", 2), (registrazione.IDTipoDocumento, registrazione.NumeroDocumento));
            Assert.Equal(6, Db<TableRigheDocumento>($"RigheDocumento WHERE IDDocumento='{registrazione.IDDocumento}'").Count);
        }

        [Fact]
        public void CaricoIniziale_LoadsTheStockWithTheOpenOrdersIntoAWarehouseDocument()
        {
            SyncSoluzioniService.SyncProdotti();
            SyncSoluzioniService.SyncAnagrafica();
            SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1));

            // Esistenza in the result is the shop stock, while the document rows add the
            // quantities in open orders.
            var carico = SyncSoluzioniService.ImportMovimentoMagazzinoProdotti(SoluzioniUtil.GetIdCarico());

            Assert.Equal(new[] { ("22,0000", "Cappellino", 5.0), ("32,0000", "Maglietta Logo - Blu", 6.0), ("31,0000", "Maglietta Logo - Rossa", 4.0) },
                carico.Select(p => (p.IDProdotto, p.Prodotto, p.Esistenza)));
            var documento = Db<TableDocumenti>("Documenti WHERE IDTipoDocumento='2,0000'").Single();
            // The load uses causale 1,0000 and is document number 1 of the current year.
            Assert.Equal(("1,0000", DateTime.Today.Year, 1), (documento.IDCausale, documento.Anno, documento.NumeroDocumento));
            // Cappellino: 5 on the shop and 2 in the open order 101
            Assert.Equal(new[] { ("22,0000", 7.0), ("32,0000", 6.0), ("31,0000", 4.0) },
                Db<TableRigheDocumento>($"RigheDocumento WHERE IDDocumento='{documento.IDDocumento}'").Select(r => (r.IDProdotto, r.Quantita)));
        }

        [Fact]
        public void FlushCache_MakesTheNextJobReadTheDatabaseAgain()
        {
            SyncSoluzioniService.SyncCategorie();
            // Deletes category 17 behind the job's cache.
            DapperHelper.Execute("DELETE FROM Categorie WHERE IDCategoria='17,0000'", CommandType.Text);
            SyncSoluzioniService.SyncCategorie();
            // Still reading the cached rows, the job sees 17 as unchanged.
            Assert.Contains("\tNOT MODIFIED: 17,0000 Accessori", Log);

            SoluzioniDatabase.FlushCache();
            SyncSoluzioniService.SyncCategorie();

            // After the flush, the job reads the table again and inserts 17 anew.
            Assert.Equal("\tINSERT: 17,0000 Accessori", Log.Last());
        }
    }
}
