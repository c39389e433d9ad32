/*
 * Mutable record mirroring one product row: string IDs linking to other rows, codes and text,
 * stock and packaging figures, optional sizes and discounts, publication dates as strings, and
 * visibility flags. Clone returns a shallow field-by-field copy, so one instance can be edited
 * apart from another.
 */
using System;

namespace SoluzioniWS.Models
{
    public class TableProdotto : ICloneable
    {
        public virtual string IDProdotto { get; set; }
        public virtual string IDSocieta { get; set; }
        public virtual string IDModello { get; set; }
        public virtual string IDClassificazione { get; set; }
        public virtual string IDUnitaDiMisura { get; set; }
        public virtual string IDIVA { get; set; }
        public virtual string IDFornitore { get; set; }
        public virtual string CodiceProdotto { get; set; }
        public virtual string CodiceBar { get; set; }
        public virtual string CodiceFornitore { get; set; }
        public virtual int ProgressivoCodeBar { get; set; }
        public virtual string Prodotto { get; set; }
        public virtual double LivelloRinnovoOrdine { get; set; }
        /// <summary>
        /// Interrotto is a string rather than a bool, so this class does not constrain its values.
        /// </summary>
        public virtual string Interrotto { get; set; }
        public virtual double UnitaPerConfezione { get; set; }
        /// <summary>
        /// A short, not a bool; this class does not fix which values it may hold.
        /// </summary>
        public virtual short Importato { get; set; }
        public virtual bool VarianteObbligatoria { get; set; }
        /// <summary>
        /// The nullable doubles from here on keep "not set" (null) apart from 0.
        /// </summary>
        public virtual double? Peso { get; set; }
        public virtual double? Volume { get; set; }
        public virtual string DescrizioneAggiuntiva { get; set; }
        public virtual double? ScontoVendita1 { get; set; }
        public virtual double? ScontoVendita2 { get; set; }
        public virtual string Note { get; set; }
        public virtual double? Altezza { get; set; }
        public virtual double? Larghezza { get; set; }
        public virtual double? Profondita { get; set; }
        public virtual double? Diametro { get; set; }
        public virtual bool Novita { get; set; }
        /// <summary>
        /// Unlike the string IDs above, these two are nullable ints.
        /// </summary>
        public virtual int? IDModalitaPagamento { get; set; }
        public virtual int? IDStatoProdotto { get; set; }
        public virtual double? AccontoPerc { get; set; }
        public virtual bool Pacchetto { get; set; }
        public virtual string DataInizioPubblicazione { get; set; }
        public virtual string DataFinePubblicazione { get; set; }
        public virtual string DescrizioneBreve { get; set; }
        public virtual string TestoHTML { get; set; }
        public virtual string DataUltimaModifica { get; set; }
        public virtual bool VisibileInternet { get; set; }
        public virtual bool Servizio { get; set; }
        public virtual bool RAEE { get; set; }
        public virtual double? Tara { get; set; }
        /// <summary>
        /// Every member is a value type, a nullable value type or a string, so the shallow
        /// MemberwiseClone copy shares no mutable state with the source.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
