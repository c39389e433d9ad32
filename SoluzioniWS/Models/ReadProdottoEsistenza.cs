/*
 * Flat record for one product: IDs, code, name, two double amounts, a Tipo string, a Stock string
 * beside a separate ManageStock flag, and a parent product ID.
 */
using System;

namespace SoluzioniWS.Models
{
    public class ReadProdottoEsistenza
    {
        public virtual string IDProdotto { get; set; }
        public virtual string CodiceProdotto { get; set; }
        public virtual string Prodotto { get; set; }
        public virtual double Esistenza { get; set; }
        public virtual double Prezzo { get; set; }
        public virtual string Tipo { get; set; }
        public virtual String Stock { get; set; }
        public virtual bool ManageStock { get; set; }
        public virtual string IDProdottoPadre { get; set; }
    }
}
