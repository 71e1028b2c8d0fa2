-- Stand-in for the logbook of Ham Radio Deluxe on MariaDB: the columns of
-- TABLE_HRD_CONTACTS_V01 that QslCreator reads and writes, and a few sample contacts:
-- three new with an address (OH2OPT is on the opt-out list), two with no address,
-- one marked 'No Address Found', one already sent; three without a name.
DROP TABLE IF EXISTS TABLE_HRD_CONTACTS_V01;
CREATE TABLE TABLE_HRD_CONTACTS_V01 (
  COL_PRIMARY_KEY INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  COL_CALL VARCHAR(32) NOT NULL,
  COL_NAME VARCHAR(128),
  COL_EMAIL VARCHAR(64),
  COL_BAND VARCHAR(10),
  COL_BAND_RX VARCHAR(10),
  COL_FREQ INT,
  COL_FREQ_RX INT,
  COL_MODE VARCHAR(20),
  COL_SUBMODE VARCHAR(20),
  COL_RST_SENT VARCHAR(32),
  COL_RST_RCVD VARCHAR(32),
  COL_STATION_CALLSIGN VARCHAR(32),
  COL_OPERATOR VARCHAR(32),
  COL_OWNER_CALLSIGN VARCHAR(32),
  COL_TIME_ON DATETIME,
  COL_PROP_MODE VARCHAR(20),
  COL_SAT_NAME VARCHAR(32),
  COL_QSL_SENT VARCHAR(2) DEFAULT 'N',
  COL_QSL_SENT_VIA VARCHAR(2),
  COL_QSLSDATE DATETIME
);
INSERT INTO TABLE_HRD_CONTACTS_V01
  (COL_CALL, COL_NAME, COL_EMAIL, COL_BAND, COL_BAND_RX, COL_FREQ, COL_FREQ_RX, COL_MODE, COL_SUBMODE, COL_RST_SENT, COL_RST_RCVD, COL_STATION_CALLSIGN, COL_OPERATOR, COL_OWNER_CALLSIGN, COL_TIME_ON, COL_PROP_MODE, COL_SAT_NAME, COL_QSL_SENT)
VALUES
  ('W1AW',   'Hiram', 'w1aw@example.org',  '20m', '',    14074000, 14074000, 'MFSK', 'FT4', '-10', '-12', 'DL1TEST', '', '', '2026-11-02 18:30:00', '', '', 'N'),
  ('G4XYZ',  NULL,    'g4xyz@example.org', '40m', '40m',  7074000,  7074000, 'FT8',  '',    '-05', '-08', '',  'DL1TEST', '', '2026-11-03 19:00:00', '', '', 'N'),
  ('OH2OPT', 'Olli',  'oh2opt@example.org','20m', '',    14230000, 14230000, 'SSB',  '',    '59',  '57',  'DL1TEST', '', '', '2026-11-04 10:15:00', '', '', 'N'),
  ('DL1ABC', '',      NULL,                '80m', '',     3573000,  3573000, 'FT8',  '',    '-15', '-11', 'DL1TEST', '', '', '2026-11-05 20:45:00', '', '', 'N'),
  ('JA1NOL', 'Kenji', NULL,                '15m', '',    21074000, 21074000, 'FT8',  '',    '-02', '-07', 'DL1TEST', '', '', '2026-11-06 07:30:00', '', '', 'N'),
  ('ZZ9ZZZ', NULL,    'No Address Found',  '10m', '',    28074000, 28074000, 'FT8',  '',    '-01', '-03', 'DL1TEST', '', '', '2026-11-07 12:00:00', '', '', 'N'),
  ('K1SENT', 'Karl',  'k1sent@example.org','20m', '',    14074000, 14074000, 'FT8',  '',    '-09', '-09', 'DL1TEST', '', '', '2026-10-01 12:00:00', '', '', 'Y');
