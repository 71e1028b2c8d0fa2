-- Stand-in for a LOG4OM 2 log (SQLite): the table Log with the columns QslCreator reads and
-- writes, each contact's confirmations as a JSON array in qsoconfirmations, and sample
-- contacts after and before 2026-01-01. Frequencies in kHz.
DROP TABLE IF EXISTS Log;
CREATE TABLE Log (
  qsoid INTEGER PRIMARY KEY,
  callsign TEXT NOT NULL,
  name TEXT,
  email TEXT,
  band TEXT,
  bandrx TEXT,
  freq REAL,
  freqrx REAL,
  mode TEXT,
  rstsent TEXT,
  rstrcvd TEXT,
  stationcallsign TEXT,
  operator TEXT,
  ownercallsign TEXT,
  qsodate DATETIME,
  propmode TEXT,
  satname TEXT,
  qsoconfirmations TEXT
);
INSERT INTO Log VALUES
  (1, 'W1AW',   'Hiram', 'w1aw@example.org',   '20m', '20m', 14074, 14074, 'FT8', '-10', '-12', 'DL1TEST', 'DL1TEST', '', '2026-11-02 18:30:00', '', '',
   '[{"CT":"EQSL","S":"No","R":"No"},{"CT":"QSL","S":"No","R":"No"},{"CT":"LOTW","S":"No","R":"No"}]'),
  (2, 'OH2OPT', 'Olli',  'oh2opt@example.org', '20m', '20m', 14230, 14230, 'SSB', '59',  '57',  'DL1TEST', 'DL1TEST', '', '2026-11-04 10:15:00', '', '',
   '[{"CT":"QSL","S":"Requested","R":"No"}]'),
  (3, 'DL1ABC', '',      NULL,                 '80m', '80m',  3573,  3573, 'FT8', '-15', '-11', 'DL1TEST', 'DL1TEST', '', '2026-11-05 20:45:00', '', '',
   '[{"CT":"QSL","S":"No","R":"No"}]'),
  (4, 'ZZ9ZZZ', NULL,    'No Address Found',   '10m', '10m', 28074, 28074, 'FT8', '-01', '-03', 'DL1TEST', 'DL1TEST', '', '2026-11-07 12:00:00', '', '',
   '[{"CT":"QSL","S":"No","R":"No"}]'),
  (5, 'G4XYZ',  'Grace', 'g4xyz@example.org',  '40m', '40m',  7074,  7074, 'FT8', '-05', '-08', 'DL1TEST', 'DL1TEST', '', '2025-06-01 09:00:00', '', '',
   '[{"CT":"QSL","S":"No","R":"No"}]');
