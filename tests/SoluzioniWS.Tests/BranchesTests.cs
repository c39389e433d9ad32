/*
 * Exercises the less common paths of the sync jobs. Each fact starts from the fresh database and
 * shop that the Fixture constructor builds, then runs jobs of SyncSoluzioniService. Some facts
 * change rows through DapperHelper or shop data through Wc. Each fact then checks the lines
 * written to Log and the rows or shop quantities left behind. When a fact edits the database
 * between two runs, it calls SoluzioniDatabase.FlushCache so the second run sees the edit, and
 * Log.Clear so only that run's lines are compared. Order imports depend on products and customers,
 * so SyncProdotti and SyncAnagrafica run first where the expected result needs them.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Newtonsoft.Json.Linq;
using SoluzioniWS.Models;
using SoluzioniWS.Service;
using WooCommerceNET.WooCommerce.v3;
using Xunit;

namespace SoluzioniWS.Tests
{
    // The branches that the jobs rest on.
    public class BranchesTests : Fixture
    {
        /// <summary>
        /// The first run inserts categories 15, 16 and 17. The two UPDATEs then make 15 differ by
        /// name and 16 by parent, while 17 stays as inserted.
        /// </summary>
        [Fact]
        public void Categorie_ARenamedOrMovedOneIsUpdated_AnUnchangedOneIsNot()
        {
            SyncSoluzioniService.SyncCategorie();
            DapperHelper.Execute("UPDATE Categorie SET Categoria='Vecchio nome' WHERE IDCategoria='15,0000'", CommandType.Text);
            DapperHelper.Execute("UPDATE Categorie SET IDCategoriaPadre=NULL WHERE IDCategoria='16,0000'", CommandType.Text);
            // Without the flush the job can compare against the rows it cached in the first run
            // and miss both edits, as FlushCache_MakesTheNextJobReadTheDatabaseAgain shows for a
            // deletion.
            SoluzioniDatabase.FlushCache();
            // The exact comparison below needs the log to hold only the second run's lines,
            // starting from its header.
            Log.Clear();

            var categorie = SyncSoluzioniService.SyncCategorie();

            Assert.Equal(new[] { "*** CATEGORIE ***", "\tUPDATE: 15,0000 Abbigliamento", "\tUPDATE: 16,0000 Magliette", "\tNOT MODIFIED: 17,0000 Accessori" }, Log);
            // The returned list carries the shop's name and parent again for both edited
            // categories, with 15 as the parent of 16.
            Assert.Equal(new[] { ("Abbigliamento", null), ("Magliette", "15,0000"), ("Accessori", (string)null) }, categorie.Select(c => (c.Categoria, c.IDCategoriaPadre)));
        }

        /// <summary>
        /// Unlike categories, an unchanged product is logged as CHECKED, and the product log names
        /// products by their code (22, 24) rather than the id form.
        /// </summary>
        [Fact]
        public void Prodotti_ARenamedOneAndAChangedPriceAreUpdated_AnUnchangedOneIsChecked()
        {
            SyncSoluzioniService.SyncProdotti();
            DapperHelper.Execute("UPDATE CatalogoProdotti SET Prodotto='Vecchio nome' WHERE IDProdotto='22,0000'", CommandType.Text);
            // Product 23's price on list 2,0000 is forced to 10 so the second run must put the
            // shop's 9 back.
            DapperHelper.Execute("UPDATE PrezziListino SET Prezzo=10 WHERE IDProdotto='23,0000'", CommandType.Text);
            SoluzioniDatabase.FlushCache();
            Log.Clear();

            SyncSoluzioniService.SyncProdotti();

            Assert.Contains("\tUPDATE: 22 Cappellino", Log);
            Assert.Contains("\t\tUPDATE PREZZO: 9 LISTINO 2,0000", Log);
            Assert.Contains("\tCHECKED: 24 Adesivo", Log);
            // The second run must not insert any product, price or category link again.
            Assert.DoesNotContain(Log, l => l.Contains("INSERT"));
            Assert.Equal("Cappellino", Db<TableProdotto>("CatalogoProdotti WHERE IDProdotto='22,0000'").Single().Prodotto);
            Assert.Equal(9, Db<TablePrezziListino>("PrezziListino WHERE IDProdotto='23,0000'").Single().Prezzo);
            // The Multicategoria count stays at the first run's 6, so updated products get no
            // duplicate category links.
            Assert.Equal(6, Db<TableMultiCategoria>("Multicategoria").Count);
        }

        [Fact]
        public void Clienti_PecAndFiscalCodeRules_AKnownCustomerIsNotInsertedAgain()
        {
            // Index 0 is customer 1,0000; indexes 1 to 3 are Rossi, Bianchi and Verdi, in the
            // order the next facts expect.
            var clienti = SyncSoluzioniService.SyncAnagrafica().ToList();

            // A PEC of 7 characters without @ is the codice destinatario; a fiscal code of 11 characters is the partita IVA.
            Assert.Equal(("", "ABC1234", "01234567890", "01234567890"), (clienti[2].EmailPec, clienti[2].CodiceDestinatario, clienti[2].CodiceFiscale, clienti[2].PARTITAIVA));
            Assert.Equal(("luca.verdi@pec.example.com", "", "VRDLCU80A01H501Z", ""), (clienti[3].EmailPec, clienti[3].CodiceDestinatario, clienti[3].CodiceFiscale, clienti[3].PARTITAIVA));
            // A missing PEC stays null, while the empty codes come back as empty strings.
            Assert.Equal((null, "", "", ""), (clienti[1].EmailPec, clienti[1].CodiceDestinatario, clienti[1].CodiceFiscale, clienti[1].PARTITAIVA));

            Log.Clear();
            // A second run still returns all 4 customers. It logs each shop customer as already
            // present and inserts none, and the model 1,0000 gets no log line.
            Assert.Equal(4, SyncSoluzioniService.SyncAnagrafica().Count());
            Assert.Equal(new[] { "*** ANAGRAFICHE ***", "\tGià presente: 2,0000 Rossi Mario - Rossi Mario", "\tGià presente: 3,0000 Bianchi Anna - Bianchi Srl", "\tGià presente: 4,0000 Verdi Luca - Verdi Luca" }, Log);
        }

        [Fact]
        public void Ordini_AMissingProductIsCreatedDiscontinued_SpeseGoOnlyToTheirCustomersOrders()
        {
            SyncSoluzioniService.SyncProdotti();
            SyncSoluzioniService.SyncAnagrafica();

            // An early start date so that no order is left out by date.
            SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1));

            // Product 99 appears in an order but not among the synced products. It is created with
            // Interrotto "S" and IVA and company ids 1,0000.
            var portachiavi = Db<TableProdotto>("CatalogoProdotti WHERE IDProdotto='99,0000'").Single();
            Assert.Equal(("Portachiavi", "S", "1,0000", "1,0000"), (portachiavi.Prodotto, portachiavi.Interrotto, portachiavi.IDIVA, portachiavi.IDSocieta));
            // Order 105 has a single line pointing to the created product, with the order's
            // quantity of 3.
            Assert.Equal(("99,0000", 3.0), Db<TableRigheDocumento>("RigheDocumento WHERE IDDocumento='105,0000'").Select(r => (r.IDProdotto, r.Quantita)).Single());
            // Only documents 101 and 105 get a SpeseDocumento row, so the other orders' customers
            // add no spese.
            Assert.Equal(new[] { "101,0000", "105,0000" }, Db<TableSpeseDocumento>("SpeseDocumento ORDER BY IDDocumento").Select(s => s.IDDocumento));
            // X with Chiuso true is the pair that RulesTests expects from GetStato and GetChiuso
            // for "cancelled".
            Assert.Equal(("X", true), Db<TableDocumenti>("Documenti WHERE IDDocumento='106,0000'").Select(d => (d.Stato, d.Chiuso)).Single());
        }

        [Fact]
        public void Ordini_AMissingCustomerIsAddedAndTheOrderComesNextRun_AnImportedOrderIsSkipped()
        {
            // Customer 5 is not in the shop's customer list, so this sync cannot add it.
            SyncSoluzioniService.SyncAnagrafica();

            SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1));

            // The first run logs order 103's customer 5 as not found and creates no document for
            // that order. It does fill ANAGRAFICA row 5,0000 from the order.
            Assert.Contains("\tAnagrafica cliente non trovata: 103 5", Log);
            Assert.Empty(Db<TableDocumenti>("Documenti WHERE IDDocumento='103,0000'"));
            var neri = Db<TableAnagrafica>("ANAGRAFICA WHERE IDANAGRAFICA='5,0000'").Single();
            // A PEC of 7 characters without @ goes to CodiceDestinatario, and the 11-character
            // fiscal code is copied to PARTITAIVA, as in the Clienti fact.
            Assert.Equal(("Neri Design", "Neri Giulia", "Torino", "", "M5UXCR1", "09876543210", "09876543210"),
                (neri.RAGIONESOCIALE, neri.NOMECONTATTO, neri.CITTA, neri.EmailPec, neri.CodiceDestinatario, neri.CodiceFiscale, neri.PARTITAIVA));

            // Now that customer 5 exists, the second run imports only 103 and skips each order
            // already imported with an ORDINE SKIP line.
            Assert.Equal(new[] { "103,0000" }, SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1)));
            Assert.Contains(Log, l => l.StartsWith("\tORDINE SKIP: 101,0000"));
            // Six documents in all: 101, 102, 103, 104, 105 and 106.
            Assert.Equal(6, Db<TableDocumenti>("Documenti").Count);
        }

        [Fact]
        public void Ordini_BeforeClienti_EachCustomerIsAddedFromTheBillingOfItsFirstOrder()
        {
            // With no customers synced, only 105 and 106 come back from this run.
            Assert.Equal(new[] { "105,0000", "106,0000" }, SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1)));

            var rossi = Db<TableAnagrafica>("ANAGRAFICA WHERE IDANAGRAFICA='2,0000'").Single();
            // A customer taken from order billing gets its name, street and city, but empty fiscal
            // code and partita IVA.
            Assert.Equal(("Rossi Mario", "Via Roma 1", "Milano", "", ""), (rossi.NOMECONTATTO, rossi.INDIRIZZO, rossi.CITTA, rossi.CodiceFiscale, rossi.PARTITAIVA));
        }

        [Fact]
        public void ANegativeStockIsSetTo0OnTheShopAndLeftOutOfTheCarico()
        {
            // Variation 31 of product 21 is pushed below zero on the shop before the load.
            Wc.Product.Variations.Update(31, new Variation { stock_quantity = -1 }, 21).Wait();

            var carico = SyncSoluzioniService.ImportMovimentoMagazzinoProdotti(SoluzioniUtil.GetIdCarico());

            // Product 23 and variation 31 end at 0 on the shop, while product 22 keeps its 5.
            Assert.Equal((0, 0, 5), (Wc.Product.Get(23).Result.stock_quantity, Wc.Product.Variations.Get(31, 21).Result.stock_quantity, Wc.Product.Get(22).Result.stock_quantity));
            // Only 22 and variation 32 are in the load; the items left at 0 are not.
            Assert.Equal(new[] { "22,0000", "32,0000" }, carico.Select(p => p.IDProdotto));
        }

        [Fact]
        public void TheVariationsPastTheShopsFirstPageAreReadAndSetTo0Too()
        {
            // Enumerable.Range(33, 11) adds variation ids 33 through 43 to product 21, each with
            // stock 1 except 43, which gets -1.
            var data = JObject.Parse(File.ReadAllText("shop.test.json"));
            ((JArray)data["products/21/variations"]).Add(Enumerable.Range(33, 11).Select(id => new JObject { ["id"] = id, ["stock_quantity"] = id == 43 ? -1 : 1, ["attributes"] = new JArray() }));
            // Writes the edited data to shop.test.json and restarts the shop on it, closing the
            // listener the Fixture started.
            StartShop(data);

            var carico = SyncSoluzioniService.ImportMovimentoMagazzinoProdotti(SoluzioniUtil.GetIdCarico());

            // Variation 42 in the load and 43 set to 0 show that the ids at the end of the added
            // range were read.
            Assert.Contains("42,0000", carico.Select(p => p.IDProdotto));
            Assert.Equal(0, Wc.Product.Variations.Get(43, 21).Result.stock_quantity);
        }

        [Fact]
        public void ControlloMagazzino_AStockSetTo0OnTheShopIsNoDifference()
        {
            // With availability sync off, as the Fixture sets it, the job still returns 3 here.
            Assert.Equal(3, SyncSoluzioniService.ExportEsistenzaProdotti());

            // Product 23 has shop stock 0, so the job writes no DEBUG difference line for it.
            Assert.DoesNotContain(Log, l => l.StartsWith("*** DEBUG Q.TA': 23,0000"));
        }

        // Form1's button, as the program starts it: a click on Flush cache or Chiudi that comes while the job logs (and
        // so lets the window handle its clicks) is ignored, and the summary stands under the headers of an operation.
        [Fact]
        public void ControlloMagazzino_AFlushOrCloseClickedWhileItLogsIsIgnored_ItsSummaryHasItsOwnHeaders()
        {
            using (var form = new SoluzioniSync.Form1())
            {
                form.Show();
                // Keeps the writer the Fixture installed so that the wrapper still fills Log.
                var log = SoluzioniUtil.WriteLine;
                // Each logged line queues a click on both buttons through BeginInvoke. The clicks
                // can only run while the form processes its messages during the job.
                SoluzioniUtil.WriteLine = x =>
                {
                    foreach (var button in new[] { "btnFlush", "btnClose" })
                        form.BeginInvoke((Action)((Button)form.Controls[button]).PerformClick);
                    log(x);
                };

                ((Button)form.Controls["btnCheckMag"]).PerformClick();

                // The summary grid must show its own three operation headers after the job.
                var grid = (DataGridView)form.Controls["resultDataGridView"];
                Assert.Equal(new[] { "Operazione sincronizzazione", "Stato Operazione", "Tipo Operazione" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                // Row 0, cell 1 holds the summary text with the same count of 3 that
                // ExportEsistenzaProdotti returns.
                Assert.Equal("Disponibilità aggiornate su Web: 3", grid.Rows[0].Cells[1].Value);
                // dataResult holds the log lines, and the end marker there shows the job ran to
                // completion despite the queued Close clicks.
                Assert.Contains("*** EXPORT ESISTENZA PRODOTTI: FINE ***", ((DataGridView)form.Controls["dataResult"]).Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
            }
        }

        [Fact]
        public void ControlloMagazzino_WritesTheAvailabilityToTheShop_NeverBelow0()
        {
            SyncSoluzioniService.SyncProdotti();
            SyncSoluzioniService.ImportMovimentoMagazzinoProdotti(SoluzioniUtil.GetIdCarico());
            SyncSoluzioniService.SyncAnagrafica();
            SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1));
            // Variation 32 is set to 1 so it differs from the 6 that was loaded.
            Wc.Product.Variations.Update(32, new Variation { stock_quantity = 1 }, 21).Wait();
            // Turns availability sync on so that differences are written to the shop, not only
            // logged.
            SetConfig("AttivaSincroDisponibilita", "1");

            // Two items are written: product 22 and variation 32.
            Assert.Equal(2, SyncSoluzioniService.ExportEsistenzaProdotti());

            // Cappellino: 5 loaded, 2 in the open order 101; the variation back to its 6 loaded; the others as they were.
            Assert.Contains("*** AGG. Q.TA': 22,0000 WEB:5 SOLUZ: 3 - Cappellino", Log);
            Assert.Equal((3, 6, 4, 0), (Wc.Product.Get(22).Result.stock_quantity, Wc.Product.Variations.Get(32, 21).Result.stock_quantity,
                Wc.Product.Variations.Get(31, 21).Result.stock_quantity, Wc.Product.Get(23).Result.stock_quantity));
            // Right after writing, a second run finds no difference to write.
            Assert.Equal(0, SyncSoluzioniService.ExportEsistenzaProdotti());

            // With 9 in open order 101, product 22's availability becomes 5 - 9 = -4.
            DapperHelper.Execute("UPDATE RigheDocumento SET Quantita=9 WHERE IDDocumento='101,0000' AND IDProdotto='22,0000'", CommandType.Text);
            Assert.Equal(1, SyncSoluzioniService.ExportEsistenzaProdotti());
            // The shop receives 0 rather than -4.
            Assert.Equal(0, Wc.Product.Get(22).Result.stock_quantity);
        }

        [Fact]
        public void WithoutTheModelProductOrCustomerTheJobsStop()
        {
            DapperHelper.Execute("DELETE FROM CatalogoProdotti", CommandType.Text);
            DapperHelper.Execute("DELETE FROM ANAGRAFICA", CommandType.Text);

            // With CatalogoProdotti empty, the product sync throws a message that names model id
            // 1,0000; with ANAGRAFICA empty, the customer sync throws its own message.
            Assert.Equal("Modello prodotto non definito(1,0000)!", Assert.Throws<Exception>(() => SyncSoluzioniService.SyncProdotti()).Message);
            Assert.Equal("Modello cliente non definito!", Assert.Throws<Exception>(() => SyncSoluzioniService.SyncAnagrafica()).Message);
        }

        [Fact]
        public void DapperHelper_CombosWithTopAndWhereAndScalarsRunOnTheDatabase()
        {
            SyncSoluzioniService.SyncCategorie();
            // Two AddWhere calls chain both conditions with AND, starting from an empty clause.
            // The ?IDSocieta? placeholder is filled from the DynamicParameters passed to Combo.
            var where = DapperHelper.AddWhere(DapperHelper.AddWhere("", "IDSocieta=?IDSocieta?", "AND"), "Categoria<>'Accessori'", "AND");

            // Excluding Accessori leaves Abbigliamento and Magliette; ordered by name with TOP 1,
            // only Abbigliamento remains.
            var combo = DapperHelper.Combo<TableCategoria>(new[] { "Categorie" }, "TOP 1", "Categoria", where + " ORDER BY Categoria", new DynamicParameters(new { IDSocieta = "1,0000" }));

            Assert.Equal(new[] { "Abbigliamento" }, combo.Select(c => c.Categoria));
            // Two categories have no parent, 15 and 17, which the scalar count must return as an
            // int.
            Assert.Equal(2, DapperHelper.ExecuteScalar<int>("SELECT COUNT(*) FROM Categorie WHERE IDCategoriaPadre Is Null"));
        }
    }
}
