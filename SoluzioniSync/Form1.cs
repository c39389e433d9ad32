/*
 * Windows Forms front end that starts the calls in SyncSoluzioniService and shows their results in
 * resultDataGridView, while the second grid, dataResult, collects progress lines. Form1_Load
 * routes SoluzioniUtil.WriteLine into that log grid and pumps pending window messages after each
 * line, so the window can repaint during the synchronous work the click handlers do on the UI
 * thread. Because pumping can also deliver new clicks mid-operation, every button handler checks
 * inElaborazione first and returns at once while a log line is being pumped. Each handler that
 * fills the result grid clears its rows and columns first, so output from different buttons never
 * mixes.
 */
using SoluzioniWS;
using SoluzioniWS.Models;
using SoluzioniWS.Service;
using System;
using System.Linq;
using System.Windows.Forms;

namespace SoluzioniSync
{
    public partial class Form1 : Form
    {
        // Vero mentre il log lascia alla finestra i suoi eventi: un clic su un altro pulsante allora è ignorato
        private bool inElaborazione;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists what SyncSoluzioniService.SyncProdotti returns, one row per item with its
        /// IDProdotto and Prodotto, with the name column taking the remaining width.
        /// </summary>
        private void btnSyncProdotti_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("id", "id");
            resultDataGridView.Columns.Add("name", "name");

            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            foreach (var item in SyncSoluzioniService.SyncProdotti())
                resultDataGridView.Rows.Add(item.IDProdotto, item.Prodotto);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Same pattern as the product list, filled from SyncAnagrafica with IDANAGRAFICA and
        /// RAGIONESOCIALE.
        /// </summary>
        private void btnClienti_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("id", "id");
            resultDataGridView.Columns.Add("Clienti", "Clienti");

            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            foreach (var item in SyncSoluzioniService.SyncAnagrafica())
                resultDataGridView.Rows.Add(item.IDANAGRAFICA, item.RAGIONESOCIALE);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Same pattern again for categories, reading IDCategoria and Categoria from each
        /// TableCategoria.
        /// </summary>
        private void btnReadCategorie_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("id", "id");
            resultDataGridView.Columns.Add("name", "name");

            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            foreach (TableCategoria item in SyncSoluzioniService.SyncCategorie())
                resultDataGridView.Rows.Add(item.IDCategoria, item.Categoria);

            Cursor.Current = Cursors.Default;
        }


        /// <summary>
        /// Uses a fixed start date of 1 January 2020 instead of GetLastOrder, and adds each
        /// returned item as the single value of the ID column.
        /// </summary>
        private void btnOrdini_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("ID", "ID");
            foreach (var item in SyncSoluzioniService.SyncOrdini(new DateTime(2020, 1, 1)))
                resultDataGridView.Rows.Add(item);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Empties the SoluzioniDatabase cache and both grids.
        /// </summary>
        private void brnFlush_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            SoluzioniDatabase.FlushCache();
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            // Only the log rows are removed, not the Log column, because the WriteLine delegate
            // set in Form1_Load adds rows to dataResult and needs that column to exist.
            dataResult.Rows.Clear();
        }

        /// <summary>
        /// Guarded like the others, so this button cannot close the form while a log line is
        /// pumping messages in the middle of an operation.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            Close();
        }

        /// <summary>
        /// Flushes the cache before reading, then reports the order sync in two rows, one before
        /// the call and one with the count of items returned; the start point comes from
        /// DocumentoService.GetLastOrder("Y").
        /// </summary>
        private void btnSyncAll_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            SoluzioniDatabase.FlushCache();
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("Sincronizzazione Tabella", "Operazione sincronizzazione");
            resultDataGridView.Columns.Add("Stato Operazione", "Stato Operazione");
            resultDataGridView.Columns.Add("Tipo Operazione", "Tipo Operazione");
            resultDataGridView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resultDataGridView.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            Cursor.Current = Cursors.WaitCursor;

            // This row is added before SyncOrdini runs, so it can already be drawn if a log line
            // pumps messages during the call.
            resultDataGridView.Rows.Add("Ordini", "Inizio import", "Lettura");
            var ordiniDaSincro = SyncSoluzioniService.SyncOrdini(DocumentoService.GetLastOrder("Y"));
            resultDataGridView.Rows.Add("Ordini", $"Ordini Nuovi: {ordiniDaSincro.Count()}", "Import da Web");

            Cursor.Current = Cursors.Default;

        }

        /// <summary>
        /// Hooks the log delegate and sets up both grids before any button can be clicked.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Each line is echoed to the console, appended as a row, and made the CurrentCell so
            // the grid scrolls to it (with 5 rows, Rows.Count - 1 selects index 4);
            // Application.DoEvents then lets the form repaint and handle input while the work
            // keeps running on this thread, and inElaborazione is true only for that call, so
            // handlers fired by clicks queued meanwhile return without doing anything.
            SoluzioniUtil.WriteLine = (x) =>
            {
                Console.WriteLine(x);
                dataResult.Rows.Add(x); 
                dataResult.CurrentCell = dataResult.Rows[dataResult.Rows.Count - 1].Cells[0];
                inElaborazione = true;
                Application.DoEvents();
                inElaborazione = false;
            };

            dataResult.RowHeadersVisible = false;
            dataResult.Rows.Clear();
            dataResult.Columns.Clear();
            // The single Log column must exist before the first WriteLine call, since each log row
            // is added with one value.
            dataResult.Columns.Add("Log", "Log");

            dataResult.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            resultDataGridView.RowHeadersVisible = false;

            // Makes the four single-table buttons visible whatever their designer setting.
            btnOrdini.Visible = btnClienti.Visible = btnSyncProdotti.Visible = btnReadCategorie.Visible = true;

            // The initial stock load and cache flush buttons are shown only when
            // SoluzioniUtil.AttivaSincroDisponibilita() returns false.
            btnCarico.Visible = btnFlush.Visible = !SoluzioniUtil.AttivaSincroDisponibilita();
        }

        /// <summary>
        /// Identical to btnSyncAll_Click except that it passes an empty string to GetLastOrder.
        /// </summary>
        private void btnSyncSoloUltimi_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            SoluzioniDatabase.FlushCache();
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("Sincronizzazione Tabella", "Operazione sincronizzazione");
            resultDataGridView.Columns.Add("Stato Operazione", "Stato Operazione");
            resultDataGridView.Columns.Add("Tipo Operazione", "Tipo Operazione");
            resultDataGridView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resultDataGridView.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Add("Ordini", "Inizio import", "Lettura");
            var ordiniDaSincro = SyncSoluzioniService.SyncOrdini(DocumentoService.GetLastOrder(""));
            resultDataGridView.Rows.Add("Ordini", $"Ordini Nuovi: {ordiniDaSincro.Count()}", "Import da Web");

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Passes the id from SoluzioniUtil.GetIdCarico to ImportMovimentoMagazzinoProdotti and
        /// lists each returned product with its id, name and Esistenza quantity.
        /// </summary>
        private void btnCarico_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("id", "id");
            resultDataGridView.Columns.Add("name", "name");
            resultDataGridView.Columns.Add("q.tà", "q.tà");
            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            foreach (ReadProdottoEsistenza item in SyncSoluzioniService.ImportMovimentoMagazzinoProdotti(SoluzioniUtil.GetIdCarico()))
                resultDataGridView.Rows.Add(item.IDProdotto, item.Prodotto, item.Esistenza);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Unlike the order sync handlers, this one does not flush the cache first;
        /// ExportEsistenzaProdotti returns a count that is shown as the number of availabilities
        /// updated on the web.
        /// </summary>
        private void btnCheckMag_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("Sincronizzazione Tabella", "Operazione sincronizzazione");
            resultDataGridView.Columns.Add("Stato Operazione", "Stato Operazione");
            resultDataGridView.Columns.Add("Tipo Operazione", "Tipo Operazione");
            resultDataGridView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resultDataGridView.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            int mod = SyncSoluzioniService.ExportEsistenzaProdotti();

            resultDataGridView.Rows.Add("Prodotti", $"Disponibilità aggiornate su Web: {mod}", "Export su Web");

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Identical to btnSyncAll_Click except that it passes "M" to GetLastOrder.
        /// </summary>
        private void btnSyncUltimoMese_Click(object sender, EventArgs e)
        {
            if (inElaborazione) return;
            SoluzioniDatabase.FlushCache();
            resultDataGridView.Rows.Clear();
            resultDataGridView.Columns.Clear();
            resultDataGridView.Columns.Add("Sincronizzazione Tabella", "Operazione sincronizzazione");
            resultDataGridView.Columns.Add("Stato Operazione", "Stato Operazione");
            resultDataGridView.Columns.Add("Tipo Operazione", "Tipo Operazione");
            resultDataGridView.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            resultDataGridView.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resultDataGridView.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;

            Cursor.Current = Cursors.WaitCursor;
            resultDataGridView.Rows.Add("Ordini", "Inizio import", "Lettura");
            var ordiniDaSincro = SyncSoluzioniService.SyncOrdini(DocumentoService.GetLastOrder("M"));
            resultDataGridView.Rows.Add("Ordini", $"Ordini Nuovi: {ordiniDaSincro.Count()}", "Import da Web");

            Cursor.Current = Cursors.Default;
        }
    }
}
