/*
 * Keeps the current company's customer records and their expense rows in static lists on
 * SoluzioniDatabase, and creates new customer records from WooCommerce order billing data. The
 * lookup methods fill a cache through its Refresh method when the cache is still null.
 * AddAnagrafica clones a template customer and fills it from billing fields and order meta. It
 * then inserts the row through Dapper and appends it to the cached list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoluzioniWS.Models;
using WooCommerceNET.WooCommerce.v2;

namespace SoluzioniWS.Service
{

    public static class AnagraficaService
    {

        /// <summary>
        /// Replaces the whole cache with a fresh query filtered by the current company id. It
        /// returns the same list instance held in the cache, so a caller that changes it also
        /// changes the cache.
        /// </summary>
        public static List<TableAnagrafica> RefreshAnagrafica()
        {
            var param = new
            {
                IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta())
            };

            SoluzioniDatabase.CacheAnagrafica = DapperHelper.Query<TableAnagrafica>(SoluzioniDatabase.AnagraficaSelect, param).ToList();
            return SoluzioniDatabase.CacheAnagrafica;
        }

        public static List<TableSpeseAnag> RefreshSpeseAnag()
        {
            var param = new
            {
                IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta())
            };

            SoluzioniDatabase.CacheSpeseAnag = DapperHelper.Query<TableSpeseAnag>(SoluzioniDatabase.SpeseAnagSelect, param).ToList();
            return SoluzioniDatabase.CacheSpeseAnag;
        }

        public static TableAnagrafica GetAnagrafica(string idAnag)
        {
            if (SoluzioniDatabase.CacheAnagrafica == null)
                RefreshAnagrafica();

            // Both ids go through FromId, so two ids that FromId reduces to the same value match.
            // SingleOrDefault returns null when nothing matches and throws if two cached rows map
            // to the same id.
            return SoluzioniDatabase.CacheAnagrafica?.SingleOrDefault(el => SoluzioniUtil.FromId(el.IDANAGRAFICA) == SoluzioniUtil.FromId(idAnag));
        }

        public static List<TableSpeseAnag> GetSpeseAnagrafica(string idAnag)
        {
            if (SoluzioniDatabase.CacheSpeseAnag == null)
                RefreshSpeseAnag();

            // Returns a new filtered list, which is empty when the customer has no expense rows.
            return SoluzioniDatabase.CacheSpeseAnag.Where(el => SoluzioniUtil.FromId(el.IDAnagrafica) == SoluzioniUtil.FromId(idAnag)).ToList();
        }

        public static TableAnagrafica GetNewAnagraficaDaModello()
        {
            // The template customer is looked up once and kept in ModelloAnag, and later calls
            // reuse it.
            if (SoluzioniDatabase.ModelloAnag == null)
                SoluzioniDatabase.ModelloAnag = GetAnagrafica(SoluzioniUtil.ToId(SoluzioniUtil.GetIDAnagraficaModello()));

            if( SoluzioniDatabase.ModelloAnag == null )
                throw new Exception("Modello cliente non definito!");

            // Cloning keeps the caller's edits from changing the shared template.
            return (TableAnagrafica)SoluzioniDatabase.ModelloAnag.Clone();
        }

        public static void AddAnagrafica(int id, OrderBilling billing, List<OrderMeta> meta_data)
        {

            var nuovaAnagrafica = GetNewAnagraficaDaModello();

            // The numeric id becomes both the stored id and the customer code.
            nuovaAnagrafica.IDANAGRAFICA = SoluzioniUtil.ToId(id);
            nuovaAnagrafica.CODICE = id.ToString();

            // The contact name is built as last name, a space, then first name, and cut to 50
            // characters.
            nuovaAnagrafica.NOMECONTATTO = SoluzioniUtil.Trunc(billing.last_name + " " + billing.first_name,50);
            // When the company is empty, the contact name also serves as the business name.
            nuovaAnagrafica.RAGIONESOCIALE = SoluzioniUtil.Trunc(string.IsNullOrEmpty(billing.company) ? nuovaAnagrafica.NOMECONTATTO : billing.company, 200);
            nuovaAnagrafica.INDIRIZZO = SoluzioniUtil.Trunc(billing.address_1.Trim(),150);
            nuovaAnagrafica.CITTA = SoluzioniUtil.Trunc(billing.city.Trim(),150);
            nuovaAnagrafica.PROVINCIA = SoluzioniUtil.Trunc(billing.state, 2);
            nuovaAnagrafica.CAP = SoluzioniUtil.Trunc(billing.postcode,150);
            nuovaAnagrafica.TELEFONO = SoluzioniUtil.Trunc(billing.phone,30);
            nuovaAnagrafica.EMAIL = SoluzioniUtil.Trunc(billing.email, 150);
            nuovaAnagrafica.EmailPec = meta_data.Find(x => x.key == @"_billing_PEC")?.value.ToString();
            // A PEC value with no "@" and exactly 7 characters is treated as a recipient code. For
            // example, "ABC1234" moves to CodiceDestinatario and EmailPec becomes empty. Any other
            // non-null value stays as the PEC.
            if( (nuovaAnagrafica.EmailPec != null) && !nuovaAnagrafica.EmailPec.Contains("@") && (nuovaAnagrafica.EmailPec.Length == 7)) {
                nuovaAnagrafica.CodiceDestinatario = nuovaAnagrafica.EmailPec;
                nuovaAnagrafica.EmailPec = "";
            }
            else {
                nuovaAnagrafica.CodiceDestinatario = "";
            }
            // Missing fiscal-code meta yields an empty string, and any value found is upper-cased.
            nuovaAnagrafica.CodiceFiscale = (meta_data.Find(x => x.key == @"_billing_cf")?.value.ToString() ?? "").ToUpper();
            // Only an 11-character code is copied to PARTITAIVA, so a 16-character code leaves it
            // empty.
            nuovaAnagrafica.PARTITAIVA = (nuovaAnagrafica.CodiceFiscale.Length == 11) ? nuovaAnagrafica.CodiceFiscale : "";

            nuovaAnagrafica.DestinatarioDefault = true;

            nuovaAnagrafica.TIPOCLIENTE = "S";
            nuovaAnagrafica.TIPOFORNITORE = "N";
            nuovaAnagrafica.TIPOAGENTE = "N";
            nuovaAnagrafica.TIPOVETTORE = "N";
            nuovaAnagrafica.TIPODESTINATARIO = "S";
            nuovaAnagrafica.IDSOCIETACONTABILITA = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta());

            // The id fields inherited from the template are passed through ToId again before the
            // insert.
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

            SoluzioniUtil.WriteLine("INSERT ANAGRAFICA: " + nuovaAnagrafica.IDANAGRAFICA + " " + nuovaAnagrafica.NOMECONTATTO + " - " + nuovaAnagrafica.RAGIONESOCIALE);

            DapperHelper.Execute(SoluzioniDatabase.AnagraficaInsert, nuovaAnagrafica);

            // The new row is appended after the insert, so GetAnagrafica finds it without a
            // refresh.
            SoluzioniDatabase.CacheAnagrafica.Add(nuovaAnagrafica);
        }

    }
}
