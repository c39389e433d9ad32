using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SoluzioniWS.Service
{
    public static class WooCommerceHelper
    {
        private static readonly int PageRecord = 100;

        public static List<T> ReadAllData<T>(Func<Dictionary<string, string>, Task<List<T>>> getAll, Dictionary<string, string> paramAggiuntivi = null)
        {
            List<T> listaTutteOrdini = new List<T>();
            bool continueReading = true;
            int pagina = 1;

            while (continueReading)
            {
                Dictionary<string, string> param = new Dictionary<string, string>() { { "per_page", PageRecord.ToString() }, { "page", pagina.ToString() } };

                if (paramAggiuntivi != null && paramAggiuntivi.Any())
                {
                    foreach (KeyValuePair<string, string> param2 in paramAggiuntivi)
                    {
                        param.Add(param2.Key, param2.Value);
                    }
                }

                List<T> listaOrdini = getAll(param).Result;

                if (!listaOrdini.Any())
                {
                    break;
                }

                continueReading = listaOrdini.Count() == PageRecord;
                pagina += 1;

                if (listaTutteOrdini == null)
                {
                    listaTutteOrdini = listaOrdini;
                }
                else
                {
                    listaTutteOrdini.AddRange(listaOrdini);
                }
            }

            return listaTutteOrdini;
        }

        public static string FormatDate(DateTime date)
        {
            return date.ToString(@"yyyy-MM-ddTHH\:mm\:ss");
        }
    }
}
