/*
 * Writes orders and stock movements into the document tables through DapperHelper, using SQL held
 * in SoluzioniDatabase, and maps WooCommerce order statuses to local codes. InsertRigheOrdine and
 * InsertSpeseOrdine add rows and expenses to a document that already exists. CaricaMovimento first
 * inserts a warehouse document header, numbered by GetProssimoNumeroDocumento, and then passes its
 * id to InsertRigheMovimento. InsertRigheMovimento sets each row's quantity to stock plus the
 * ReadOrdinatoProd total for that product. Both row inserters look a product up by id, then by
 * name, and call AggiornaProdotto when neither lookup finds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoluzioniWS.Models;
using WooCommerceNET.WooCommerce.v2;

namespace SoluzioniWS.Service
{
    public static class DocumentoService
    {
        /// <summary>
        /// Every branch returns a date with no time of day. "D" gives today, "M" the first of the
        /// current month and "Y" the first of January. Any other value, including the default empty
        /// string, reads the last order date stored for the current company and order document
        /// type.
        /// </summary>
        public static DateTime GetLastOrder(string tipo = "")
        {
            DateTime today = DateTime.Today;
            switch (tipo)
            {
                case "D":
                    return new DateTime(today.Year, today.Month, today.Day);
                case "M":
                    return new DateTime(today.Year, today.Month, 1);
                case "Y":
                    return new DateTime(today.Year, 1, 1);
                default:
                    {
                        // If the query returns no row or a null date, the value falls back to
                        // January 1 of the current year.
                        DateTime result = DapperHelper.Query<DateTime?>(SoluzioniDatabase.GetLastOrderDateSelect, new
                        {
                            IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta()),
                            IDTipoDocumento = SoluzioniUtil.GetIdTipoDocumentoOC()
                        }).FirstOrDefault() ?? new DateTime(today.Year, 1, 1);
                        // Building a new date from year, month and day drops any time of day the
                        // stored value carries.
                        return new DateTime(result.Year, result.Month, result.Day);
                    }
            }
        }

        public static void InsertRigheOrdine(string idDoc, List<OrderLineItem> prods)
        {
            foreach (var item in prods)
            {
                // The `??` runs the lookup by name only when the lookup by product id returns
                // null.
                TableProdotto tableProdotto = ProdottoService.GetProdotto(SoluzioniUtil.ToId(item.product_id)) ?? ProdottoService.GetProdottoDex(item.name);
                if (tableProdotto == null)
                {
                    SoluzioniUtil.WriteLine($"\tOrdine {idDoc} riga {item.id}: Prodotto non trovato {item.product_id} {item.name}");
                    // When both lookups fail, the item's id, name and price go to
                    // AggiornaProdotto. The code after this reads tableProdotto's fields without a
                    // null check.
                    tableProdotto = ProdottoService.AggiornaProdotto(SoluzioniUtil.FromId(SoluzioniUtil.ToId(item.product_id)), item.name, SoluzioniUtil.ToDouble(item.price), true);
                }

                // Code, description, VAT and unit come from the stored product. Quantity, unit
                // price and line total come from the order item. Discounts are zero, there is one
                // unit per pack and no variant is set.
                TableRigheDocumento riga = new TableRigheDocumento
                {
                    IDRigaDocumento = SoluzioniUtil.CreaID(0),
                    IDDocumento = SoluzioniUtil.ToId(idDoc),
                    IDProdotto = SoluzioniUtil.ToId(tableProdotto.IDProdotto),
                    IDVarianteProdotto = null,
                    CodiceProdottoVariante = tableProdotto.CodiceProdotto,
                    IDIVA = SoluzioniUtil.ToId(tableProdotto.IDIVA),
                    IDUnitaDiMisura = SoluzioniUtil.ToId(tableProdotto.IDUnitaDiMisura),
                    Descrizione = tableProdotto.Prodotto,
                    Quantita = SoluzioniUtil.ToDouble(item.quantity),
                    PrezzoUnitario = SoluzioniUtil.ToDouble(item.price),
                    Sconto1 = 0.0,
                    Sconto2 = 0.0,
                    UnitaPerConfezione = 1.0,
                    ImportoRiga = SoluzioniUtil.ToDouble(item.subtotal),
                    DataUltimaModifica = DateTime.Now.ToString()
                };
                SoluzioniUtil.WriteLine($"\t\tRIGA INSERT: : {tableProdotto.CodiceProdotto} {tableProdotto.Prodotto} - {item.quantity} X {item.price ?? 0.0M} = {item.subtotal ?? 0.0M} ");
                DapperHelper.Execute(SoluzioniDatabase.RigheDocInsert, riga);
            }
        }

        public static void InsertSpeseOrdine(string idDoc, string idAnag)
        {
            // If GetSpeseAnagrafica returns null, the null-conditional call skips the loop and no
            // expense is inserted.
            AnagraficaService.GetSpeseAnagrafica(idAnag)?.ForEach(s =>
            {
                TableSpeseDocumento spesa = new TableSpeseDocumento
                {
                    IDSpeseDocumento = SoluzioniUtil.CreaID(0),
                    IDDocumento = SoluzioniUtil.ToId(idDoc),
                    IDSpesa = SoluzioniUtil.ToId(s.IDSpesa),
                    IDIVA = SoluzioniUtil.ToId(s.IDIVA),
                    ImportoSpesa = s.ImportoSpesa,
                    DataUltimaModifica = DateTime.Now.ToString()
                };
                SoluzioniUtil.WriteLine($"\tSPESA INSERT: IDAnag={idAnag} IDSpesa={s.IDSpesa} €{s.ImportoSpesa} ");
                DapperHelper.Execute(SoluzioniDatabase.SpeseDocInsert, spesa);
            });
        }

        /// <summary>
        /// The header must be inserted before the rows, because every row carries this IDDocumento.
        /// </summary>
        public static void CaricaMovimento(List<ReadProdottoEsistenza> esistenza, string idCausale)
        {
            DateTime now = DateTime.Now;
            TableDocumenti documento = new TableDocumenti
            {
                IDDocumento = SoluzioniUtil.CreaID(0),
                IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta()),
                IDCausale = idCausale,
                IDListino = SoluzioniUtil.GetIDListinoAcquisto(),
                IDTipoDocumento = SoluzioniUtil.GetIdTipoDocumentoMG(),
                Anno = now.Year,
                NumeroDocumento = GetProssimoNumeroDocumento(now.Year, SoluzioniUtil.GetIdTipoDocumentoMG()),
                LetteraDocumento = " ",
                DataDocumento = now.ToString(),
                NumeroDocumentoFornitore = "Import WEB",
                DataUltimaModifica = DateTime.Now.ToString()
            };
            SoluzioniUtil.WriteLine($"\tMOVIMENTO INSERT: : {documento.IDDocumento} {documento.DataDocumento} - {documento.NumeroDocumento}");
            DapperHelper.Execute(SoluzioniDatabase.DocumentoInsert, documento);
            InsertRigheMovimento(documento.IDDocumento, esistenza);
        }

        public static void InsertRigheMovimento(string idDoc, List<ReadProdottoEsistenza> esistenza)
        {
            // Ordered quantities are read once for the whole call, not once per product.
            List<ReadOrdinatoProd> ordinatoProd = ReadOrdinatoProd();
            foreach (ReadProdottoEsistenza item in esistenza)
            {
                TableProdotto tableProdotto = ProdottoService.GetProdotto(SoluzioniUtil.ToId(item.IDProdotto)) ?? ProdottoService.GetProdottoDex(item.Prodotto);
                if (tableProdotto == null)
                {
                    SoluzioniUtil.WriteLine("\tMovimento " + idDoc + ": Prodotto non trovato " + item.IDProdotto + " " + item.Prodotto);
                    tableProdotto = ProdottoService.AggiornaProdotto(SoluzioniUtil.FromId(item.IDProdotto), item.Prodotto, item.Prezzo, true);
                }
                // Adds up OC over every entry matching this product's id. The result is 0 when
                // there is none.
                double oc = (from x in ordinatoProd
                             where x.IDProdotto == SoluzioniUtil.ToId(tableProdotto.IDProdotto)
                             select x).Sum(x => x.OC);
                // With Esistenza -5 and OC 3, the sum is -2, which the clamp turns into 0. With
                // Esistenza 4 and OC 2, the quantity is 6.
                double disponibilita = item.Esistenza + oc;
                if (disponibilita < 0.0)
                {
                    disponibilita = 0.0;
                }

                // ImportoRiga multiplies the raw Esistenza by the price, not the clamped quantity.
                // For Esistenza 4, OC 2 and price 10, Quantita is 6 but ImportoRiga is 40.
                TableRigheDocumento riga = new TableRigheDocumento
                {
                    IDRigaDocumento = SoluzioniUtil.CreaID(0),
                    IDDocumento = SoluzioniUtil.ToId(idDoc),
                    IDProdotto = SoluzioniUtil.ToId(tableProdotto.IDProdotto),
                    IDVarianteProdotto = null,
                    CodiceProdottoVariante = tableProdotto.CodiceProdotto,
                    IDIVA = SoluzioniUtil.ToId(tableProdotto.IDIVA),
                    IDUnitaDiMisura = SoluzioniUtil.ToId(tableProdotto.IDUnitaDiMisura),
                    Descrizione = tableProdotto.Prodotto,
                    Quantita = disponibilita,
                    PrezzoUnitario = item.Prezzo,
                    Sconto1 = 0.0,
                    Sconto2 = 0.0,
                    UnitaPerConfezione = 1.0,
                    ImportoRiga = item.Esistenza * item.Prezzo,
                    DataUltimaModifica = DateTime.Now.ToString()
                };
                SoluzioniUtil.WriteLine($"\t\tRIGA INSERT: {tableProdotto.CodiceProdotto} - DISP={disponibilita} Mag={item.Esistenza} OC={oc}");
                DapperHelper.Execute(SoluzioniDatabase.RigheDocInsert, riga);
            }
        }

        /// <summary>
        /// Takes the first value the query returns and adds one: a stored 41 gives 42. Which value
        /// comes first depends on the SQL's ordering.
        /// </summary>
        public static int GetProssimoNumeroDocumento(int anno, string idTipoDoc)
        {
            IEnumerable<int> numeri = DapperHelper.Query<int>(SoluzioniDatabase.GetLastNumeroDocSelect, new
            {
                IDSocieta = SoluzioniUtil.GetIDSocieta(),
                IDTipoDocumento = idTipoDoc,
                Anno = anno
            });
            // A null or empty result starts numbering at 1 for that year and document type.
            if (numeri == null || !numeri.Any())
            {
                return 1;
            }

            return numeri.FirstOrDefault() + 1;
        }

        public static List<ReadEsistenzaOc> ReadEsistenzaOc()
        {
            // The company id and the year two before the current one are each supplied under two
            // parameter names.
            return DapperHelper.Query<ReadEsistenzaOc>(SoluzioniDatabase.EsistenzaOcSelect, new
            {
                IDSocieta1 = SoluzioniUtil.GetIDSocieta(),
                IDSocieta2 = SoluzioniUtil.GetIDSocieta(),
                Anno1 = DateTime.Now.Year - 2,
                Anno2 = DateTime.Now.Year - 2
            }).ToList();
        }

        public static List<ReadOrdinatoProd> ReadOrdinatoProd()
        {
            // Only the company id and the year two before the current one are passed as filters.
            return DapperHelper.Query<ReadOrdinatoProd>(SoluzioniDatabase.OrdinatoProdSelect, new
            {
                IDSocieta = SoluzioniUtil.GetIDSocieta(),
                Anno = DateTime.Now.Year - 2
            }).ToList();
        }

        /// <summary>
        /// Both "completed" and "on-hold" map to "N", "cancelled" to "X" and "processing" to "F".
        /// Any other status, including null, falls to "S".
        /// </summary>
        public static string GetStato(string xStatus)
        {
            switch (xStatus)
            {
                case "completed":
                case "on-hold":
                    return "N";
                case "cancelled":
                    return "X";
                case "processing":
                    return "F";
                default:
                    return "S";
            }
        }

        /// <summary>
        /// Only "completed" and "cancelled" count as closed. So "on-hold" shares code "N" with
        /// "completed" in GetStato but stays open here.
        /// </summary>
        public static bool GetChiuso(string xStatus)
        {
            switch (xStatus)
            {
                case "on-hold":
                case "processing":
                    return false;
                case "completed":
                case "cancelled":
                    return true;
                default:
                    return false;
            }
        }
    }
}
