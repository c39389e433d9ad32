/*
 * Category row with a parent-category ID, an owner ID, a name, a string timestamp and three flags.
 */
namespace SoluzioniWS.Models
{
    public class TableCategoria
    {
        public string IDCategoria { get; set; }
        public string IDCategoriaPadre { get; set; }
        public string IDSocieta { get; set; }
        public string Categoria { get; set; }
        public string DataUltimaModifica { get; set; }
        public bool VisibileInternet { get; set; }
        public bool Canone { get; set; }
        public bool Intervento { get; set; }
    }
}
