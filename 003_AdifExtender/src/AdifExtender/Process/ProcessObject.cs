/*
 * Enriches the rows of an ADIF file with QRZ lookup data and writes them to a target file.
 * ProcessObject carries the paths, the caller's update flags and the rows. ProcessAdif.DoProcess
 * checks the source, reads the rows, opens one QRZ session per run with the stored credentials,
 * fills each row in place and then writes all rows out. Progress and error messages go out as text
 * through OnMessageReceived, so a caller subscribes before calling DoProcess. A failed login sets
 * ProcessingError and stops the run before anything is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using log4net;
using LORVIMEX.Adif.HamRadio;
using LORVIMEX.Common.Hamradio;
using LORVIMEX.OnlineLogs.Hamradio.QRZ;

namespace AdifExtender.Process
{
   public class ConfigStatusMessage
    {
        public string msg;
        public bool err;

        public ConfigStatusMessage(string Msg, bool Error)
        {
            this.msg = Msg;
            this.err = Error;
        }
    }

    /// <summary>
    /// Each Update_ flag turns on one group of row fields in ExtentWithQrzData. AdifRows is filled
    /// by the parse step and changed in place. ExtentWithQrzData sets ProcessingError when no
    /// session is obtained.
    /// </summary>
    public class ProcessObject
    {
        public string SourcePath { get; set; }
        public string TargetPath { get; set; }
        public Boolean Update_Name { get; set; }
        public Boolean Update_eMail { get; set; }
        public Boolean Update_Adress { get; set; }
        public Boolean Update_CQZGridITUChk { get; set; }
        public Boolean Update_LatLonCheck { get; set; }
        public List<AdifRow> AdifRows { get; set; }
        public bool ProcessingError { get; set; }
    }

    internal class ProcessAdif
    {
        /// <summary>
        /// Replaced on every SendUpdate call, so it only holds the last message sent.
        /// </summary>
        private ProcessObjects.LogEventArgs _agr;
        private Configuration.ConfigAdifExtender _config;
        private LORVIMEX.OnlineLogs.Hamradio.QRZ.QrzSession _qrzAccess = new QrzSession();
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);



        public event EventHandler OnMessageReceived;

        /// <summary>
        /// "End Process" follows both the found and the missing source case, so a listener can
        /// treat it as the finish message of a normal return.
        /// </summary>
        public void DoProcess(ProcessObject toProcessConfig)
        {
            SendUpdate("Start Process");

            if (File.Exists(toProcessConfig.SourcePath))
            {
                ParseAdif(toProcessConfig);
            }
            else
            {
                SendUpdate("Soure File NOT found");
            }
            SendUpdate("End Process");
        }

        private void ParsePI75GACFile(ProcessObject toProcessConfig)
        {
            var pi75 = new PI75GACFile();
            toProcessConfig.AdifRows = pi75.ReadCsv(toProcessConfig.SourcePath);
            if (toProcessConfig.AdifRows.Count > 0)
            {
                SendUpdate(toProcessConfig.AdifRows.Count.ToString() + " Records found");
                toProcessConfig = ExtentWithQrzData(toProcessConfig);
                if (toProcessConfig.ProcessingError)
                {
                    SendUpdate("Process Terminated");
                    return;
                }
                WriteAdifExport(toProcessConfig);
            }
            else
                SendUpdate("No Records found in source");
        }

        private void ParseAdif(ProcessObject toProcessConfig)
        {
            var pi75 = new AdifReader(File.ReadAllText(toProcessConfig.SourcePath));
            toProcessConfig.AdifRows = pi75.GetAdifRows();
            if (toProcessConfig.AdifRows.Count > 0)
            {
                SendUpdate(toProcessConfig.AdifRows.Count.ToString() + " Records found");
                // The returned object is the same instance that was passed in.
                toProcessConfig = ExtentWithQrzData(toProcessConfig);
                if (toProcessConfig.ProcessingError)
                {
                    SendUpdate("Process Terminated");
                    return;
                }
                WriteAdifExport(toProcessConfig);
            }
            else
                SendUpdate("No Records found in source");
        }

        private ProcessObject ExtentWithQrzData(ProcessObject toProcessConfig)
        {
            // Credentials are read and decrypted again at each run, so a password changed in the
            // settings window applies to the next DoProcess.
            _config = Configuration.ConfigFunctions.GetConfig(true);
            _qrzAccess = new QrzSession(_config.QRZ_LOOKUP_ID, _config.QRZ_LOOKUP_PW);
            _qrzAccess.Login();
            var session = _qrzAccess.XmlSession;

            // An empty session string after Login counts as a failed login. The flag makes
            // ParseAdif stop before WriteAdifExport runs.
            if (session.Equals(""))
            {
                log.Info("No Session to QRZ");
                SendUpdate("Can not establish QRZ Session, please check settings");
                toProcessConfig.ProcessingError = true;
                return toProcessConfig;
            }

            // Rows are looked up one at a time in file order, each with its own "Looking for"
            // message. A call sign that appears twice is looked up twice.
            foreach (var row in toProcessConfig.AdifRows)
            {
                var call = row.CALL;
                SendUpdate("Looking for " + call);
                QrzRecord record = new QrzRecord();
                record = _qrzAccess.GetRecord(session, call);

                // A null CallSign means no usable record, and the row keeps every original field.
                if (record.CallSign != null)
                {
                    if (toProcessConfig.Update_Name == true)
                    {
                        // Every field below is overwritten only by a non-empty lookup value, so
                        // existing row data is never cleared. For example, fName "A" with an empty
                        // lName gives "A ", which is written with its trailing space. Two empty
                        // parts give " ", which trims to nothing and leaves NAME as it was.
                        String Name = record.fName + " " + record.lName;
                        if (Name.Trim().Length > 0)
                        {
                            row.NAME = Name;
                        }
                    }

                    if (toProcessConfig.Update_eMail == true)
                    {
                        String eMail = record.Emailaddress;
                        if (eMail.Length > 0)
                        {
                            row.EMAIL = eMail;
                        }
                    }

                    if (toProcessConfig.Update_Adress == true)
                    {
                        // The address flag covers three fields, COUNTRY, ADDRESS and STATE. Each
                        // is checked on its own, so one empty value does not block the others.
                        String Country = record.Country;
                        if (Country.Length > 0)
                        {
                            row.COUNTRY = Country;
                        }

                        // Parts are joined with single spaces whether empty or not, e.g. "Main
                        // St", "" and "12345" give "Main St  12345"; spaces alone are no address.
                        String Adress = record.addr1 + " " + record.addr2 + " " + record.Zip;
                        if (Adress.Trim().Length > 0)
                        {
                            row.ADDRESS = Adress;
                        }

                        String State = record.State;
                        if (State.Length > 0)
                        {
                            row.STATE = State;
                        }
                    }

                    if (toProcessConfig.Update_LatLonCheck == true)
                    {
                        String Lat = record.lat;
                        if (Lat.Length > 0)
                        {
                            row.LAT = Lat;
                        }

                        String Lon = record.lon;
                        if (Lon.Length > 0)
                        {
                            row.LON = Lon;
                        }
                    }

                    // One flag covers CQ zone, grid square and ITU zone, and each is written only
                    // when the lookup returned text for it.
                    if (toProcessConfig.Update_CQZGridITUChk == true)
                    {
                        String CQZ = record.cqzone;
                        if (CQZ.Length > 0)
                        {
                            row.CQZ = CQZ;
                        }

                        String Grid = record.grid;
                        if (Grid.Length > 0)
                        {
                            row.GRIDSQUARE = Grid;
                        }

                        String ITU = record.ituzone;
                        if (ITU.Length > 0)
                        {
                            row.ITUZ = ITU;
                        }
                    }
                }
            }
            return toProcessConfig;
        }

        private void WriteAdifExport(ProcessObject toProcessConfig)
        {
            // The export text is built from all rows before the target path is checked or created.
            var adifData = AdifHelper.ExportAsADIF(toProcessConfig.AdifRows);

            if (!File.Exists(toProcessConfig.TargetPath))
            {
                // A missing target is created first so that the existence check below passes. An
                // existing target is not recreated here.
                CreateEmptyFile(toProcessConfig.TargetPath);
            }

            if (File.Exists(toProcessConfig.TargetPath))
            {
                // A false result only sends a message. ProcessingError is not set for write
                // failures.
                Boolean isOk = AdifWriter.CreateAdifFile(adifData, toProcessConfig.TargetPath);
                if (isOk == false)
                {
                    SendUpdate("Error writing to file " + toProcessConfig.TargetPath);
                }
            }
            else
            {
                SendUpdate(toProcessConfig.TargetPath + " could not be found");
            }
        }

        public static void CreateEmptyFile(string filename)
        {
            // File.Create returns an open stream. Disposing it at once releases the handle so the
            // writer can open the new empty file.
            File.Create(filename).Dispose();
        }

        private void SendUpdate(string data)
        {
            // Each message gets a new args object with EventText always "UPDATE" and the text in
            // Data. With no subscribers the message is dropped.
            _agr = new ProcessObjects.LogEventArgs();
            _agr.Data = data;
            _agr.EventText = "UPDATE";
            OnMessageReceived?.Invoke(this, _agr);

        }


    }
}
