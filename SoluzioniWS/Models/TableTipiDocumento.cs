/*
 * Per-company settings for one document type. It names a TableTipiDocumentoElenco entry through
 * TipoDocumentoElenco, along with a report and default e-mail addresses.
 */
namespace SoluzioniWS.Models
{
    public class TableTipiDocumento
    {
        public virtual string IDTipoDocumento { get; set; }
        public virtual string IDCausaleMovimento { get; set; }          
        public virtual string IDSocieta { get; set; }                   
        public virtual string TipoDocumentoElenco { get; set; }         
        /// <summary>
        /// A byte, so only values 0 to 255 fit.
        /// </summary>
        public virtual byte TipoStampa { get; set; }
        public virtual string NomeReport { get; set; }
        public virtual string DataUltimaModifica { get; set; }
        public virtual string EMailMittente { get; set; }
        public virtual string EMailDestinatarioDefault { get; set; }
    }
}
