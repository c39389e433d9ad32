/*
 * Behaviour flags for one document kind, keyed by the TipoDocumentoElenco string.
 */
namespace SoluzioniWS.Models
{
    public class TableTipiDocumentoElenco
    {
        public virtual string TipoDocumentoElenco { get; set; }         
        public virtual string TipoDocumento { get; set; }               
        public virtual bool GestioneMagazzino { get; set; }
        public virtual bool TrasformaDocumenti { get; set; }
        public virtual string DareAvere { get; set; }
        public virtual bool ExportContabilita { get; set; }             
        public virtual bool MovimentiMagazzino { get; set; }
        /// <summary>
        /// Segno and SegnoScadenzario are plain ints with no enforced range; both are 0 when unset.
        /// </summary>
        public virtual int Segno { get; set; }
        public virtual int SegnoScadenzario { get; set; }                
        public virtual string IDTipoDocumentoFeScadenzario { get; set; }
    }
}
