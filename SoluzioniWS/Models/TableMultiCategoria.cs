/*
 * Link row joining one product ID to one category ID, with a Principale flag and a string
 * timestamp.
 */
namespace SoluzioniWS.Models
{
    public class TableMultiCategoria
    {
        public virtual string IDMulticategoria { get; set; }
        public virtual string IDCategoria { get; set; }
        public virtual string IDProdotto { get; set; }
        public virtual bool Principale { get; set; }
        public virtual string DataUltimaModifica { get; set; }
    }
}
