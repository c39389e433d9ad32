/*
 * Mutable record mirroring one table row: IDs, code, name, address and contact text, two nullable
 * float discounts, type markers and two flags. Every property is virtual, so a subclass can
 * override any of them. Clone gives a field-by-field copy, so one instance can be edited while the
 * other is kept.
 */
using System;

namespace SoluzioniWS.Models
{
    public class TableAnagrafica: ICloneable
    {
        public virtual string IDANAGRAFICA { get; set; }
        public virtual string IDSOCIETACONTABILITA { get; set; }
        /// <summary>
        /// Points at another record of the same kind through its ID. Nothing here checks that it
        /// exists or that it differs from IDANAGRAFICA.
        /// </summary>
        public virtual string IDANAGRAFICAPADRE { get; set; }
        public virtual string IDCATEGORIAANAGRAFICA { get; set; }
        public virtual string IDPAGAMENTO { get; set; }
        public virtual string IDAGENTE { get; set; }
        public virtual string IDTRASPORTO { get; set; }
        public virtual string IDPORTO { get; set; }
        public virtual string IDBANCA { get; set; }
        public virtual string IDZONA { get; set; }
        public virtual string IDPAESE { get; set; }
        public virtual string CODICE { get; set; }
        public virtual string RAGIONESOCIALE { get; set; }
        public virtual string INDIRIZZO { get; set; }
        public virtual string CITTA { get; set; }
        public virtual string PROVINCIA { get; set; }
        public virtual string CAP { get; set; }
        public virtual string PARTITAIVA { get; set; }
        public virtual string CodiceFiscale { get; set; }
        public virtual string TELEFONO { get; set; }
        public virtual string FAX { get; set; }
        public virtual string EMAIL { get; set; }
        public virtual string URL { get; set; }
        public virtual string TITOLOCONTATTO { get; set; }
        public virtual string NOMECONTATTO { get; set; }
        public virtual string MOBILE { get; set; }
        /// <summary>
        /// These are nullable, so a missing discount stays null instead of becoming 0. Code reading
        /// them must handle null.
        /// </summary>
        public virtual float? SCONTO1 { get; set; }
        public virtual float? SCONTO2 { get; set; }
        public virtual string IDLISTINO { get; set; }
        public virtual string TIPOCLIENTE { get; set; }
        public virtual string TIPOFORNITORE { get; set; }
        public virtual string TIPODESTINATARIO { get; set; }
        public virtual string TIPOAGENTE { get; set; }
        public virtual string TIPOVETTORE { get; set; }
        /// <summary>
        /// Both timestamps are plain strings, so no date format is enforced here.
        /// </summary>
        public virtual string DataUltimaModifica { get; set; }
        public virtual string DataInserimento { get; set; }
        public virtual bool Verificato { get; set; }
        public virtual bool DestinatarioDefault { get; set; }
        public virtual string EmailPec { get; set; }
        public virtual string CodiceDestinatario { get; set; }
        /// <summary>
        /// MemberwiseClone copies each property's value. Every member is a string, a nullable float
        /// or a bool, so setting a property on the copy leaves the source unchanged.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
