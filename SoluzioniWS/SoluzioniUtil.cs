/*
 * Helpers for identifiers, settings and text. Identifiers are decimals held as strings with four
 * decimals: CreaID builds them from the day, the time and a counter, ToId formats them, and FromId
 * and ToInt read them back. The GetID methods pass appSettings values through ToId.
 */
using System;
using System.Configuration;
using System.Text.RegularExpressions;

namespace SoluzioniWS
{
    public static class SoluzioniUtil
    {
        /// <summary>
        /// CreaID's counter of IDs issued under the time stamp held in mylasttime.
        /// </summary>
        private static long contatore = 0;
        private static string mylasttime = "";

        /// <summary>
        /// tk is the whole days since the fixed base date followed by the whole seconds since
        /// midnight times 100, so day 9000 at 3600.7 s gives '9000360000'. The counter runs from 1
        /// to 99 per tk, and the 100th call busy-waits for the next second and restarts at 0. For
        /// idUtente 123, the code keeps 23 and appends 0.2300 (separator per culture) after tk and
        /// the counter.
        /// </summary>
        public static string CreaID(int idUtente)
        {
            TimeSpan realTime = DateTime.Now - DateTime.Today;
            long newEpoch = (long)(new DateTime(2000, 1, 1).ToOADate());
            string tk = ((long)DateTime.Today.ToOADate() - newEpoch).ToString() + ((long)(realTime.TotalSeconds) * 100).ToString();
            if (tk != mylasttime)
                contatore = 0;
            contatore += 1;
            if (contatore > 99)
            {
                while (tk == mylasttime)
                {
                    realTime = DateTime.Now - DateTime.Today;
                    tk = ((long)DateTime.Today.ToOADate() - newEpoch).ToString() + ((long)(realTime.TotalSeconds) * 100).ToString();
                }
                contatore = 0;
            }
            mylasttime = tk;
            idUtente = idUtente % 100;
            decimal id;
            if (decimal.TryParse(tk + contatore.ToString() + (idUtente / (decimal)100).ToString("N4"), out id))
                return id.ToId();
            throw new Exception("Impossibile generare la chiave. Si è verificato un errore imprevisto durante l'operazione.");
        }

        /// <summary>
        /// Builds a #-delimited date literal for the SQL text.
        /// </summary>
        public static string DateToSql(DateTime date)
        {
            return "#" + date.ToString("yyyy-MM-dd HH:mm:ss") + "#";
        }

        public static string GetIDSocieta()
        {
            return GetConfigId("IdSocieta");
        }

        public static string GetIDProdottoModello()
        {
            return GetConfigId("IdProdottoModello");
        }

        public static string GetIDAnagraficaModello()
        {
            return GetConfigId("IdAnagraficaModello");
        }

        public static string GetIDListinoAcquisto()
        {
            return GetConfigId("IdListinoAcquisto");
        }

        public static string GetIDListinoVendita()
        {
            return GetConfigId("IdListinoVendita");
        }

        /// <summary>
        /// str must not be null, and strings no longer than the limit are returned as they are.
        /// </summary>
        public static string Trunc(this string str, int lenght)
        {
            if (str.Length <= lenght)
                return str;
            return str.Substring(0, lenght);
        }

        public static string TruncPulisci(this string str, int lenght)
        {
            str = SoluzioniUtil.PulisciString(str);
            if (str.Length <= lenght)
                return str;
            return str.Substring(0, lenght);
        }

        /// <summary>
        /// Dots become commas before Convert.ToDecimal parses with the current culture, and null or
        /// empty gives 0.
        /// </summary>
        public static decimal FromId(this string idStr)
        {
            if (!string.IsNullOrEmpty(idStr))
                return Convert.ToDecimal(idStr.Replace(".", ","));
            return 0;
        }

        /// <summary>
        /// Truncates the parsed value toward zero, so 12.9 gives 12.
        /// </summary>
        public static int ToInt(this string idStr)
        {
            if (!string.IsNullOrEmpty(idStr))
                return (int)(Convert.ToDecimal(idStr.Replace(".", ",")));
            return 0;
        }

        public static string ToId(this decimal id)
        {
            return id.ToString("F4");
        }

        /// <summary>
        /// Null or empty comes back unchanged, a zero value becomes null, and any other value gets
        /// its dots turned into commas.
        /// </summary>
        public static string ToId(this string id)
        {
            if (string.IsNullOrEmpty(id))
                return id;
            if (id.FromId() == 0)
                return null;
            return id.Replace(".", ",");
        }

        /// <summary>
        /// For example, 5 gives 5.0000, with the separator set by culture; the nullable overloads
        /// treat null as 0.
        /// </summary>
        public static string ToId(this int id)
        {
            return id.ToString("F4");
        }

        public static string ToId(this int? id)
        {
            return (id ?? 0).ToString("F4");
        }

        public static string ToId(this long id)
        {
            return id.ToString("F4");
        }

        public static string ToId(this long? id)
        {
            return (id ?? 0).ToString("F4");
        }

        /// <summary>
        /// A missing key gives null, since ToId passes null through.
        /// </summary>
        public static string GetConfigId(string key)
        {
            return ConfigurationManager.AppSettings[key].ToId();
        }

        public static string GetConfig(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        public static string GetIdTipoDocumentoOC()
        {
            return GetConfigId("IdTipoDocumentoOC");
        }

        public static string GetIdTipoDocumentoMG()
        {
            return GetConfigId("IdTipoDocumentoMG");
        }

        public static string GetIdCarico()
        {
            return GetConfigId("IdCausaleCarico");
        }

        public static string GetIdNoMov()
        {
            return GetConfigId("IdCausaleNoMov");
        }

        public static string GetIdScarico()
        {
            return GetConfigId("IdCausaleScarico");
        }

        /// <summary>
        /// True for anything but exactly '0', including a missing key.
        /// </summary>
        public static bool AttivaSincroDisponibilita()
        {
            return ConfigurationManager.AppSettings["AttivaSincroDisponibilita"] != "0";
        }

        public static double ToDouble(this decimal? value)
        {
            return (value ?? 0).ToDouble();
        }

        /// <summary>
        /// Rounds to two decimals, and the nullable overload maps null to 0.
        /// </summary>
        public static double ToDouble(this decimal value)
        {
            return Math.Round((double)value, 2);
        }

        /// <summary>
        /// Runs of symbols become one space, then non-ASCII characters are deleted, then each
        /// |-separated phrase from EliminaDescrizioni (which must be set) is removed. Last, *
        /// becomes - and double spaces are halved once, so three spaces end as two.
        /// </summary>
        public static string PulisciString(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            var removeSentence = ConfigurationManager.AppSettings["EliminaDescrizioni"].Trim();

            //Sostituisco tutti i  caratteri non ASCII in spazio, perchè WooCommerce non li accetta!!!
            s = Regex.Replace(s, "[€£$“&'<>]+", " ");
            s = Regex.Replace(s, @"[^\u0000-\u007F]+", string.Empty);
            if (!string.IsNullOrEmpty(removeSentence))
            {
                foreach (var stringa in removeSentence.Split('|'))
                {
                    if (!string.IsNullOrEmpty(stringa) && !string.IsNullOrEmpty(s))
                        s = s.Replace(stringa, "");
                }
            }
            s = s.Replace("*", "-").Replace("  ", " ");
            return s;
        }

        /// <summary>
        /// Replaceable output sink that writes to the console by default.
        /// </summary>
        public static Action<string> WriteLine = x => Console.WriteLine(x);
    }

}
