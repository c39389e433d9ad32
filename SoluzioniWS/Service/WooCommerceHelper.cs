/*
 * Collects every record from a paged source by calling a caller-supplied fetch function page after
 * page, blocking on each task in turn. It also formats DateTime values as text with no zone
 * suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SoluzioniWS.Service
{
    public static class WooCommerceHelper
    {
        private static readonly int PageRecord = 100;

        /// <summary>
        /// Sends per_page=100 with page=1, 2, and so on, and stops on an empty page or one shorter
        /// than 100. For 250 records the pages are 100, 100 and 50, so three calls. For 200 records
        /// the pages are 100 and 100, then an empty third page.
        /// </summary>
        public static List<T> ReadAllData<T>(Func<Dictionary<string, string>, Task<List<T>>> getAll, Dictionary<string, string> paramAggiuntivi = null)
        {
            List<T> listaCompleta = new List<T>();
            bool continueReading = true;
            int pagina = 1;

            while (continueReading)
            {
                Dictionary<string, string> param = new Dictionary<string, string>() { { "per_page", PageRecord.ToString() }, { "page", pagina.ToString() } };

                if (paramAggiuntivi != null && paramAggiuntivi.Any())
                {
                    foreach (KeyValuePair<string, string> parametro in paramAggiuntivi)
                    {
                        // Dictionary.Add throws ArgumentException if an extra key repeats per_page
                        // or page.
                        param.Add(parametro.Key, parametro.Value);
                    }
                }

                // .Result blocks the thread and wraps any failure of the task in an
                // AggregateException.
                List<T> listaPagina = getAll(param).Result;

                if (!listaPagina.Any())
                {
                    break;
                }

                continueReading = listaPagina.Count() == PageRecord;
                pagina += 1;

                if (listaCompleta == null)
                {
                    listaCompleta = listaPagina;
                }
                else
                {
                    listaCompleta.AddRange(listaPagina);
                }
            }

            return listaCompleta;
        }

        public static string FormatDate(DateTime date)
        {
            // The colons are escaped so the output ignores the culture's time separator. T is
            // copied literally.
            return date.ToString(@"yyyy-MM-ddTHH\:mm\:ss");
        }
    }
}
