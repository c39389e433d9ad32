/*
 * One document line, tied to its header by IDDocumento and to a product and optional variant by
 * ID. It carries quantity, unit price, two discounts and a stored line amount.
 */
using System;

namespace SoluzioniWS.Models
{
    public class TableRigheDocumento
    {
        public virtual string IDRigaDocumento { get; set; }
        public virtual string IDDocumento { get; set; }
        public virtual string IDProdotto { get; set; }
        public virtual string IDVarianteProdotto { get; set; }
        public virtual string CodiceProdottoVariante { get; set; }
        public virtual string IDIVA { get; set; }
        public virtual string IDUnitaDiMisura { get; set; }
        public virtual string Descrizione { get; set; }
        public virtual double Quantita { get; set; }
        public virtual Double PrezzoUnitario { get; set; }
        public virtual Double Sconto1 { get; set; }
        public virtual Double Sconto2 { get; set; }
        public virtual Double UnitaPerConfezione { get; set; }
        /// <summary>
        /// Dates are strings, as on the header.
        /// </summary>
        public virtual string DataRichiestaConsegna { get; set; }
        public virtual string DataPresuntaConsegna { get; set; }
        public virtual string IDLotto { get; set; }
        public virtual string DataScadenza { get; set; }
        public virtual Double ProvvigioneAgente { get; set; }
        /// <summary>
        /// ImportoRiga is stored, not derived from Quantita, PrezzoUnitario and the discounts, so
        /// callers must keep these consistent.
        /// </summary>
        public virtual Double ImportoRiga { get; set; }
        /// <summary>
        /// Holds another line's ID as a string. Nothing here checks that the referenced line
        /// exists.
        /// </summary>
        public virtual string RifIDRigaEvasa { get; set; }
        public virtual Boolean NascondiRiga { get; set; }
        public virtual string DataUltimaModifica { get; set; }
        public virtual string FlagRitAcc { get; set; }
        public virtual string StatoRiga { get; set; }
        public virtual string Riferimento { get; set; }
        public virtual string NoteRiga { get; set; }
        public virtual string DescrizioneOpzioni { get; set; }
    }
}
