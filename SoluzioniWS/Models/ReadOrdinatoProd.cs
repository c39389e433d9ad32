/*
 * Pairs a product ID and a variant ID with one double OC amount.
 */
namespace SoluzioniWS.Models
{
    public class ReadOrdinatoProd
    {
        public virtual string IDProdotto { get; set; }
        public virtual string IDVarianteProdotto { get; set; }
        public virtual double OC { get; set; }
    }
}
