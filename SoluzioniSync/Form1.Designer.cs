namespace SoluzioniSync
{
    partial class Form1
    {   
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnReadCategorie;
        private System.Windows.Forms.Button btnSyncProdotti;
        private System.Windows.Forms.DataGridView resultDataGridView;
        private System.Windows.Forms.Button btnClienti;
        private System.Windows.Forms.Button btnOrdini;
        private System.Windows.Forms.Button btnFlush;
        private System.Windows.Forms.Button btnSyncAll;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGridView dataResult;
        private System.Windows.Forms.Button btnSyncSoloUltimi;
        private System.Windows.Forms.Button btnCarico;
        private System.Windows.Forms.Button btnCheckMag;
        private System.Windows.Forms.Button btnSyncUltimoMese;

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnReadCategorie = new System.Windows.Forms.Button();
            this.btnSyncProdotti = new System.Windows.Forms.Button();
            this.resultDataGridView = new System.Windows.Forms.DataGridView();
            this.btnClienti = new System.Windows.Forms.Button();
            this.btnOrdini = new System.Windows.Forms.Button();
            this.btnFlush = new System.Windows.Forms.Button();
            this.btnSyncAll = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.dataResult = new System.Windows.Forms.DataGridView();
            this.btnSyncSoloUltimi = new System.Windows.Forms.Button();
            this.btnCarico = new System.Windows.Forms.Button();
            this.btnCheckMag = new System.Windows.Forms.Button();
            this.btnSyncUltimoMese = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.resultDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataResult)).BeginInit();
            this.SuspendLayout();
            // 
            // btnReadCategorie
            // 
            this.btnReadCategorie.Location = new System.Drawing.Point(14, 463);
            this.btnReadCategorie.Name = "btnReadCategorie";
            this.btnReadCategorie.Size = new System.Drawing.Size(137, 20);
            this.btnReadCategorie.TabIndex = 0;
            this.btnReadCategorie.Text = "Categorie";
            this.btnReadCategorie.UseVisualStyleBackColor = true;
            this.btnReadCategorie.Click += new System.EventHandler(this.btnReadCategorie_Click);
            // 
            // btnSyncProdotti
            // 
            this.btnSyncProdotti.Location = new System.Drawing.Point(157, 463);
            this.btnSyncProdotti.Name = "btnSyncProdotti";
            this.btnSyncProdotti.Size = new System.Drawing.Size(137, 20);
            this.btnSyncProdotti.TabIndex = 2;
            this.btnSyncProdotti.Text = "Prodotti";
            this.btnSyncProdotti.UseVisualStyleBackColor = true;
            this.btnSyncProdotti.Click += new System.EventHandler(this.btnSyncProdotti_Click);
            // 
            // resultDataGridView
            // 
            this.resultDataGridView.AllowUserToAddRows = false;
            this.resultDataGridView.AllowUserToDeleteRows = false;
            this.resultDataGridView.AllowUserToResizeRows = false;
            this.resultDataGridView.Location = new System.Drawing.Point(12, 50);
            this.resultDataGridView.Name = "resultDataGridView";
            this.resultDataGridView.ReadOnly = true;
            this.resultDataGridView.Size = new System.Drawing.Size(711, 407);
            this.resultDataGridView.TabIndex = 5;
            // 
            // btnClienti
            // 
            this.btnClienti.Location = new System.Drawing.Point(300, 463);
            this.btnClienti.Name = "btnClienti";
            this.btnClienti.Size = new System.Drawing.Size(137, 20);
            this.btnClienti.TabIndex = 6;
            this.btnClienti.Text = "Clienti";
            this.btnClienti.UseVisualStyleBackColor = true;
            this.btnClienti.Click += new System.EventHandler(this.btnClienti_Click);
            // 
            // btnOrdini
            // 
            this.btnOrdini.Location = new System.Drawing.Point(443, 463);
            this.btnOrdini.Name = "btnOrdini";
            this.btnOrdini.Size = new System.Drawing.Size(137, 20);
            this.btnOrdini.TabIndex = 7;
            this.btnOrdini.Text = "Ordini";
            this.btnOrdini.UseVisualStyleBackColor = true;
            this.btnOrdini.Click += new System.EventHandler(this.btnOrdini_Click);
            // 
            // btnFlush
            // 
            this.btnFlush.Location = new System.Drawing.Point(895, 463);
            this.btnFlush.Name = "btnFlush";
            this.btnFlush.Size = new System.Drawing.Size(137, 20);
            this.btnFlush.TabIndex = 8;
            this.btnFlush.Text = "Flush cache";
            this.btnFlush.UseVisualStyleBackColor = true;
            this.btnFlush.Click += new System.EventHandler(this.brnFlush_Click);
            // 
            // btnSyncAll
            // 
            this.btnSyncAll.Location = new System.Drawing.Point(12, 12);
            this.btnSyncAll.Name = "btnSyncAll";
            this.btnSyncAll.Size = new System.Drawing.Size(137, 32);
            this.btnSyncAll.TabIndex = 9;
            this.btnSyncAll.Text = "Sincronizza ultimo anno";
            this.btnSyncAll.UseVisualStyleBackColor = true;
            this.btnSyncAll.Click += new System.EventHandler(this.btnSyncAll_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(586, 12);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(137, 32);
            this.btnClose.TabIndex = 10;
            this.btnClose.Text = "Chiudi";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // dataResult
            // 
            this.dataResult.AllowUserToAddRows = false;
            this.dataResult.AllowUserToDeleteRows = false;
            this.dataResult.AllowUserToResizeRows = false;
            this.dataResult.Location = new System.Drawing.Point(729, 50);
            this.dataResult.Name = "dataResult";
            this.dataResult.ReadOnly = true;
            this.dataResult.Size = new System.Drawing.Size(303, 407);
            this.dataResult.TabIndex = 11;
            // 
            // btnSyncSoloUltimi
            // 
            this.btnSyncSoloUltimi.Location = new System.Drawing.Point(300, 12);
            this.btnSyncSoloUltimi.Name = "btnSyncSoloUltimi";
            this.btnSyncSoloUltimi.Size = new System.Drawing.Size(137, 32);
            this.btnSyncSoloUltimi.TabIndex = 12;
            this.btnSyncSoloUltimi.Text = "Sincronizza solo ultimi";
            this.btnSyncSoloUltimi.UseVisualStyleBackColor = true;
            this.btnSyncSoloUltimi.Click += new System.EventHandler(this.btnSyncSoloUltimi_Click);
            // 
            // btnCarico
            // 
            this.btnCarico.Location = new System.Drawing.Point(586, 463);
            this.btnCarico.Name = "btnCarico";
            this.btnCarico.Size = new System.Drawing.Size(137, 20);
            this.btnCarico.TabIndex = 13;
            this.btnCarico.Text = "Carico Iniziale";
            this.btnCarico.UseVisualStyleBackColor = true;
            this.btnCarico.Click += new System.EventHandler(this.btnCarico_Click);
            // 
            // btnCheckMag
            // 
            this.btnCheckMag.Location = new System.Drawing.Point(443, 12);
            this.btnCheckMag.Name = "btnCheckMag";
            this.btnCheckMag.Size = new System.Drawing.Size(137, 32);
            this.btnCheckMag.TabIndex = 14;
            this.btnCheckMag.Text = "Controllo Magazzino";
            this.btnCheckMag.UseVisualStyleBackColor = true;
            this.btnCheckMag.Click += new System.EventHandler(this.btnCheckMag_Click);
            // 
            // btnSyncUltimoMese
            // 
            this.btnSyncUltimoMese.Location = new System.Drawing.Point(157, 12);
            this.btnSyncUltimoMese.Name = "btnSyncUltimoMese";
            this.btnSyncUltimoMese.Size = new System.Drawing.Size(137, 32);
            this.btnSyncUltimoMese.TabIndex = 15;
            this.btnSyncUltimoMese.Text = "Sincronizza ultimo mese";
            this.btnSyncUltimoMese.UseVisualStyleBackColor = true;
            this.btnSyncUltimoMese.Click += new System.EventHandler(this.btnSyncUltimoMese_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1040, 488);
            this.Controls.Add(this.btnSyncUltimoMese);
            this.Controls.Add(this.btnCheckMag);
            this.Controls.Add(this.btnCarico);
            this.Controls.Add(this.btnSyncSoloUltimi);
            this.Controls.Add(this.dataResult);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSyncAll);
            this.Controls.Add(this.btnFlush);
            this.Controls.Add(this.btnOrdini);
            this.Controls.Add(this.btnClienti);
            this.Controls.Add(this.resultDataGridView);
            this.Controls.Add(this.btnSyncProdotti);
            this.Controls.Add(this.btnReadCategorie);
            this.Name = "Form1";
            this.Text = "Sincronizzazione WooCommerce";
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.resultDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataResult)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
