/*
 * Plain data holder for per-variant quantity figures: two IDs, a variant code, a description and
 * three double amounts.
 */
namespace SoluzioniWS.Models
{
    public class ReadEsistenzaOc
    {
        public virtual string IDProdotto { get; set; }
        public virtual string IDVarianteProdotto { get; set; }
        public virtual string CodiceVarianteProdotto { get; set; }
        public virtual string Descrizione { set; get; }
        public virtual double Quantita { get; set; }
        public virtual double Totale { get; set; }
        public virtual double OC { get; set; }

    }
}
