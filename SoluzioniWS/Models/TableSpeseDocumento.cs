/*
 * Charge applied to one document, joined by IDDocumento, with a spesa ID, an IDIVA and a double
 * amount.
 */
namespace SoluzioniWS.Models
{
    public class TableSpeseDocumento
    {
        public virtual string IDSpeseDocumento { get; set; }
        public virtual string IDDocumento { get; set; }
        public virtual string IDSpesa { get; set; }
        public virtual string IDIVA { get; set; }
        public virtual double ImportoSpesa { get; set; }
        public virtual string DataUltimaModifica { get; set; }
    }
}
