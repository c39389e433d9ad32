/*
 * Holds the SQL text and in-memory caches that the rest of the service shares, written in the
 * Access (Jet) SQL dialect and run through OLE DB or ODBC with Dapper. Every query is a public
 * static string whose parameters are written as ?Name?, the form Dapper turns into positional ?
 * markers, so the caller's parameter object must expose properties with exactly those names. The
 * cache lists and the two model records are static, so one set serves every caller in the process,
 * and FlushCache resets all of them together. Nothing here opens a connection: callers pick a
 * string, supply parameters and execute it.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using SoluzioniWS.Models;
using System.Data.Odbc;
using Dapper;

namespace SoluzioniWS.Service
{
    public static class SoluzioniDatabase
    {
        #region Campi
        /// <summary>
        /// Cached result lists, one per table or query, kept as static fields so every request
        /// reads and writes the same instances until FlushCache drops them.
        /// </summary>
        public static List<TablePrezziListino> CacheListino;
        public static List<TableMultiCategoria> CacheMultiCat;
        public static List<TableAnagrafica> CacheAnagrafica;
        public static List<TableProdotto> CacheProdotti;
        public static List<TableCategoria> CacheCategorie;
        public static List<TableSpeseAnag> CacheSpeseAnag;
        /// <summary>
        /// Single cached records of customer and product type, shared like the lists above and
        /// cleared by the same flush.
        /// </summary>
        public static TableAnagrafica ModelloAnag;
        public static TableProdotto ModelloProd;
        #endregion Campi

        #region Query

        #region General
        /// <summary>
        /// Nulls every cache and both model records in one call, so after it returns any reader
        /// gets null until something assigns the field again; a partial reset would leave lists
        /// from different moments mixed together.
        /// </summary>
        public static void FlushCache()
        {
            CacheListino = null;
            CacheMultiCat = null;
            CacheAnagrafica = null;
            CacheProdotti = null;
            CacheCategorie = null;
            CacheSpeseAnag = null;
            ModelloAnag = null;
            ModelloProd = null;
        }
        #endregion General

        #region Query Categorie
        /// <summary>
        /// Reads every category with no company filter, unlike the product and customer selects
        /// below.
        /// </summary>
        public static string CategorieSelect = @"SELECT * FROM Categorie";
        /// <summary>
        /// The caller supplies IDCategoria itself, so the key must be generated before the insert
        /// runs.
        /// </summary>
        public static string CategorieInsert = @"INSERT INTO Categorie (IDCategoria, Categoria, IDSocieta, IDCategoriaPadre, VisibileInternet, Canone, Intervento, DataUltimaModifica) Values (?IDCategoria?, ?Categoria?, ?IDSocieta?, ?IDCategoriaPadre?, ?VisibileInternet?, ?Canone?, ?Intervento?, ?DataUltimaModifica?);";
        /// <summary>
        /// Matches on IDCategoria and never rewrites it, so the parameter object's IDCategoria
        /// picks the row to change.
        /// </summary>
        public static string CategorieUpdate = @"UPDATE Categorie SET Categoria=?Categoria?, IDSocieta=?IDSocieta?, IDCategoriaPadre=?IDCategoriaPadre?, VisibileInternet=?VisibileInternet?, Canone=?Canone?, Intervento=?Intervento?, DataUltimaModifica=?DataUltimaModifica? WHERE IDCategoria=?IDCategoria?";
        #endregion Query Categorie

        #region Query Prodotti
        /// <summary>
        /// Only products of one company are returned; the parameter object needs an IDSocieta
        /// property.
        /// </summary>
        public static string ProdottiSelect = @"SELECT * FROM CatalogoProdotti WHERE IDSocieta=?IDSocieta?";
        /// <summary>
        /// CodiceProdotto, IDSocieta and Interrotto are written here only, because ProdottiUpdate
        /// does not set them.
        /// </summary>
        public static string ProdottiInsert = @"INSERT INTO CatalogoProdotti (IDProdotto, CodiceProdotto, Prodotto, IDSocieta, VisibileInternet, DataUltimaModifica, IDUnitaDiMisura, IDFornitore, IDIVA, IDClassificazione, UnitaPerConfezione, Importato, Interrotto) Values (?IDProdotto?, ?CodiceProdotto?, ?Prodotto?, ?IDSocieta?, ?VisibileInternet?, ?DataUltimaModifica?, ?IDUnitaDiMisura?, ?IDFornitore?, ?IDIVA?, ?IDClassificazione?, ?UnitaPerConfezione?, ?Importato?, ?Interrotto?);";
        /// <summary>
        /// Row chosen by IDProdotto; fields absent from the SET list keep whatever the insert
        /// stored.
        /// </summary>
        public static string ProdottiUpdate = @"UPDATE CatalogoProdotti SET Prodotto=?Prodotto?, VisibileInternet=?VisibileInternet?, DataUltimaModifica=?DataUltimaModifica?, IDUnitaDiMisura=?IDUnitaDiMisura?, IDFornitore=?IDFornitore?, IDIVA=?IDIVA?, IDClassificazione=?IDClassificazione?, UnitaPerConfezione=?UnitaPerConfezione?, Importato=?Importato? WHERE IDProdotto=?IDProdotto?";
        /// <summary>
        /// Loads every price of one list, selected by IDListino.
        /// </summary>
        public static string PrezziListinoGetListino = @"SELECT * FROM PrezziListino WHERE IDListino=?IDListino?";
        /// <summary>
        /// IDPrezzoListino is passed in by the caller rather than produced by the database.
        /// </summary>
        public static string PrezziListinoInsert = @"INSERT INTO PrezziListino (IDPrezzoListino, IDListino, IDProdotto, Prezzo, DataUltimaModifica) Values (?IDPrezzoListino?, ?IDListino?, ?IDProdotto?, ?Prezzo?, ?DataUltimaModifica?);";
        /// <summary>
        /// Matches on the IDListino and IDProdotto pair instead of IDPrezzoListino, so every row
        /// holding that pair gets the new price and date.
        /// </summary>
        public static string PrezziListinoUpdate = @"UPDATE PrezziListino SET Prezzo=?Prezzo?, DataUltimaModifica=?DataUltimaModifica?  WHERE IDListino=?IDListino? AND IDProdotto=?IDProdotto?";
        public static string MultiCatSelect = @"SELECT * FROM Multicategoria";
        /// <summary>
        /// Links a product to a category; Principale marks one such link, and the caller again
        /// provides the row key.
        /// </summary>
        public static string MultiCatInsert = @"INSERT INTO Multicategoria (IDMulticategoria, IDCategoria, IDProdotto, Principale, DataUltimaModifica) Values (?IDMulticategoria?, ?IDCategoria?, ?IDProdotto?, ?Principale?, ?DataUltimaModifica?);";
        #endregion Query Prodotti

        #region Query Clienti
        /// <summary>
        /// The placeholder is called IDSocieta even though the column is IDSOCIETACONTABILITA, so
        /// the parameter object can keep the same property name as the product query.
        /// </summary>
        public static string AnagraficaSelect = @"SELECT * FROM ANAGRAFICA WHERE IDSOCIETACONTABILITA=?IDSocieta?";
        /// <summary>
        /// All keys, including IDANAGRAFICA, come from the caller; every column listed needs a
        /// matching property on the parameter object.
        /// </summary>
        public static string AnagraficaInsert = @"INSERT INTO ANAGRAFICA (IDANAGRAFICA, IDSOCIETACONTABILITA, IDANAGRAFICAPADRE, IDCATEGORIAANAGRAFICA, IDPAGAMENTO, IDAGENTE, IDTRASPORTO, IDPORTO, IDBANCA, IDZONA, IDPAESE, CODICE, RAGIONESOCIALE, INDIRIZZO, CITTA, PROVINCIA, CAP, PARTITAIVA, CodiceFiscale, TELEFONO, FAX, EMAIL, URL, MOBILE,SCONTO1, SCONTO2, IDLISTINO, TIPOCLIENTE, TIPOFORNITORE, TIPODESTINATARIO, TIPOAGENTE, TIPOVETTORE, DataUltimaModifica, DataInserimento, Verificato, EmailPec, CodiceDestinatario, TITOLOCONTATTO, NOMECONTATTO, DestinatarioDefault) Values (?IDANAGRAFICA?, ?IDSOCIETACONTABILITA?, ?IDANAGRAFICAPADRE?, ?IDCATEGORIAANAGRAFICA?, ?IDPAGAMENTO?, ?IDAGENTE?, ?IDTRASPORTO?, ?IDPORTO?, ?IDBANCA?,?IDZONA?, ?IDPAESE?, ?CODICE?, ?RAGIONESOCIALE?, ?INDIRIZZO?, ?CITTA?, ?PROVINCIA?, ?CAP?, ?PARTITAIVA?, ?CodiceFiscale?, ?TELEFONO?, ?FAX?, ?EMAIL?, ?URL?, ?MOBILE?,?SCONTO1?, ?SCONTO2?, ?IDLISTINO?, ?TIPOCLIENTE?, ?TIPOFORNITORE?, ?TIPODESTINATARIO?, ?TIPOAGENTE?, ?TIPOVETTORE?, ?DataUltimaModifica?, ?DataInserimento?, ?Verificato?, ?EmailPec?, ?CodiceDestinatario?, ?TITOLOCONTATTO?, ?NOMECONTATTO?,?DestinatarioDefault?);";
        /// <summary>
        /// Returns each standard expense row together with its expense's IDIVA and VAT rate,
        /// limited to customers of one company through the nested Access-style joins.
        /// </summary>
        public static string SpeseAnagSelect = @"SELECT SpeseStandard.*, Spese.IDIVA, IVA.aliquota FROM (Spese INNER JOIN IVA ON Spese.IDIVA = IVA.idiva) INNER JOIN (Anagrafica INNER JOIN SpeseStandard ON Anagrafica.IDANAGRAFICA = SpeseStandard.IDAnagrafica) ON Spese.IDSpesa = SpeseStandard.IDSpesa WHERE Anagrafica.IDSOCIETACONTABILITA=?IDSocieta?";
        #endregion Query Clienti

        #region Query Documenti
        /// <summary>
        /// MAX over no matching rows yields a single NULL value rather than an empty result, so the
        /// caller gets null when the company has no document of that type.
        /// </summary>
        public static string GetLastOrderDateSelect = @"SELECT MAX(DataDocumento) FROM Documenti WHERE IDSocieta=?IDSocieta? AND IDTipoDocumento=?IDTipoDocumento?";
        public static string GetDocumentiDaDataSelect = @"SELECT * FROM Documenti WHERE IDSocieta=?IDSocieta? AND DataDocumento>=?DataDocumento? AND IDTipoDocumento=?IDTipoDocumento?";
        /// <summary>
        /// TOP 1 with descending order gives the highest number for that year and type, e.g. 17
        /// when 3, 17 and 9 exist; with no document that year it returns no row at all.
        /// </summary>
        public static string GetLastNumeroDocSelect = @"SELECT TOP 1 NumeroDocumento FROM Documenti WHERE IDSocieta=?IDSocieta? AND IDTipoDocumento=?IDTipoDocumento? AND Anno=?Anno? ORDER BY NumeroDocumento DESC";
        /// <summary>
        /// Header insert with a caller-supplied IDDocumento; the line and expense inserts below tie
        /// their rows to this header through the same value.
        /// </summary>
        public static string DocumentoInsert = @"INSERT INTO Documenti (IDDocumento, IDSocieta, IDAnagrafica, IDDestinatario, IDPagamento, IDPorto, IDTrasporto, IDAgente, IDCausale, IDVettore, IDListino, IDDettaglioContatto, IDTipoDocumento, IDDeposito, Anno, NumeroDocumento, LetteraDocumento, DataDocumento, Resa, IDTrasportoACura, AspettoEsteriore, NumeroColli, Peso, Sconto1, Sconto2, EsenteIVA, NumeroEsenzioneIva, DataEsenzioneIva, Acconto, TotaleMerce, TotaleSconto, TotaleImponibile, TotaleIVA, TotaleBolla, TotalePeso, TotaleVolume, TotaleProvvigione, NumeroDocumentoFornitore, DataDocumentoFornitore, Chiuso, DataRichiestaConsegna, DataPresuntaConsegna, DataValiditaDocumento, Contabilizzato, IDBancaSocieta, DaLeggere, DataUltimaModifica, [Note], IDBancaAnagrafica, RiferimentoAggDoc1, RiferimentoAggDoc2, TotaleGratuita, IDRicevuta, RitAcc, ImponibileRitAcc, Stato, Misure, Lordo, IDCassa, IDOperatore, IDContrattoManutenzione, IDTipologiaIntervento, TempoIntervento, Enasarco, ImponibileEnasarco, NumeroDocumentoCliente, RipetibilitaMesiSpostamento, IDTipoDocumentoFe, EnasarcoManuale) Values (?IDDocumento?, ?IDSocieta?, ?IDAnagrafica?, ?IDDestinatario?, ?IDPagamento?, ?IDPorto?, ?IDTrasporto?, ?IDAgente?, ?IDCausale?, ?IDVettore?, ?IDListino?, ?IDDettaglioContatto?, ?IDTipoDocumento?, ?IDDeposito?, ?Anno?, ?NumeroDocumento?, ?LetteraDocumento?, ?DataDocumento?, ?Resa?, ?IDTrasportoACura?, ?AspettoEsteriore?, ?NumeroColli?, ?Peso?, ?Sconto1?, ?Sconto2?, ?EsenteIVA?, ?NumeroEsenzioneIva?, ?DataEsenzioneIva?, ?Acconto?, ?TotaleMerce?, ?TotaleSconto?, ?TotaleImponibile?, ?TotaleIVA?, ?TotaleBolla?, ?TotalePeso?, ?TotaleVolume?, ?TotaleProvvigione?, ?NumeroDocumentoFornitore?, ?DataDocumentoFornitore?, ?Chiuso?, ?DataRichiestaConsegna?, ?DataPresuntaConsegna?, ?DataValiditaDocumento?, ?Contabilizzato?, ?IDBancaSocieta?, ?DaLeggere?, ?DataUltimaModifica?, ?Note?, ?IDBancaAnagrafica?, ?RiferimentoAggDoc1?, ?RiferimentoAggDoc2?, ?TotaleGratuita?, ?IDRicevuta?, ?RitAcc?, ?ImponibileRitAcc?, ?Stato?, ?Misure?, ?Lordo?, ?IDCassa?, ?IDOperatore?, ?IDContrattoManutenzione?, ?IDTipologiaIntervento?, ?TempoIntervento?, ?Enasarco?, ?ImponibileEnasarco?, ?NumeroDocumentoCliente?, ?RipetibilitaMesiSpostamento?, ?IDTipoDocumentoFe?, ?EnasarcoManuale?);";
        /// <summary>
        /// Each document line carries the IDDocumento of its header plus its own caller-supplied
        /// IDRigaDocumento.
        /// </summary>
        public static string RigheDocInsert = @"INSERT INTO RigheDocumento ( IDRigaDocumento, IDDocumento, IDProdotto, IDVarianteProdotto, CodiceProdottoVariante, IDIVA, IDUnitaDiMisura, Descrizione, Quantita, PrezzoUnitario, Sconto1, Sconto2, UnitaPerConfezione, DataRichiestaConsegna, DataPresuntaConsegna, IDLotto, DataScadenza, ProvvigioneAgente, ImportoRiga, RifIDRigaEvasa, NascondiRiga, DataUltimaModifica, FlagRitAcc, StatoRiga, Riferimento, NoteRiga, DescrizioneOpzioni ) Values (?IDRigaDocumento?, ?IDDocumento?, ?IDProdotto?, ?IDVarianteProdotto?, ?CodiceProdottoVariante?, ?IDIVA?, ?IDUnitaDiMisura?, ?Descrizione?, ?Quantita?, ?PrezzoUnitario?, ?Sconto1?, ?Sconto2?, ?UnitaPerConfezione?, ?DataRichiestaConsegna?, ?DataPresuntaConsegna?, ?IDLotto?, ?DataScadenza?, ?ProvvigioneAgente?, ?ImportoRiga?, ?RifIDRigaEvasa?, ?NascondiRiga?, ?DataUltimaModifica?, ?FlagRitAcc?, ?StatoRiga?, ?Riferimento?, ?NoteRiga?, ?DescrizioneOpzioni?)";
        /// <summary>
        /// Expense lines attached to a document, keyed like the line rows.
        /// </summary>
        public static string SpeseDocInsert = @"INSERT INTO SpeseDocumento ( IDSpeseDocumento, IDDocumento, IDSpesa, IDIVA, ImportoSpesa, DataUltimaModifica ) Values (?IDSpeseDocumento?, ?IDDocumento?, ?IDSpesa?, ?IDIVA?, ?ImportoSpesa?, ?DataUltimaModifica?)";
        /// <summary>
        /// Subquery P sums Quantita times the movement cause's Tipo per product and variant and
        /// keeps only positive totals; LivelloRinnovoOrdine is returned under the name Quantita.
        /// Subquery OC sums quantities from open, visible lines of 'OC' document types. Prefixing
        /// '' &amp; turns a NULL variant into an empty string, so a product with no variant still
        /// matches on the join, where NULL = NULL would fail. Each subquery takes its own company
        /// and year names so that no placeholder appears twice. P filters on Anno, while OC filters
        /// on Year(DataDocumento).
        /// </summary>
        public static string EsistenzaOcSelect = @"SELECT P.*, OC.Totale AS OC FROM(SELECT RigheDocumento.IDProdotto, '' & RigheDocumento.IDVarianteProdotto as IDVarianteProdotto, RigheDocumento.CodiceProdottoVariante, CatalogoProdotti.Prodotto, CatalogoProdotti.LivelloRinnovoOrdine as Quantita, Sum([RigheDocumento].[Quantita]*[CausaliMovimentiMagazzino].[Tipo]) AS Totale FROM CatalogoProdotti INNER JOIN((CausaliMovimentiMagazzino INNER JOIN (Documenti LEFT JOIN ANAGRAFICA ON Documenti.IDAnagrafica = ANAGRAFICA.IDANAGRAFICA) ON CausaliMovimentiMagazzino.IDCausaleMovimento = Documenti.IDCausale) INNER JOIN(RigheDocumento LEFT JOIN VariantiProdotto ON (RigheDocumento.IDVarianteProdotto = VariantiProdotto.IDVarianteProdotto) AND(RigheDocumento.IDProdotto = VariantiProdotto.IDProdotto)) ON Documenti.IDDocumento = RigheDocumento.IDDocumento) ON CatalogoProdotti.IDProdotto = RigheDocumento.IDProdotto WHERE Not RigheDocumento.IDProdotto Is Null AND CausaliMovimentiMagazzino.Tipo<>0 AND RigheDocumento.NascondiRiga= False and Documenti.IDSocieta= ?IDSocieta1? AND Documenti.Anno>=?Anno1? GROUP BY RigheDocumento.IDProdotto, RigheDocumento.IDVarianteProdotto, RigheDocumento.CodiceProdottoVariante, CatalogoProdotti.Prodotto, CatalogoProdotti.LivelloRinnovoOrdine HAVING Sum([RigheDocumento].[Quantita]*[CausaliMovimentiMagazzino].[Tipo]) > 0 )  AS P LEFT JOIN ( SELECT RigheDocumento.IDProdotto, '' & RigheDocumento.IDVarianteProdotto as IDVarianteProdotto, Sum(RigheDocumento.Quantita) AS Totale FROM TipiDocumento INNER JOIN (Documenti INNER JOIN RigheDocumento ON Documenti.IDDocumento = RigheDocumento.IDDocumento) ON TipiDocumento.IDTipoDocumento = Documenti.IDTipoDocumento WHERE TipiDocumento.TipoDocumentoElenco= 'OC' AND (NOT RigheDocumento.IDProdotto Is Null) AND Documenti.IDSocieta=?IDSocieta2? AND RigheDocumento.NascondiRiga= False AND Documenti.Chiuso= False AND Year(Documenti.DataDocumento)>= ?Anno2? GROUP BY RigheDocumento.IDProdotto, RigheDocumento.IDVarianteProdotto )  AS OC ON(P.IDVarianteProdotto = OC.IDVarianteProdotto) AND(P.IDProdotto = OC.IDProdotto)";
        /// <summary>
        /// Standalone form of the OC subquery above, returning the open ordered total per product
        /// and variant in a column named OC, with variant IDs turned into strings in the same way.
        /// </summary>
        public static string OrdinatoProdSelect = @"SELECT RigheDocumento.IDProdotto, '' & RigheDocumento.IDVarianteProdotto as IDVarianteProdotto, Sum(RigheDocumento.Quantita) AS OC FROM TipiDocumento INNER JOIN (Documenti INNER JOIN RigheDocumento ON Documenti.IDDocumento = RigheDocumento.IDDocumento) ON TipiDocumento.IDTipoDocumento = Documenti.IDTipoDocumento WHERE TipiDocumento.TipoDocumentoElenco= 'OC' AND (NOT RigheDocumento.IDProdotto Is Null) AND Documenti.IDSocieta= ?IDSocieta? AND RigheDocumento.NascondiRiga= False AND Documenti.Chiuso= False AND Year(Documenti.DataDocumento)>= ?Anno? GROUP BY RigheDocumento.IDProdotto, RigheDocumento.IDVarianteProdotto";
        #endregion Query Documenti

        #endregion Query
    }
}
