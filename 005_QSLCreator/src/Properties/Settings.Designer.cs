namespace QslCreator.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SMTPMailHost {
            get {
                return ((string)(this["SMTPMailHost"]));
            }
            set {
                this["SMTPMailHost"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("25")]
        public string SMTPMailPort {
            get {
                return ((string)(this["SMTPMailPort"]));
            }
            set {
                this["SMTPMailPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SMTPUser {
            get {
                return ((string)(this["SMTPUser"]));
            }
            set {
                this["SMTPUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SMTP")]
        public string SMTPSystem {
            get {
                return ((string)(this["SMTPSystem"]));
            }
            set {
                this["SMTPSystem"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SMTPPw {
            get {
                return ((string)(this["SMTPPw"]));
            }
            set {
                this["SMTPPw"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SMTPEmailFrom {
            get {
                return ((string)(this["SMTPEmailFrom"]));
            }
            set {
                this["SMTPEmailFrom"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SMTPEmailBCC {
            get {
                return ((string)(this["SMTPEmailBCC"]));
            }
            set {
                this["SMTPEmailBCC"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SendBcc {
            get {
                return ((bool)(this["SendBcc"]));
            }
            set {
                this["SendBcc"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SMTPSSL {
            get {
                return ((bool)(this["SMTPSSL"]));
            }
            set {
                this["SMTPSSL"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Dear <OM>,\n\nthank you for our QSO on <DATETIME>, <BAND> <FREQ>, <MODE> <PROPMODE>, report sent <RPTS>, received <RPTR>.\nPlease find my eQSL card attached.\n\n73 de <MYCALL>\n\nNo more eQSL e-mails: <OPTOUT>")]
        public string MailBodyTemplate {
            get {
                return ((string)(this["MailBodyTemplate"]));
            }
            set {
                this["MailBodyTemplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("eQSL <OM> de <MYCALL> <DATETIME> <BAND> <MODE>")]
        public string MailSubjectTemplate {
            get {
                return ((string)(this["MailSubjectTemplate"]));
            }
            set {
                this["MailSubjectTemplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SMTPThrottle {
            get {
                return ((bool)(this["SMTPThrottle"]));
            }
            set {
                this["SMTPThrottle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int SMTPThrottleWaitTimeInSec {
            get {
                return ((int)(this["SMTPThrottleWaitTimeInSec"]));
            }
            set {
                this["SMTPThrottleWaitTimeInSec"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int SMTPThrottleWaitTimeEveryXEmails {
            get {
                return ((int)(this["SMTPThrottleWaitTimeEveryXEmails"]));
            }
            set {
                this["SMTPThrottleWaitTimeEveryXEmails"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IgnoreSSLCertificateMismatch {
            get {
                return ((bool)(this["IgnoreSSLCertificateMismatch"]));
            }
            set {
                this["IgnoreSSLCertificateMismatch"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AccessDBPath {
            get {
                return ((string)(this["AccessDBPath"]));
            }
            set {
                this["AccessDBPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BaseImageFilePath {
            get {
                return ((string)(this["BaseImageFilePath"]));
            }
            set {
                this["BaseImageFilePath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImageFileName {
            get {
                return ((string)(this["ImageFileName"]));
            }
            set {
                this["ImageFileName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Thanks for the QSO, 73!")]
        public string ImageQSLMSG {
            get {
                return ((string)(this["ImageQSLMSG"]));
            }
            set {
                this["ImageQSLMSG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("White")]
        public global::LORVIMEX.Common.Hamradio.TextColor QslCardTextColor {
            get {
                return ((global::LORVIMEX.Common.Hamradio.TextColor)(this["QslCardTextColor"]));
            }
            set {
                this["QslCardTextColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool QslCardDisplayFreq {
            get {
                return ((bool)(this["QslCardDisplayFreq"]));
            }
            set {
                this["QslCardDisplayFreq"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool QslCarddDisplayBand {
            get {
                return ((bool)(this["QslCarddDisplayBand"]));
            }
            set {
                this["QslCarddDisplayBand"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool QslCardDisplayRCV {
            get {
                return ((bool)(this["QslCardDisplayRCV"]));
            }
            set {
                this["QslCardDisplayRCV"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool QslCardDisplayRST {
            get {
                return ((bool)(this["QslCardDisplayRST"]));
            }
            set {
                this["QslCardDisplayRST"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool QslCardDisplaySubMode {
            get {
                return ((bool)(this["QslCardDisplaySubMode"]));
            }
            set {
                this["QslCardDisplaySubMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool QslCardDisplayRX {
            get {
                return ((bool)(this["QslCardDisplayRX"]));
            }
            set {
                this["QslCardDisplayRX"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QRZ_LOOKUP_PW {
            get {
                return ((string)(this["QRZ_LOOKUP_PW"]));
            }
            set {
                this["QRZ_LOOKUP_PW"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QRZ_LOOKUP_ID {
            get {
                return ((string)(this["QRZ_LOOKUP_ID"]));
            }
            set {
                this["QRZ_LOOKUP_ID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool QRZ_LOOKUP_ENABLED {
            get {
                return ((bool)(this["QRZ_LOOKUP_ENABLED"]));
            }
            set {
                this["QRZ_LOOKUP_ENABLED"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QRZCQ_LOOKUP_PW {
            get {
                return ((string)(this["QRZCQ_LOOKUP_PW"]));
            }
            set {
                this["QRZCQ_LOOKUP_PW"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QRZCQ_LOOKUP_ID {
            get {
                return ((string)(this["QRZCQ_LOOKUP_ID"]));
            }
            set {
                this["QRZCQ_LOOKUP_ID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool QRZCQ_LOOKUP_ENABLED {
            get {
                return ((bool)(this["QRZCQ_LOOKUP_ENABLED"]));
            }
            set {
                this["QRZCQ_LOOKUP_ENABLED"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseAccessDB {
            get {
                return ((bool)(this["UseAccessDB"]));
            }
            set {
                this["UseAccessDB"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MariaDatabaseName {
            get {
                return ((string)(this["MariaDatabaseName"]));
            }
            set {
                this["MariaDatabaseName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MariaDatabaseUser {
            get {
                return ((string)(this["MariaDatabaseUser"]));
            }
            set {
                this["MariaDatabaseUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MariaDatabasePassword {
            get {
                return ((string)(this["MariaDatabasePassword"]));
            }
            set {
                this["MariaDatabasePassword"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string MariaDatabaseIPAddress {
            get {
                return ((string)(this["MariaDatabaseIPAddress"]));
            }
            set {
                this["MariaDatabaseIPAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3306")]
        public string MariaDatabasePort {
            get {
                return ((string)(this["MariaDatabasePort"]));
            }
            set {
                this["MariaDatabasePort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2333")]
        public string UDPPort {
            get {
                return ((string)(this["UDPPort"]));
            }
            set {
                this["UDPPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("HRD")]
        public string LoggingSystem {
            get {
                return ((string)(this["LoggingSystem"]));
            }
            set {
                this["LoggingSystem"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SQLiteDBPath {
            get {
                return ((string)(this["SQLiteDBPath"]));
            }
            set {
                this["SQLiteDBPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DebugMode {
            get {
                return ((bool)(this["DebugMode"]));
            }
            set {
                this["DebugMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DebugEmails {
            get {
                return ((bool)(this["DebugEmails"]));
            }
            set {
                this["DebugEmails"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string IgNoreCallSigns {
            get {
                return ((string)(this["IgNoreCallSigns"]));
            }
            set {
                this["IgNoreCallSigns"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OptOutCallSignsList {
            get {
                return ((string)(this["OptOutCallSignsList"]));
            }
            set {
                this["OptOutCallSignsList"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AdifSource {
            get {
                return ((string)(this["AdifSource"]));
            }
            set {
                this["AdifSource"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AdifTarget {
            get {
                return ((string)(this["AdifTarget"]));
            }
            set {
                this["AdifTarget"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoSaveConfig {
            get {
                return ((bool)(this["AutoSaveConfig"]));
            }
            set {
                this["AutoSaveConfig"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AutoSaveConfigPath {
            get {
                return ((string)(this["AutoSaveConfigPath"]));
            }
            set {
                this["AutoSaveConfigPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseV5StyleDB {
            get {
                return ((bool)(this["UseV5StyleDB"]));
            }
            set {
                this["UseV5StyleDB"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LOG4OM_SQLiteDBPath {
            get {
                return ((string)(this["LOG4OM_SQLiteDBPath"]));
            }
            set {
                this["LOG4OM_SQLiteDBPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01")]
        public global::System.DateTime FromDateDefault {
            get {
                return ((global::System.DateTime)(this["FromDateDefault"]));
            }
            set {
                this["FromDateDefault"] = value;
            }
        }
    }
}
