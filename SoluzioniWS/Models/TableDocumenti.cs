/*
 * Mutable record for one document header. It links to other rows by string ID, is numbered by
 * year, letter and number, keeps dates as strings, and holds discounts and running totals as
 * doubles, plus status flags. Lines attach to it through TableRigheDocumento.IDDocumento and
 * charges through TableSpeseDocumento.IDDocumento. Nothing here keeps the totals in step with
 * those lines.
 */
using System;

namespace SoluzioniWS.Models
{
    public class TableDocumenti
    {
        public virtual string IDDocumento { get; set; }
        public virtual string IDSocieta { get; set; }
        public virtual string IDAnagrafica { get; set; }
        public virtual string IDDestinatario { get; set; }
        public virtual string IDPagamento { get; set; }
        public virtual string IDPorto { get; set; }
        public virtual string IDTrasporto { get; set; }
        public virtual string IDAgente { get; set; }
        public virtual string IDCausale { get; set; }
        public virtual string IDVettore { get; set; }
        public virtual string IDListino { get; set; }
        public virtual string IDDettaglioContatto { get; set; }
        public virtual string IDTipoDocumento { get; set; }
        public virtual string IDDeposito { get; set; }
        /// <summary>
        /// Anno, LetteraDocumento and NumeroDocumento together form the document's numbering. This
        /// class enforces no uniqueness on them.
        /// </summary>
        public virtual int Anno { get; set; }
        public virtual string LetteraDocumento { get; set; }
        public virtual int NumeroDocumento { get; set; }
        /// <summary>
        /// Every date on the header, including DataUltimaModifica, is a string, so parsing and
        /// format are left to callers.
        /// </summary>
        public virtual string DataDocumento { get; set; }
        public virtual string Resa { get; set; }
        public virtual string IDTrasportoACura { get; set; }
        public virtual string AspettoEsteriore { get; set; }
        public virtual string NumeroColli { get; set; }
        public virtual string Peso { get; set; }
        /// <summary>
        /// Sconto1 and Sconto2 are non-nullable doubles, so an unset discount reads as 0.
        /// </summary>
        public virtual Double Sconto1 { get; set; }
        public virtual Double Sconto2 { get; set; }
        public virtual Boolean EsenteIVA { get; set; }
        public virtual string NumeroEsenzioneIva { get; set; }
        public virtual string DataEsenzioneIva { get; set; }
        public virtual Double Acconto { get; set; }
        /// <summary>
        /// The totals are stored values and are not computed from the lines. Whoever saves the
        /// document must set them.
        /// </summary>
        public virtual Double TotaleMerce { get; set; }
        public virtual Double TotaleSconto { get; set; }
        public virtual Double TotaleImponibile { get; set; }
        public virtual Double TotaleIVA { get; set; }
        public virtual Double TotaleBolla { get; set; }
        public virtual Double TotalePeso { get; set; }
        public virtual Double TotaleVolume { get; set; }
        public virtual Double TotaleProvvigione { get; set; }
        public virtual string NumeroDocumentoFornitore { get; set; }
        public virtual string DataDocumentoFornitore { get; set; }
        /// <summary>
        /// Chiuso, Contabilizzato and DaLeggere are plain bools that are false on a new instance.
        /// </summary>
        public virtual Boolean Chiuso { get; set; }
        public virtual string DataRichiestaConsegna { get; set; }
        public virtual string DataPresuntaConsegna { get; set; }
        public virtual string DataValiditaDocumento { get; set; }
        public virtual Boolean Contabilizzato { get; set; }
        public virtual string IDBancaSocieta { get; set; }
        public virtual Boolean DaLeggere { get; set; }
        public virtual string DataUltimaModifica { get; set; }
        public virtual string Note { get; set; }
        public virtual string IDBancaAnagrafica { get; set; }
        public virtual string RiferimentoAggDoc1 { get; set; }
        public virtual string RiferimentoAggDoc2 { get; set; }
        /// <summary>
        /// Unlike the other totals, TotaleGratuita is a string.
        /// </summary>
        public virtual string TotaleGratuita { get; set; }
        public virtual string IDRicevuta { get; set; }
        public virtual Double RitAcc { get; set; }
        public virtual Double ImponibileRitAcc { get; set; }
        public virtual string Stato { get; set; }
        public virtual string Misure { get; set; }
        public virtual Double Lordo { get; set; }
        public virtual string IDCassa { get; set; }
        public virtual string IDOperatore { get; set; }
        public virtual string IDContrattoManutenzione { get; set; }
        public virtual string IDTipologiaIntervento { get; set; }
        public virtual string TempoIntervento { get; set; }
        public virtual string TempoEnasarco { get; set; }
        public virtual Double Enasarco { get; set; }
        public virtual Double ImponibileEnasarco { get; set; }
        public virtual string NumeroDocumentoCliente { get; set; }
        /// <summary>
        /// An int, so it is 0 when never set.
        /// </summary>
        public virtual int RipetibilitaMesiSpostamento { get; set; }        
        public virtual string IDTipoDocumentoFe { get; set; }
        public virtual bool EnasarcoManuale { get; set; }
    }
}
