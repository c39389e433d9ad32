/*
 * Price row tying one product ID to one IDListino, with a double Prezzo that defaults to 0 and a
 * string timestamp.
 */
using System;

namespace SoluzioniWS.Models
{
    public class TablePrezziListino
    {
        public virtual string IDPrezzoListino { get; set; }
        public virtual string IDProdotto { get; set; }
        public virtual string IDListino { get; set; }
        public virtual Double Prezzo { get; set; }
        public virtual string DataUltimaModifica { get; set; }
    }
}
