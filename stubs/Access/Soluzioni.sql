-- The Access database stand-in (stubs/Access): the tables of the Soluzioni database that SoluzioniSync reads and
-- writes, in SQLite, and the rows that App.config's IDs point at. IDs are text as SoluzioniUtil.ToId writes them,
-- dates are ISO text (yyyy-MM-dd HH:mm:ss), Yes/No fields are BIT.
-- Create the file: sqlite3 Soluzioni.db < Soluzioni.sql

CREATE TABLE Categorie (IDCategoria TEXT PRIMARY KEY, Categoria TEXT, IDSocieta TEXT, IDCategoriaPadre TEXT, VisibileInternet BIT, Canone BIT, Intervento BIT, DataUltimaModifica TEXT);

CREATE TABLE CatalogoProdotti (IDProdotto TEXT PRIMARY KEY, IDSocieta TEXT, IDModello TEXT, IDClassificazione TEXT, IDUnitaDiMisura TEXT, IDIVA TEXT, IDFornitore TEXT,
  CodiceProdotto TEXT, CodiceBar TEXT, CodiceFornitore TEXT, ProgressivoCodeBar INTEGER, Prodotto TEXT, LivelloRinnovoOrdine DOUBLE, Interrotto TEXT, UnitaPerConfezione DOUBLE,
  Importato SMALLINT, VarianteObbligatoria BIT, Peso DOUBLE, Volume DOUBLE, DescrizioneAggiuntiva TEXT, ScontoVendita1 DOUBLE, ScontoVendita2 DOUBLE, Note TEXT,
  Altezza DOUBLE, Larghezza DOUBLE, Profondita DOUBLE, Diametro DOUBLE, Novita BIT, IDModalitaPagamento INTEGER, IDStatoProdotto INTEGER, AccontoPerc DOUBLE, Pacchetto BIT,
  DataInizioPubblicazione TEXT, DataFinePubblicazione TEXT, DescrizioneBreve TEXT, TestoHTML TEXT, DataUltimaModifica TEXT, VisibileInternet BIT, Servizio BIT, RAEE BIT, Tara DOUBLE);

CREATE TABLE PrezziListino (IDPrezzoListino TEXT PRIMARY KEY, IDListino TEXT, IDProdotto TEXT, Prezzo DOUBLE, DataUltimaModifica TEXT);

CREATE TABLE Multicategoria (IDMulticategoria TEXT PRIMARY KEY, IDCategoria TEXT, IDProdotto TEXT, Principale BIT, DataUltimaModifica TEXT);

CREATE TABLE ANAGRAFICA (IDANAGRAFICA TEXT PRIMARY KEY, IDSOCIETACONTABILITA TEXT, IDANAGRAFICAPADRE TEXT, IDCATEGORIAANAGRAFICA TEXT, IDPAGAMENTO TEXT, IDAGENTE TEXT,
  IDTRASPORTO TEXT, IDPORTO TEXT, IDBANCA TEXT, IDZONA TEXT, IDPAESE TEXT, CODICE TEXT, RAGIONESOCIALE TEXT, INDIRIZZO TEXT, CITTA TEXT, PROVINCIA TEXT, CAP TEXT,
  PARTITAIVA TEXT, CodiceFiscale TEXT, TELEFONO TEXT, FAX TEXT, EMAIL TEXT, URL TEXT, TITOLOCONTATTO TEXT, NOMECONTATTO TEXT, MOBILE TEXT, SCONTO1 REAL, SCONTO2 REAL,
  IDLISTINO TEXT, TIPOCLIENTE TEXT, TIPOFORNITORE TEXT, TIPODESTINATARIO TEXT, TIPOAGENTE TEXT, TIPOVETTORE TEXT, DataUltimaModifica TEXT, DataInserimento TEXT,
  Verificato BIT, DestinatarioDefault BIT, EmailPec TEXT, CodiceDestinatario TEXT);

CREATE TABLE IVA (IDIVA TEXT PRIMARY KEY, IVA TEXT, Aliquota DOUBLE);

CREATE TABLE Spese (IDSpesa TEXT PRIMARY KEY, Spesa TEXT, IDIVA TEXT);

CREATE TABLE SpeseStandard (IDSpesaStandard TEXT PRIMARY KEY, IDSpesa TEXT, IDAnagrafica TEXT, ImportoSpesa DOUBLE, DataUltimaModifica TEXT);

CREATE TABLE TipiDocumento (IDTipoDocumento TEXT PRIMARY KEY, IDCausaleMovimento TEXT, IDSocieta TEXT, TipoDocumentoElenco TEXT, TipoStampa INTEGER, NomeReport TEXT,
  DataUltimaModifica TEXT, EMailMittente TEXT, EMailDestinatarioDefault TEXT);

CREATE TABLE CausaliMovimentiMagazzino (IDCausaleMovimento TEXT PRIMARY KEY, CausaleMovimento TEXT, Tipo INTEGER);

CREATE TABLE Documenti (IDDocumento TEXT PRIMARY KEY, IDSocieta TEXT, IDAnagrafica TEXT, IDDestinatario TEXT, IDPagamento TEXT, IDPorto TEXT, IDTrasporto TEXT, IDAgente TEXT,
  IDCausale TEXT, IDVettore TEXT, IDListino TEXT, IDDettaglioContatto TEXT, IDTipoDocumento TEXT, IDDeposito TEXT, Anno INTEGER, NumeroDocumento INTEGER, LetteraDocumento TEXT,
  DataDocumento TEXT, Resa TEXT, IDTrasportoACura TEXT, AspettoEsteriore TEXT, NumeroColli TEXT, Peso TEXT, Sconto1 DOUBLE, Sconto2 DOUBLE, EsenteIVA BIT,
  NumeroEsenzioneIva TEXT, DataEsenzioneIva TEXT, Acconto DOUBLE, TotaleMerce DOUBLE, TotaleSconto DOUBLE, TotaleImponibile DOUBLE, TotaleIVA DOUBLE, TotaleBolla DOUBLE,
  TotalePeso DOUBLE, TotaleVolume DOUBLE, TotaleProvvigione DOUBLE, NumeroDocumentoFornitore TEXT, DataDocumentoFornitore TEXT, Chiuso BIT, DataRichiestaConsegna TEXT,
  DataPresuntaConsegna TEXT, DataValiditaDocumento TEXT, Contabilizzato BIT, IDBancaSocieta TEXT, DaLeggere BIT, DataUltimaModifica TEXT, [Note] TEXT, IDBancaAnagrafica TEXT,
  RiferimentoAggDoc1 TEXT, RiferimentoAggDoc2 TEXT, TotaleGratuita TEXT, IDRicevuta TEXT, RitAcc DOUBLE, ImponibileRitAcc DOUBLE, Stato TEXT, Misure TEXT, Lordo DOUBLE,
  IDCassa TEXT, IDOperatore TEXT, IDContrattoManutenzione TEXT, IDTipologiaIntervento TEXT, TempoIntervento TEXT, Enasarco DOUBLE, ImponibileEnasarco DOUBLE,
  NumeroDocumentoCliente TEXT, RipetibilitaMesiSpostamento INTEGER, IDTipoDocumentoFe TEXT, EnasarcoManuale BIT);

CREATE TABLE RigheDocumento (IDRigaDocumento TEXT PRIMARY KEY, IDDocumento TEXT, IDProdotto TEXT, IDVarianteProdotto TEXT, CodiceProdottoVariante TEXT, IDIVA TEXT,
  IDUnitaDiMisura TEXT, Descrizione TEXT, Quantita DOUBLE, PrezzoUnitario DOUBLE, Sconto1 DOUBLE, Sconto2 DOUBLE, UnitaPerConfezione DOUBLE, DataRichiestaConsegna TEXT,
  DataPresuntaConsegna TEXT, IDLotto TEXT, DataScadenza TEXT, ProvvigioneAgente DOUBLE, ImportoRiga DOUBLE, RifIDRigaEvasa TEXT, NascondiRiga BIT, DataUltimaModifica TEXT,
  FlagRitAcc TEXT, StatoRiga TEXT, Riferimento TEXT, NoteRiga TEXT, DescrizioneOpzioni TEXT);

CREATE TABLE SpeseDocumento (IDSpeseDocumento TEXT PRIMARY KEY, IDDocumento TEXT, IDSpesa TEXT, IDIVA TEXT, ImportoSpesa DOUBLE, DataUltimaModifica TEXT);

CREATE TABLE VariantiProdotto (IDVarianteProdotto TEXT PRIMARY KEY, IDProdotto TEXT, VarianteProdotto TEXT);

-- IdSocieta, IdIVA, unit, classification and supplier 1; IdProdottoModello
INSERT INTO CatalogoProdotti (IDProdotto, IDSocieta, IDClassificazione, IDUnitaDiMisura, IDIVA, IDFornitore, CodiceProdotto, Prodotto, Interrotto, UnitaPerConfezione, Importato, VisibileInternet, DataUltimaModifica)
  VALUES ('1,0000', '1,0000', '1,0000', '1,0000', '1,0000', '1,0000', 'MODELLO', 'Modello prodotto WEB', 'N', 1, 0, 1, '2026-01-01 00:00:00');
-- IdAnagraficaModello: payment 1, sale list 2 (IdListinoVendita)
INSERT INTO ANAGRAFICA (IDANAGRAFICA, IDSOCIETACONTABILITA, IDPAGAMENTO, CODICE, RAGIONESOCIALE, SCONTO1, SCONTO2, IDLISTINO, TIPOCLIENTE, TIPOFORNITORE, TIPODESTINATARIO, TIPOAGENTE, TIPOVETTORE, Verificato, DestinatarioDefault, DataUltimaModifica, DataInserimento)
  VALUES ('1,0000', '1,0000', '1,0000', 'MODELLO', 'Modello cliente WEB', 0, 0, '2,0000', 'S', 'N', 'S', 'N', 'N', 0, 1, '2026-01-01 00:00:00', '2026-01-01 00:00:00');
INSERT INTO IVA VALUES ('1,0000', 'IVA 22%', 22);
INSERT INTO Spese VALUES ('1,0000', 'Spese di spedizione', '1,0000');
-- The shipping that the shop's customer 2 pays on every order
INSERT INTO SpeseStandard VALUES ('1,0000', '1,0000', '2,0000', 5.9, '2026-01-01 00:00:00');
-- IdCausaleCarico, IdCausaleNoMov, IdCausaleScarico
INSERT INTO CausaliMovimentiMagazzino VALUES ('1,0000', 'Carico', 1), ('2,0000', 'Nessun movimento', 0), ('3,0000', 'Scarico', -1);
-- IdTipoDocumentoOC, IdTipoDocumentoMG
INSERT INTO TipiDocumento (IDTipoDocumento, IDSocieta, TipoDocumentoElenco) VALUES ('1,0000', '1,0000', 'OC'), ('2,0000', '1,0000', 'MG');
