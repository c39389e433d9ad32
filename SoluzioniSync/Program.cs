/*
 * Fixes the Italian culture, initializes DapperHelper, then runs Form1 on this STA thread until it
 * closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using SoluzioniWS.Service;
using System.Globalization;
using SoluzioniWS;

namespace SoluzioniSync
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Setting both the current and the default thread cultures makes number and date
            // formatting Italian here and on later threads, whatever the machine's regional
            // settings.
            CultureInfo myCI = CultureInfo.CreateSpecificCulture("it-IT");
            Thread.CurrentThread.CurrentCulture = myCI;
            Thread.CurrentThread.CurrentUICulture = myCI;
            CultureInfo.DefaultThreadCurrentCulture = myCI;
            CultureInfo.DefaultThreadCurrentUICulture = myCI;

            // Runs before the form exists, so it is done before any handler reaches the data
            // services.
            DapperHelper.Init();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
