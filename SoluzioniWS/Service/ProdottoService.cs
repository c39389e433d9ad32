/*
 * Keeps product, category, product-category link and sale price-list data in sync with the
 * database, using lists cached in static fields of SoluzioniDatabase. Each Refresh method replaces
 * its list with a fresh Dapper query, and each Get method loads its list on first use when it is
 * still null, then searches it in memory. AggiornaProdotto is the main entry point: it inserts or
 * updates a product, always follows with AggiornaPrezzo, and adds new rows to the cached lists so
 * later lookups in the same run find them without a requery. AggiornaCategoria links a product to
 * its categories the same way.
 */
using Dapper;
using SoluzioniWS.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using WooCommerceNET.WooCommerce.v3;

namespace SoluzioniWS.Service
{
    public static class ProdottoService
    {

        /// <summary>
        /// Replaces the whole category cache with a new query result, so any rows added to the old
        /// list in memory are dropped.
        /// </summary>
        public static List<TableCategoria> RefreshCategorie()
        {
            SoluzioniDatabase.CacheCategorie = DapperHelper.Query<TableCategoria>(SoluzioniDatabase.CategorieSelect
                ).ToList();
            return SoluzioniDatabase.CacheCategorie;
        }

        public static TableCategoria GetCategoria(string idCategoria)
        {
            if (SoluzioniDatabase.CacheCategorie == null)
            {
                RefreshCategorie();
            }
            // Both sides go through FromId so IDs stored in different forms still compare equal;
            // SingleOrDefault throws if more than one cached category matches.
            return SoluzioniDatabase.CacheCategorie?.SingleOrDefault(el => SoluzioniUtil.FromId(el.IDCategoria) == SoluzioniUtil.FromId(idCategoria));
        }

        public static TableProdotto GetProdotto(string idProd)
        {
            if (SoluzioniDatabase.CacheProdotti == null)
            {
                RefreshProdotti();
            }
            return SoluzioniDatabase.CacheProdotti?.SingleOrDefault(el => SoluzioniUtil.FromId(el.IDProdotto) == SoluzioniUtil.FromId(idProd));
        }

        public static TableProdotto GetProdottoDex(string dex)
        {
            if (SoluzioniDatabase.CacheProdotti == null)
            {
                RefreshProdotti();
            }
            // The search text is cleaned and cut to 255 characters, the same way AggiornaProdotto
            // stores descriptions, so a long description still finds the product it created.
            return SoluzioniDatabase.CacheProdotti?.SingleOrDefault(el => el.Prodotto == SoluzioniUtil.TruncPulisci(dex, 255));
        }

        /// <summary>
        /// Returns a copy of the template product, so callers can change the new product without
        /// changing the cached template.
        /// </summary>
        public static TableProdotto GetNewProdottoDaModello()
        {
            if (SoluzioniDatabase.ModelloProd == null)
            {
                SoluzioniDatabase.ModelloProd = GetProdotto(SoluzioniUtil.ToId(SoluzioniUtil.GetIDProdottoModello()));
            }
            // Still null here means the configured template ID matched no cached product, and no
            // new product can be built.
            if (SoluzioniDatabase.ModelloProd == null)
            {
                throw new Exception("Modello prodotto non definito(" + SoluzioniUtil.ToId(SoluzioniUtil.GetIDProdottoModello()) + ")!");
            }
            return (TableProdotto)SoluzioniDatabase.ModelloProd.Clone();
        }

        /// <summary>
        /// Only products of the configured company are loaded, so products of other companies are
        /// never found by the lookups below.
        /// </summary>
        public static List<TableProdotto> RefreshProdotti()
        {
            var param = new
            {
                IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta())
            };
            SoluzioniDatabase.CacheProdotti = DapperHelper.Query<TableProdotto>(SoluzioniDatabase.ProdottiSelect, param).ToList();
            return SoluzioniDatabase.CacheProdotti;
        }

        public static List<TableMultiCategoria> RefreshMultiCat()
        {
            SoluzioniDatabase.CacheMultiCat = DapperHelper.Query<TableMultiCategoria>(SoluzioniDatabase.MultiCatSelect
                ).ToList();
            return SoluzioniDatabase.CacheMultiCat;
        }

        /// <summary>
        /// Loads only the rows of the configured sale price list; GetPrezzoListino searches this
        /// list by product alone.
        /// </summary>
        public static List<TablePrezziListino> RefreshListini()
        {
            var param = new
            {
                IDListino = SoluzioniUtil.GetIDListinoVendita()
            };
            SoluzioniDatabase.CacheListino = DapperHelper.Query<TablePrezziListino>(SoluzioniDatabase.PrezziListinoGetListino, param).ToList();
            return SoluzioniDatabase.CacheListino;
        }

        /// <summary>
        /// Inserts the product from the template if it is missing, updates it if only its
        /// description differs, or just logs it; the price is checked in every case.
        /// </summary>
        public static TableProdotto AggiornaProdotto(decimal idProd, string dexProd, double prezzo, bool interrotto = false)
        {
            TableProdotto prod = GetProdotto(idProd.ToString());
            dexProd = SoluzioniUtil.TruncPulisci(dexProd, 255);
            if (prod == null)
            {
                // CacheProdotti is not null at this point because GetProdotto loaded it just
                // above.
                prod = GetNewProdottoDaModello();
                prod.IDProdotto = SoluzioniUtil.ToId(idProd);
                prod.Prodotto = dexProd;
                prod.IDIVA = SoluzioniUtil.ToId(prod.IDIVA);
                prod.IDClassificazione = SoluzioniUtil.ToId(prod.IDClassificazione);
                prod.IDSocieta = SoluzioniUtil.ToId(prod.IDSocieta);
                prod.IDUnitaDiMisura = SoluzioniUtil.ToId(prod.IDUnitaDiMisura);
                prod.IDFornitore = SoluzioniUtil.ToId(prod.IDFornitore);
                prod.IDModello = SoluzioniUtil.ToId(prod.IDModello);
                prod.Importato = 1;
                prod.Interrotto = interrotto ? "S" : "N";
                // F0 formats the decimal ID with no decimal places, so 1234 becomes the code
                // "1234".
                prod.CodiceProdotto = idProd.ToString("F0");
                prod.DataUltimaModifica = DateTime.Now.ToString();
                SoluzioniUtil.WriteLine("\tINSERT: " + prod.IDProdotto + " " + prod.Prodotto);
                DapperHelper.Execute(SoluzioniDatabase.ProdottiInsert, prod);
                // The new row joins the cache so a repeated ID in the same run takes the update or
                // checked path instead of inserting again.
                SoluzioniDatabase.CacheProdotti.Add(prod);
            }
            else if (prod.Prodotto != dexProd)
            {
                prod.Prodotto = dexProd;
                prod.DataUltimaModifica = DateTime.Now.ToString();
                prod.IDIVA = SoluzioniUtil.ToId(prod.IDIVA);
                prod.IDClassificazione = SoluzioniUtil.ToId(prod.IDClassificazione);
                prod.IDSocieta = SoluzioniUtil.ToId(prod.IDSocieta);
                prod.IDUnitaDiMisura = SoluzioniUtil.ToId(prod.IDUnitaDiMisura);
                prod.IDFornitore = SoluzioniUtil.ToId(prod.IDFornitore);
                prod.IDModello = SoluzioniUtil.ToId(prod.IDModello);
                SoluzioniUtil.WriteLine(string.Format("\tUPDATE: {0} {1}", idProd, dexProd));
                DapperHelper.Execute(SoluzioniDatabase.ProdottiUpdate, prod);
            }
            else
            {
                SoluzioniUtil.WriteLine(string.Format("\tCHECKED: {0} {1}", idProd, dexProd));
            }
            AggiornaPrezzo(SoluzioniUtil.ToId(idProd), SoluzioniUtil.ToId(SoluzioniUtil.GetIDListinoVendita()), prezzo);
            return prod;
        }

        /// <summary>
        /// The first line in the list becomes the main category; with categories 5 then 8, only the
        /// link to 5 has Principale set.
        /// </summary>
        public static void AggiornaCategoria(string idProd, List<ProductCategoryLine> categorie)
        {
            int contatore = 0;
            foreach (ProductCategoryLine productCategoryLine in categorie)
            {
                // The counter grows for every line, including lines whose link already exists, so
                // the main flag always goes to the list's first category.
                contatore++;
                TableMultiCategoria tableMultiCategoria = new TableMultiCategoria();
                tableMultiCategoria.IDMulticategoria = SoluzioniUtil.CreaID(0);
                // A line without an ID is linked to category 0.
                tableMultiCategoria.IDCategoria = SoluzioniUtil.ToId(productCategoryLine.id.GetValueOrDefault(0));
                tableMultiCategoria.IDProdotto = idProd;
                tableMultiCategoria.Principale = (contatore == 1);
                tableMultiCategoria.DataUltimaModifica = DateTime.Now.ToString();
                TableMultiCategoria multiCat = GetMultiCat(tableMultiCategoria.IDProdotto, tableMultiCategoria.IDCategoria);
                // Existing product-category pairs are left as they are and are never updated here,
                // so their main flag stays unchanged.
                if (multiCat == null)
                {
                    SoluzioniUtil.WriteLine(string.Format("\t\tINSERT MULTICATEGORIA: {0} {1} {2}", tableMultiCategoria.IDProdotto, productCategoryLine.id, productCategoryLine.name));
                    DapperHelper.Execute(SoluzioniDatabase.MultiCatInsert, tableMultiCategoria);
                    // CacheMultiCat was loaded by GetMultiCat above, so the new link can be added
                    // to it.
                    SoluzioniDatabase.CacheMultiCat.Add(tableMultiCategoria);
                }
            }
        }

        public static void AggiornaPrezzo(string idProdotto, string idListino, double prezzoListino)
        {
            TablePrezziListino tablePrezziListino = new TablePrezziListino();
            tablePrezziListino.IDListino = SoluzioniUtil.ToId(idListino);
            tablePrezziListino.IDProdotto = SoluzioniUtil.ToId(idProdotto);
            tablePrezziListino.Prezzo = prezzoListino;
            tablePrezziListino.DataUltimaModifica = DateTime.Now.ToString();
            // The existing price is looked up by product ID only, within the cached sale
            // price-list rows.
            TablePrezziListino prezzoEsistente = GetPrezzoListino(tablePrezziListino.IDProdotto);
            if (prezzoEsistente != null)
            {
                // Differences up to 0.001 are ignored: 10.0 against 10.0005 writes nothing, 10.0
                // against 10.01 runs the update.
                if (Math.Abs(prezzoEsistente.Prezzo - tablePrezziListino.Prezzo) > 0.001)
                {
                    DapperHelper.Execute(SoluzioniDatabase.PrezziListinoUpdate, tablePrezziListino);
                    SoluzioniUtil.WriteLine(string.Format("\t\tUPDATE PREZZO: {0} LISTINO {1}", prezzoListino, idListino));
                }
                return;
            }
            // A new row gets a fresh ID and is added to the cache, so a second call for the same
            // product updates it instead of inserting it again.
            tablePrezziListino.IDPrezzoListino = SoluzioniUtil.CreaID(0);
            DapperHelper.Execute(SoluzioniDatabase.PrezziListinoInsert, tablePrezziListino);
            SoluzioniDatabase.CacheListino.Add(tablePrezziListino);
            SoluzioniUtil.WriteLine(string.Format("\t\tINSERT PREZZO: {0} LISTINO {1}", prezzoListino, idListino));
        }

        public static TablePrezziListino GetPrezzoListino(string idProdotto)
        {
            if (SoluzioniDatabase.CacheListino == null)
            {
                RefreshListini();
            }
            return SoluzioniDatabase.CacheListino?.SingleOrDefault(x => SoluzioniUtil.FromId(x.IDProdotto) == SoluzioniUtil.FromId(idProdotto));
        }

        public static TableMultiCategoria GetMultiCat(string idProdotto, string idCategoria)
        {
            if (SoluzioniDatabase.CacheMultiCat == null)
            {
                RefreshMultiCat();
            }
            // A link matches only when both the product and the category IDs are equal after
            // FromId.
            return SoluzioniDatabase.CacheMultiCat?.SingleOrDefault(x => SoluzioniUtil.FromId(x.IDProdotto) == SoluzioniUtil.FromId(idProdotto) && SoluzioniUtil.FromId(x.IDCategoria) == SoluzioniUtil.FromId(idCategoria));
        }


    }
}
