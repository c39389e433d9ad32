using System;
using System.Collections.Generic;
using System.Linq;
using SoluzioniWS.Models;
using WooCommerceNET.WooCommerce.v2;

namespace SoluzioniWS.Service
{

    public static class AnagraficaService
    {

        public static List<TableAnagrafica> RefreshAnagrafica()
        {
            var sql = new
            {
                IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta())
            };

            SoluzioniDatabase.CacheAnagrafica = DapperHelper.Query<TableAnagrafica>(SoluzioniDatabase.AnagraficaSelect, sql).ToList();
            return SoluzioniDatabase.CacheAnagrafica;
        }

        public static List<TableSpeseAnag> RefreshSpeseAnag()
        {
            var sql = new
            {
                IDSocieta = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta())
            };

            SoluzioniDatabase.CacheSpeseAnag = DapperHelper.Query<TableSpeseAnag>(SoluzioniDatabase.SpeseAnagSelect, sql).ToList();
            return SoluzioniDatabase.CacheSpeseAnag;
        }

        public static TableAnagrafica GetAnagrafica(string idAnag)
        {
            if (SoluzioniDatabase.CacheAnagrafica == null)
                RefreshAnagrafica();

            return SoluzioniDatabase.CacheAnagrafica?.SingleOrDefault(el => SoluzioniUtil.FromId(el.IDANAGRAFICA) == SoluzioniUtil.FromId(idAnag));
        }

        public static List<TableSpeseAnag> GetSpeseAnagrafica(string idAnag)
        {
            if (SoluzioniDatabase.CacheSpeseAnag == null)
                RefreshSpeseAnag();

            return SoluzioniDatabase.CacheSpeseAnag.Where(el => SoluzioniUtil.FromId(el.IDAnagrafica) == SoluzioniUtil.FromId(idAnag)).ToList();
        }

        public static TableAnagrafica GetNewAnagraficaDaModello()
        {
            if (SoluzioniDatabase.ModelloAnag == null)
                SoluzioniDatabase.ModelloAnag = GetAnagrafica(SoluzioniUtil.ToId(SoluzioniUtil.GetIDAnagraficaModello()));

            if( SoluzioniDatabase.ModelloAnag == null )
                throw new Exception("Modello cliente non definito!");

            return (TableAnagrafica)SoluzioniDatabase.ModelloAnag.Clone();
        }

        public static void AddAnagrafica(int id, OrderBilling cat, List<OrderMeta> meta_data)
        {

            var ordine = GetNewAnagraficaDaModello();

            ordine.IDANAGRAFICA = SoluzioniUtil.ToId(id);
            ordine.CODICE = id.ToString();

            ordine.NOMECONTATTO = SoluzioniUtil.Trunc(cat.last_name + " " + cat.first_name,50);
            ordine.RAGIONESOCIALE = SoluzioniUtil.Trunc(string.IsNullOrEmpty(cat.company) ? ordine.NOMECONTATTO : cat.company, 200);
            ordine.INDIRIZZO = SoluzioniUtil.Trunc(cat.address_1.Trim(),150);
            ordine.CITTA = SoluzioniUtil.Trunc(cat.city.Trim(),150);
            ordine.PROVINCIA = SoluzioniUtil.Trunc(cat.state, 2);
            ordine.CAP = SoluzioniUtil.Trunc(cat.postcode,150);
            ordine.TELEFONO = SoluzioniUtil.Trunc(cat.phone,30);
            ordine.EMAIL = SoluzioniUtil.Trunc(cat.email, 150);
            ordine.EmailPec = meta_data.Find(x => (x as OrderMeta).key == @"_billing_PEC")?.value.ToString();
            if( (ordine.EmailPec != null) && !ordine.EmailPec.Contains("@") && (ordine.EmailPec.Length == 7)) {
                ordine.CodiceDestinatario = ordine.EmailPec;
                ordine.EmailPec = "";
            }
            else {
                ordine.CodiceDestinatario = "";
            }
            ordine.CodiceFiscale = (meta_data.Find(x => (x as OrderMeta).key == @"_billing_cf")?.value.ToString() ?? "").ToUpper();
            ordine.PARTITAIVA = (ordine.CodiceFiscale.Length == 11) ? ordine.CodiceFiscale : "";

            ordine.DestinatarioDefault = true;

            ordine.TIPOCLIENTE = "S";
            ordine.TIPOFORNITORE = "N";
            ordine.TIPOAGENTE = "N";
            ordine.TIPOVETTORE = "N";
            ordine.TIPODESTINATARIO = "S";
            ordine.IDSOCIETACONTABILITA = SoluzioniUtil.ToId(SoluzioniUtil.GetIDSocieta());

            ordine.IDAGENTE = SoluzioniUtil.ToId(ordine.IDAGENTE);
            ordine.IDANAGRAFICAPADRE = SoluzioniUtil.ToId(ordine.IDANAGRAFICAPADRE);
            ordine.IDCATEGORIAANAGRAFICA = SoluzioniUtil.ToId(ordine.IDCATEGORIAANAGRAFICA);
            ordine.IDLISTINO = SoluzioniUtil.ToId(ordine.IDLISTINO);
            ordine.IDPAGAMENTO = SoluzioniUtil.ToId(ordine.IDPAGAMENTO);
            ordine.IDTRASPORTO = SoluzioniUtil.ToId(ordine.IDTRASPORTO);
            ordine.IDPORTO = SoluzioniUtil.ToId(ordine.IDPORTO);
            ordine.IDBANCA = SoluzioniUtil.ToId(ordine.IDBANCA);
            ordine.IDZONA = SoluzioniUtil.ToId(ordine.IDZONA);
            ordine.IDPAESE = SoluzioniUtil.ToId(ordine.IDPAESE);

            ordine.Verificato = false;
            ordine.DataInserimento = DateTime.Now.ToString();
            ordine.DataUltimaModifica = DateTime.Now.ToString();

            SoluzioniUtil.WriteLine("INSERT ANAGRAFICA: " + ordine.IDANAGRAFICA + " " + ordine.NOMECONTATTO + " - " + ordine.RAGIONESOCIALE);

            DapperHelper.Execute(SoluzioniDatabase.AnagraficaInsert, ordine);

            SoluzioniDatabase.CacheAnagrafica.Add(ordine);
        }

    }
}
