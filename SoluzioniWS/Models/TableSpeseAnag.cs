/*
 * Charge row attached to an IDAnagrafica: a spesa ID, a double amount, an IDIVA and a separate
 * double aliquota, each double defaulting to 0.
 */
namespace SoluzioniWS.Models
{
    public class TableSpeseAnag
    {
        public virtual string IDSpesaStandard { get; set; }
        public virtual string IDSpesa { get; set; }
        public virtual string IDAnagrafica { get; set; }
        public virtual double ImportoSpesa { get; set; }
        public virtual string DataUltimaModifica { get; set; }
        public virtual string IDIVA { get; set; }
        public virtual double aliquota { get; set; }
    }
}
