/*
 * Keeps a WooCommerce shop and a local management database in step: it reads categories, products,
 * customers and orders from the shop's REST API through WooCommerceHelper.ReadAllData, and writes
 * new or changed rows through DapperHelper. Every method shares the single Wc client built in the
 * static constructor, and the static constructor also flushes the database caches before any sync
 * runs. Orders depend on customers: SyncOrdini creates a missing customer but inserts that
 * customer's order only on a later run. Stock flows both ways: ReadAllProducts zeroes negative web
 * stock, and ExportEsistenzaProdotti pushes the database quantity back to the shop.
 */
using Dapper;
using SoluzioniWS.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using WooCommerceNET;
using WooCommerceNET.WooCommerce.v3;
using Order = WooCommerceNET.WooCommerce.v3.Order;
using Product = WooCommerceNET.WooCommerce.v3.Product;

namespace SoluzioniWS.Service
{
    /// <summary>
    /// Static and stateless apart from Wc, so every public method can be called on its own; each
    /// returns the refreshed or collected result of its pass.
    /// </summary>
    public static class SyncSoluzioniService
    {
        /// <summary>
        /// One REST client serves every call to the shop; it is built once and never replaced, so
        /// credentials come from configuration only when the class is first used.
        /// </summary>
        private static readonly WCObject Wc;

        /// <summary>
        /// Runs once, before the first member is used; if reading the configuration or building the
        /// client throws, the class fails to initialize and none of its methods can run.
        /// </summary>
        static SyncSoluzioniService()
        {
            var woocommerceLoginApi = new WooCommerceLoginApi
            {
                ApiUrl = SoluzioniUtil.GetConfig("ApiUrl"),
                ConsumerKey = SoluzioniUtil.GetConfig("ConsumerKey"),
                ConsumerSecret = SoluzioniUtil.GetConfig("ConsumerSecret"),
            };
            // The login object only groups the URL, key and secret read above; RestAPI receives
            // them in that order.
            Wc = new WCObject(new RestAPI(
                        woocommerceLoginApi.ApiUrl,
                        woocommerceLoginApi.ConsumerKey,
                        woocommerceLoginApi.ConsumerSecret));

            // Flushed once, here, so CacheCategorie and CacheAnagrafica, which later methods
            // append to, start this process empty.
            SoluzioniDatabase.FlushCache();
        }


        //https://woocommerce.github.io/woocommerce-rest-api-docs/#list-all-product-categories
        public static IEnumerable<TableCategoria> SyncCategorie()
        {
            // All category pages are read before any database write, so the loop works on a
            // complete snapshot of the shop.
            var categorie = WooCommerceHelper.ReadAllData<ProductCategory>(Wc.Category.GetAll);
            SoluzioniUtil.WriteLine("*** CATEGORIE ***");
            foreach (var e in categorie)
            {
                // A parent of 0 marks a top-level category, so IDCategoriaPadre becomes null;
                // parent 15 becomes ToId(15). The company id comes from configuration and the
                // three flags are fixed for every imported category.
                var nuovaCategoria = new TableCategoria
                {
                    IDCategoria = SoluzioniUtil.ToId(e.id ?? 0),
                    IDCategoriaPadre = e.parent == 0 ? null : SoluzioniUtil.ToId(e.parent),
                    Categoria = e.name,
                    IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta()),
                    VisibileInternet = true,
                    Canone = false,
                    Intervento = false,
                    DataUltimaModifica = DateTime.Now.ToString()
                };

                // The lookup by converted id picks one of three paths: insert when absent, update
                // when name or parent differ, otherwise only a log line.
                var vecchiaCategoria = ProdottoService.GetCategoria(nuovaCategoria.IDCategoria);

                if (vecchiaCategoria == null)
                {
                    SoluzioniUtil.WriteLine("\tINSERT: " + nuovaCategoria.IDCategoria + " " + nuovaCategoria.Categoria);

                    // After the insert the row is also added to CacheCategorie, keeping the cache
                    // in step with the table within this run.
                    DapperHelper.Execute(SoluzioniDatabase.CategorieInsert, nuovaCategoria);

                    SoluzioniDatabase.CacheCategorie.Add(nuovaCategoria);
                }
                else 
                    if (vecchiaCategoria.Categoria != nuovaCategoria.Categoria || vecchiaCategoria.IDCategoriaPadre != nuovaCategoria.IDCategoriaPadre)
                {
                    // Only name, parent and modification date are copied onto the stored row, so
                    // its flags and company stay as they were in the database.
                    vecchiaCategoria.Categoria = nuovaCategoria.Categoria;
                    vecchiaCategoria.IDCategoriaPadre = nuovaCategoria.IDCategoriaPadre;
                    vecchiaCategoria.DataUltimaModifica = nuovaCategoria.DataUltimaModifica;

                    SoluzioniUtil.WriteLine("\tUPDATE: " + nuovaCategoria.IDCategoria + " " + nuovaCategoria.Categoria);
                    DapperHelper.Execute(SoluzioniDatabase.CategorieUpdate, vecchiaCategoria);
                }
                else
                {
                    SoluzioniUtil.WriteLine("\tNOT MODIFIED: " + nuovaCategoria.IDCategoria + " " + nuovaCategoria.Categoria);
                }
            }

            // Returns the list reloaded by ProdottoService, not the objects built in the loop.
            return ProdottoService.RefreshCategorie();
        }
        //https://woocommerce.github.io/woocommerce-rest-api-docs/#list-all-products
        public static IEnumerable<TableProdotto> SyncProdotti()
        {
            // A product with a null id is handled as id 0 in both calls below.
            var prodotti = WooCommerceHelper.ReadAllData<Product>(Wc.Product.GetAll);
            SoluzioniUtil.WriteLine("*** PRODOTTI ***");
            foreach (var p in prodotti)
            {

                // Category links receive the id after ToId, while AggiornaProdotto receives the
                // raw integer id.
                ProdottoService.AggiornaCategoria(SoluzioniUtil.ToId(p.id ?? 0), p.categories);
                ProdottoService.AggiornaProdotto(p.id ?? 0, p.name, SoluzioniUtil.ToDouble(p.price));

            }

            // The result is the reloaded product list, so it also holds rows that the shop no
            // longer returns.
            return ProdottoService.RefreshProdotti();
        }

        public static IEnumerable<TableAnagrafica> SyncAnagrafica()
        {
            // Customers already present in the database are only logged below; their stored data
            // is never updated from the shop.
            var anagrafiche = WooCommerceHelper.ReadAllData<Customer>(Wc.Customer.GetAll);
            SoluzioniUtil.WriteLine("*** ANAGRAFICHE ***");
            foreach (var e in anagrafiche)
            {
                var anagrafica = AnagraficaService.GetAnagrafica(SoluzioniUtil.ToId(e.id));

                if (anagrafica != null)
                {
                    SoluzioniUtil.WriteLine("\tGià presente: "
                        + anagrafica.IDANAGRAFICA + " "
                        + anagrafica.NOMECONTATTO + " - "
                        + anagrafica.RAGIONESOCIALE);
                }
                else
                {
                    // The new record starts from the template record, so any field not set below
                    // keeps the template's value.
                    var nuovaAnagrafica = AnagraficaService.GetNewAnagraficaDaModello();

                    nuovaAnagrafica.IDANAGRAFICA = SoluzioniUtil.ToId(e.id ?? 0);
                    nuovaAnagrafica.CODICE = (e.id ?? 0).ToString();
                    // The contact name is "last first" cut to 50 characters; the company name
                    // falls back to it when billing has no company, then is cut to 200.
                    nuovaAnagrafica.NOMECONTATTO = SoluzioniUtil.Trunc(e.last_name + " " + e.first_name, 50);
                    nuovaAnagrafica.RAGIONESOCIALE = SoluzioniUtil.Trunc(string.IsNullOrEmpty(e.billing.company) ? nuovaAnagrafica.NOMECONTATTO : e.billing.company, 200);
                    nuovaAnagrafica.INDIRIZZO = SoluzioniUtil.Trunc(e.billing.address_1.Trim(), 150);
                    nuovaAnagrafica.CITTA = SoluzioniUtil.Trunc(e.billing.city.Trim(), 150);
                    // The province is cut to two characters, so a longer state value keeps only
                    // its first two.
                    nuovaAnagrafica.PROVINCIA = SoluzioniUtil.Trunc(e.billing.state, 2);
                    nuovaAnagrafica.CAP = SoluzioniUtil.Trunc(e.billing.postcode, 150);
                    nuovaAnagrafica.TELEFONO = SoluzioniUtil.Trunc(e.billing.phone, 30);
                    nuovaAnagrafica.EMAIL = SoluzioniUtil.Trunc(e.email, 150);
                    // PEC and fiscal code come from meta_data keys; a missing key leaves EmailPec
                    // null and CodiceFiscale empty, and the fiscal code is upper-cased.
                    nuovaAnagrafica.EmailPec = e.meta_data.Find(x => x.key == "billing_PEC")?.value.ToString();
                    nuovaAnagrafica.CodiceFiscale = (e.meta_data.Find(x => x.key == "billing_cf")?.value.ToString() ?? "").ToUpper();

                    // A PEC value of exactly seven characters with no "@" is taken as a recipient
                    // code: for a seven-character code it moves to CodiceDestinatario and EmailPec
                    // becomes empty; any other value stays in EmailPec with an empty recipient
                    // code.
                    if (nuovaAnagrafica.EmailPec != null && !nuovaAnagrafica.EmailPec.Contains("@") && nuovaAnagrafica.EmailPec.Length == 7)
                    {
                        nuovaAnagrafica.CodiceDestinatario = nuovaAnagrafica.EmailPec;
                        nuovaAnagrafica.EmailPec = "";
                    }
                    else
                        nuovaAnagrafica.CodiceDestinatario = "";

                    // Only an 11-character fiscal code is also stored as PARTITAIVA; any other
                    // length leaves it empty.
                    nuovaAnagrafica.PARTITAIVA = nuovaAnagrafica.CodiceFiscale.Length == 11 ? nuovaAnagrafica.CodiceFiscale : "";
                    nuovaAnagrafica.DestinatarioDefault = true;
                    nuovaAnagrafica.TIPOCLIENTE = "S";
                    nuovaAnagrafica.TIPOFORNITORE = "N";
                    nuovaAnagrafica.TIPOAGENTE = "N";
                    nuovaAnagrafica.TIPOVETTORE = "N";
                    nuovaAnagrafica.TIPODESTINATARIO = "S";
                    nuovaAnagrafica.IDSOCIETACONTABILITA = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta());
                    // Each id inherited from the template is passed back through ToId before the
                    // insert, the same conversion used for the ids set above.
                    nuovaAnagrafica.IDAGENTE = SoluzioniUtil.ToId(nuovaAnagrafica.IDAGENTE);
                    nuovaAnagrafica.IDANAGRAFICAPADRE = SoluzioniUtil.ToId(nuovaAnagrafica.IDANAGRAFICAPADRE);
                    nuovaAnagrafica.IDCATEGORIAANAGRAFICA = SoluzioniUtil.ToId(nuovaAnagrafica.IDCATEGORIAANAGRAFICA);
                    nuovaAnagrafica.IDLISTINO = SoluzioniUtil.ToId(nuovaAnagrafica.IDLISTINO);
                    nuovaAnagrafica.IDPAGAMENTO = SoluzioniUtil.ToId(nuovaAnagrafica.IDPAGAMENTO);
                    nuovaAnagrafica.IDTRASPORTO = SoluzioniUtil.ToId(nuovaAnagrafica.IDTRASPORTO);
                    nuovaAnagrafica.IDPORTO = SoluzioniUtil.ToId(nuovaAnagrafica.IDPORTO);
                    nuovaAnagrafica.IDBANCA = SoluzioniUtil.ToId(nuovaAnagrafica.IDBANCA);
                    nuovaAnagrafica.IDZONA = SoluzioniUtil.ToId(nuovaAnagrafica.IDZONA);
                    nuovaAnagrafica.IDPAESE = SoluzioniUtil.ToId(nuovaAnagrafica.IDPAESE);
                    nuovaAnagrafica.Verificato = false;
                    nuovaAnagrafica.DataInserimento = DateTime.Now.ToString();
                    nuovaAnagrafica.DataUltimaModifica = DateTime.Now.ToString();

                    SoluzioniUtil.WriteLine("\tINSERT: " 
                        + nuovaAnagrafica.IDANAGRAFICA + " "
                        + nuovaAnagrafica.NOMECONTATTO + " - "
                        + nuovaAnagrafica.RAGIONESOCIALE);

                    // The inserted record is also appended to CacheAnagrafica, so later
                    // GetAnagrafica calls in this process, such as those made by SyncOrdini, can
                    // find it.
                    DapperHelper.Execute(SoluzioniDatabase.AnagraficaInsert, nuovaAnagrafica);

                    SoluzioniDatabase.CacheAnagrafica.Add(nuovaAnagrafica);
                }
            }
            return AnagraficaService.RefreshAnagrafica();
        }

        //https://woocommerce.github.io/woocommerce-rest-api-docs/#list-all-orders
        public static IEnumerable<string> SyncOrdini(DateTime dataStart)
        {
            // Returns the ids of the orders inserted in this pass; skipped or postponed orders are
            // not included.
            SoluzioniUtil.WriteLine("*** ORDINI ***");
            SoluzioniUtil.WriteLine("\tLETTURA ORDINI WEB");

            // The shop returns only orders created after dataStart; the same date bounds the
            // database query below.
            var filter = new Dictionary<string, string>
            {
                { "after",  WooCommerceHelper.FormatDate(dataStart) }
            };

            var ordini = WooCommerceHelper.ReadAllData<Order>(Wc.Order.GetAll, filter);

            // Orders are handled in ascending id order, so documents are inserted in that order.
            var ordiniWeb = ordini.OrderBy(e => e.id);

            // Existing order documents for this company and type are loaded once into memory;
            // matching below does not query the database again.
            var ordiniGestionale = DapperHelper.Query<TableDocumenti>(SoluzioniDatabase.GetDocumentiDaDataSelect,
                new { IDSocieta = SoluzioniUtil.GetIDSocieta(), IDTipoDocumento = SoluzioniUtil.GetIdTipoDocumentoOC(), DataDocumento = dataStart }).ToList();

            var idOrderOk = new List<string>();

            foreach (var e in ordiniWeb)
            {
                // A document matches when FromId of its IDDocumento equals the web order id;
                // SingleOrDefault throws if two documents share that id.
                var ordineEsistente = ordiniGestionale.SingleOrDefault(el => SoluzioniUtil.FromId(el.IDDocumento) == (e.id ?? 0));

                if (ordineEsistente == null)
                {
                    // A customer missing from the database is created from the order's billing
                    // data and the order is skipped; because no document exists yet, a later run
                    // with the same dataStart inserts it.
                    var cliente = AnagraficaService.GetAnagrafica(SoluzioniUtil.ToId(e.customer_id));

                    if (cliente == null)
                    {
                        SoluzioniUtil.WriteLine($"\tAnagrafica cliente non trovata: {e.id} {e.customer_id}");
                        AnagraficaService.AddAnagrafica(e.customer_id ?? 0, e.billing, e.meta_data);
                        continue;
                    }

                    // The id is recorded before the document is written.
                    idOrderOk.Add(SoluzioniUtil.ToId(e.id));

                    // Convert.ToInt32 throws on a non-numeric order number; a null creation date
                    // becomes DateTime.MinValue, year 1. Taxable and goods totals are both total
                    // minus tax: 122 with tax 22 gives 100. Payment, price list, transport, agent,
                    // port and discounts come from the customer record.
                    var nuovoDocumento = new TableDocumenti
                    {
                        IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta()),
                        IDDocumento = SoluzioniUtil.ToId(e.id),
                        NumeroDocumento = Convert.ToInt32(e.number),
                        LetteraDocumento = " ",
                        Anno = (e.date_created ?? DateTime.MinValue).Year,
                        Stato = DocumentoService.GetStato(e.status),
                        DataDocumento = (e.date_created ?? DateTime.MinValue).ToString(),
                        TotaleBolla = SoluzioniUtil.ToDouble(e.total),
                        TotaleIVA = SoluzioniUtil.ToDouble(e.total_tax),
                        TotaleImponibile = SoluzioniUtil.ToDouble((e.total ?? 0) - (e.total_tax ?? 0)),
                        TotaleMerce = SoluzioniUtil.ToDouble((e.total ?? 0) - (e.total_tax ?? 0)),
                        TotaleSconto = SoluzioniUtil.ToDouble(e.discount_total),
                        Note = e.status,
                        IDAnagrafica = SoluzioniUtil.ToId(cliente.IDANAGRAFICA),
                        IDDestinatario = SoluzioniUtil.ToId(cliente.IDANAGRAFICA),
                        IDPagamento = SoluzioniUtil.ToId(cliente.IDPAGAMENTO),
                        IDListino = SoluzioniUtil.ToId(cliente.IDLISTINO),
                        IDTrasporto = SoluzioniUtil.ToId(cliente.IDTRASPORTO),
                        IDAgente = SoluzioniUtil.ToId(cliente.IDAGENTE),
                        IDPorto = SoluzioniUtil.ToId(cliente.IDPORTO),
                        IDTipoDocumento = SoluzioniUtil.ToId(SoluzioniUtil.GetIdTipoDocumentoOC()),
                        Chiuso = DocumentoService.GetChiuso(e.status),
                        DaLeggere = true,
                        AspettoEsteriore = "Pacco",
                        NumeroDocumentoFornitore = "",
                        Sconto1 = cliente.SCONTO1 ?? 0,
                        Sconto2 = cliente.SCONTO2 ?? 0,
                        DataUltimaModifica = DateTime.Now.ToString()
                    };
                    SoluzioniUtil.WriteLine($"\tORDINE INSERT: : {nuovoDocumento.IDDocumento} {nuovoDocumento.DataDocumento} - {nuovoDocumento.NumeroDocumento}");

                    // The header is inserted first, then the line items and the expenses, both
                    // keyed by the same IDDocumento.
                    DapperHelper.Execute(SoluzioniDatabase.DocumentoInsert, nuovoDocumento);

                    DocumentoService.InsertRigheOrdine(nuovoDocumento.IDDocumento,e.line_items);
                    DocumentoService.InsertSpeseOrdine(nuovoDocumento.IDDocumento, nuovoDocumento.IDAnagrafica);
                }
                else
                    SoluzioniUtil.WriteLine($"\tORDINE SKIP: {ordineEsistente.IDDocumento} {ordineEsistente.DataDocumento} - {ordineEsistente.NumeroDocumento}");
            }

            return idOrderOk;
        }

        //https://woocommerce.github.io/woocommerce-rest-api-docs/#list-all-products
        public static List<ReadProdottoEsistenza> ReadAllProducts()
        {
            // Only published products are read, so private and draft products never enter the list
            // or the stock sync.
            var filter = new Dictionary<string, string>
            {
                /* publish: appare nel catalogo
                 * private: è nascosto a tutti tranne agli amministratori (no webservice)
                 * draft: è bozza (no webservice)
                 */
                { "status", "publish" }
            };

            // The same product objects feed both the list below and the correction loop, which may
            // send them back to the shop.
            var prodotti = WooCommerceHelper.ReadAllData<Product>(Wc.Product.GetAll, filter);

            // Parent products enter the list first with no parent id; variations are appended in
            // the loop below.
            var elencoprodotti = prodotti.Select(e => new ReadProdottoEsistenza
            {
                IDProdotto = SoluzioniUtil.ToId(e.id),
                Prodotto = e.name,
                CodiceProdotto = e.id.ToString(),
                Esistenza = e.stock_quantity ?? 0,
                Prezzo = SoluzioniUtil.ToDouble(e.price),
                Tipo = e.type,
                Stock = e.stock_status,
                ManageStock = e.manage_stock ?? false,
                IDProdottoPadre = null

            }).ToList();

            foreach (var e in prodotti)
            {
                // Negative stock is set to zero both on the shop and in the list; a null quantity
                // counts as 0 and is left unchanged.
                if((e.stock_quantity ?? 0)< 0)
                {
                    SoluzioniUtil.WriteLine($"*** PRODOTTO NEGATIVO: {e.id} {e.name} {e.stock_quantity} ");

                    e.stock_quantity = 0;
                    // Single throws if no list entry, or more than one, has this converted id.
                    elencoprodotti.Single(x => x.IDProdotto == SoluzioniUtil.ToId(e.id)).Esistenza = 0;

                    // The whole product object is sent back, and Wait blocks until the shop
                    // answers.
                    Wc.Product.Update(e.id ?? 0, e).Wait();

                    SoluzioniUtil.WriteLine($"*** PRODOTTO STOCK: {e.id} {e.name} {e.stock_quantity} ");
                }
                else
                    if ((e.stock_quantity ?? 0) > 0)
                        Console.WriteLine(e.id + " " + e.name + ": " + e.stock_quantity);
                    else
                        Console.WriteLine(e.id + " " + e.name + ": ???");


                //https://woocommerce.github.io/woocommerce-rest-api-docs/#list-all-variations: prodotti con variazioni
                if (e.variations.Any())
                {
                    // Variations are read page by page for this parent; the lambda forwards the
                    // paging parameters together with the parent id.
                    foreach (var variante in WooCommerceHelper.ReadAllData<Variation>(parms => Wc.Product.Variations.GetAll(e.id, parms)))
                    {
                        // The display name is the parent name plus the first attribute option, for
                        // example "Shirt - Red", and ManageStock is taken from the parent, not
                        // from the variation.
                        var elementoVariante = new ReadProdottoEsistenza
                        {
                            IDProdotto = SoluzioniUtil.ToId(variante.id),
                            Prodotto = e.name + (variante.attributes.Any() ? " - " + variante.attributes[0].option : ""),
                            CodiceProdotto = variante.id.ToString(),
                            Esistenza = variante.stock_quantity ?? 0,
                            Prezzo = SoluzioniUtil.ToDouble(variante.price),
                            Tipo = "variation",
                            Stock = variante.stock_status,
                            ManageStock = e.manage_stock ?? false,
                            IDProdottoPadre = SoluzioniUtil.ToId(e.id)
                        };

                        if ((variante.stock_quantity ?? 0) < 0)
                        {
                            SoluzioniUtil.WriteLine($"*** PRODOTTO NEGATIVO: {elementoVariante.IDProdotto} {elementoVariante.Prodotto} {elementoVariante.Esistenza} [VARIANTE]");

                            variante.stock_quantity = 0;
                            elementoVariante.Esistenza = 0;

                            // A variation update needs both its own id and the parent id.
                            Wc.Product.Variations.Update(variante.id ?? 0, variante, e.id ?? 0).Wait();

                            SoluzioniUtil.WriteLine($"*** PRODOTTO STOCK: {elementoVariante.IDProdotto} {elementoVariante.Prodotto} {elementoVariante.Esistenza} [VARIANTE]");
                        }

                        elencoprodotti.Add(elementoVariante);
                        Console.WriteLine("    var:" + elementoVariante.IDProdotto + " - " + elementoVariante.Prodotto + ": " + elementoVariante.Esistenza);
                    }
                }
            }

            // The caller gets the list sorted by name, with parents and variations interleaved.
            return elencoprodotti.OrderBy(e => e.Prodotto).ToList();
        }


        /// <summary>
        /// Reads the shop stock (zeroing any negatives on the way) and loads a stock movement with
        /// the given causal code for products with stock above zero.
        /// </summary>
        public static IEnumerable<ReadProdottoEsistenza> ImportMovimentoMagazzinoProdotti(string idCausale)
        {
            SoluzioniUtil.WriteLine("*** LETTURA MAGAZZINO WEBPRODOTTI ***");
            
            SoluzioniUtil.WriteLine("\tLettura prodotti");
            var prodottiWeb = ReadAllProducts();

            SoluzioniUtil.WriteLine("CREAZIONE MOVIMENTO MAGAZZINO ESISTENZA");
            // Zero-stock entries are dropped; since negatives were already set to 0, only positive
            // quantities reach the movement.
            var gestionale = prodottiWeb.Where(e=>e.Esistenza > 0).ToList();
            DocumentoService.CaricaMovimento(gestionale, idCausale);

            return gestionale; 
        }

        /// <summary>
        /// Returns how many products differ from the database, counted even when the sync switch is
        /// off and nothing is written.
        /// </summary>
        public static int ExportEsistenzaProdotti()
        {
            var aggiornati = 0;

            SoluzioniUtil.WriteLine("*** EXPORT ESISTENZA PRODOTTI: INIZIO ***");

            SoluzioniUtil.WriteLine("\tLettura prodotti");
            var prodottiWeb = ReadAllProducts();

            // The movement is loaded with the products just read before ReadEsistenzaOc runs, so
            // the quantities below are read after it.
            DocumentoService.CaricaMovimento(prodottiWeb, SoluzioniUtil.GetIdNoMov());

            var esistenzeOc = DocumentoService.ReadEsistenzaOc();

            foreach (var p in prodottiWeb)
            {
                // Stock rows are matched by FromId on both sides; several rows for one product are
                // summed.
                var elem = esistenzeOc.Where(x => SoluzioniUtil.FromId(x.IDProdotto) == SoluzioniUtil.FromId(p.IDProdotto)); 
                // Real stock is total minus ordered: rows with Totale 10 and 3 and OC 4 give 9; no
                // rows give 0; the cast to int drops any fraction, and a negative result is
                // clamped to 0.
                int esistenzaReale = elem.Any() == true ? (int)(elem.Sum(e=>e.Totale) - elem.Sum(e=>e.OC)) : 0;

                if (esistenzaReale < 0)
                    esistenzaReale = 0;

                // The 0.01 tolerance means any whole-unit difference triggers an update: web 5 and
                // real 9 is counted.
                if (Math.Abs(esistenzaReale - p.Esistenza) > 0.01)
                {
                    aggiornati++;
                    // The switch decides between writing to the shop and only logging a DEBUG
                    // line; the counter grows either way.
                    if (SoluzioniUtil.AttivaSincroDisponibilita())
                    {
                        p.Esistenza = esistenzaReale;

                        if (p.Tipo == "variation")
                        {
                            // The variation is fetched first only to log its previous web stock;
                            // the update sends a new object carrying just stock_quantity.
                            var variante = Wc.Product.Variations.Get(SoluzioniUtil.ToInt(p.IDProdotto), SoluzioniUtil.ToInt(p.IDProdottoPadre)).Result;

                            Wc.Product.Variations.Update(variante.id ?? 0, new Variation { stock_quantity = esistenzaReale }, SoluzioniUtil.ToInt(p.IDProdottoPadre)).Wait();

                            SoluzioniUtil.WriteLine($"*** AGG. Q.TA': {p.IDProdotto} WEB:{variante.stock_quantity} SOLUZ: {esistenzaReale} - {SoluzioniUtil.TruncPulisci(p.Prodotto, 255)} [VARIANTE]");
                        }
                        else
                        {
                            // The same fetch-then-update pattern applies to simple products,
                            // without a parent id.
                            var product = Wc.Product.Get(SoluzioniUtil.ToInt(p.IDProdotto)).Result;

                            Wc.Product.Update(product.id ?? 0, new Product { stock_quantity = esistenzaReale }).Wait();

                            SoluzioniUtil.WriteLine($"*** AGG. Q.TA': {p.IDProdotto} WEB:{product.stock_quantity} SOLUZ: {esistenzaReale} - {SoluzioniUtil.TruncPulisci(p.Prodotto, 255)}");
                        }
                    }
                    else
                    {
                        if (p.Tipo == "variation")
                        {
                            SoluzioniUtil.WriteLine($"*** DEBUG Q.TA': {p.IDProdotto} WEB:{p.Esistenza} SOLUZ: {esistenzaReale} - {SoluzioniUtil.TruncPulisci(p.Prodotto, 255)} [VARIANTE]");
                        }
                        else
                        {
                            SoluzioniUtil.WriteLine($"*** DEBUG Q.TA': {p.IDProdotto} WEB:{p.Esistenza} SOLUZ: {esistenzaReale} - {SoluzioniUtil.TruncPulisci(p.Prodotto, 255)}");
                        }
                    }
                }
            }

            SoluzioniUtil.WriteLine("*** EXPORT ESISTENZA PRODOTTI: FINE ***");

            // The count covers both updated and debug-only products.
            return aggiornati;
        }
    }
}
