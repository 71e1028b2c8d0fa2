-- Stand-in for an N1MM Logger+ log (SQLite): the contact table DXLOG with the columns
-- QslCreator reads, and sample contacts. PrepareN1MMDatabaseStructure adds DXQSL and the
-- QSLOverview view to it. Time stamps are text yyyy-MM-dd HH:mm:ss, frequencies in MHz.
DROP VIEW IF EXISTS QSLOverview;
DROP TABLE IF EXISTS DXQSL;
DROP TABLE IF EXISTS DXLOG;
CREATE TABLE DXLOG (
  ID INTEGER PRIMARY KEY AUTOINCREMENT,
  TS DATETIME NOT NULL,
  CALL VARCHAR(15) NOT NULL,
  Name VARCHAR(30),
  Band VARCHAR(10),
  Freq FLOAT,
  Mode VARCHAR(10),
  SNT VARCHAR(10),
  RCV VARCHAR(10),
  Operator VARCHAR(15)
);
INSERT INTO DXLOG (TS, CALL, Name, Band, Freq, Mode, SNT, RCV, Operator) VALUES
  ('2026-11-02 18:30:00', 'W1AW',   'Hiram', '20m', 14.074, 'FT8', '-10', '-12', 'DL1TEST'),
  ('2026-11-03 19:00:00', 'G4XYZ',  '',      '40m',  7.074, 'FT8', '-05', '-08', 'DL1TEST'),
  ('2026-11-04 10:15:00', 'OH2OPT', 'Olli',  '20m', 14.230, 'SSB', '59',  '57',  'DL1TEST'),
  ('2026-11-05 20:45:00', 'DL1ABC', NULL,    '80m',  3.573, 'FT8', '-15', '-11', 'DL1TEST');
