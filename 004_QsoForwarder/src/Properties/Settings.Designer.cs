namespace QsoForwarder.Properties {
    
    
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
        [global::System.Configuration.DefaultSettingValueAttribute("2237")]
        public int listen_on_port {
            get {
                return ((int)(this["listen_on_port"]));
            }
            set {
                this["listen_on_port"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool broadcast_forward_1 {
            get {
                return ((bool)(this["broadcast_forward_1"]));
            }
            set {
                this["broadcast_forward_1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int broadcast_forward_on_port_1 {
            get {
                return ((int)(this["broadcast_forward_on_port_1"]));
            }
            set {
                this["broadcast_forward_on_port_1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string broadcast_forward_IPAddress_1 {
            get {
                return ((string)(this["broadcast_forward_IPAddress_1"]));
            }
            set {
                this["broadcast_forward_IPAddress_1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool broadcast_forward_2 {
            get {
                return ((bool)(this["broadcast_forward_2"]));
            }
            set {
                this["broadcast_forward_2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int broadcast_forward_on_port_2 {
            get {
                return ((int)(this["broadcast_forward_on_port_2"]));
            }
            set {
                this["broadcast_forward_on_port_2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string broadcast_forward_IPAddress_2 {
            get {
                return ((string)(this["broadcast_forward_IPAddress_2"]));
            }
            set {
                this["broadcast_forward_IPAddress_2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool QRZ_forward {
            get {
                return ((bool)(this["QRZ_forward"]));
            }
            set {
                this["QRZ_forward"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QRZ_API_URI {
            get {
                return ((string)(this["QRZ_API_URI"]));
            }
            set {
                this["QRZ_API_URI"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string QRZ_API_KEY {
            get {
                return ((string)(this["QRZ_API_KEY"]));
            }
            set {
                this["QRZ_API_KEY"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ClubLog_forward {
            get {
                return ((bool)(this["ClubLog_forward"]));
            }
            set {
                this["ClubLog_forward"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ClubLog_AppPW {
            get {
                return ((string)(this["ClubLog_AppPW"]));
            }
            set {
                this["ClubLog_AppPW"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ClubLog_CallSign {
            get {
                return ((string)(this["ClubLog_CallSign"]));
            }
            set {
                this["ClubLog_CallSign"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ClubLog_EmailAddress {
            get {
                return ((string)(this["ClubLog_EmailAddress"]));
            }
            set {
                this["ClubLog_EmailAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool HRDLog_forward {
            get {
                return ((bool)(this["HRDLog_forward"]));
            }
            set {
                this["HRDLog_forward"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HRDLog_UploadCode {
            get {
                return ((string)(this["HRDLog_UploadCode"]));
            }
            set {
                this["HRDLog_UploadCode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HRDLog_CallSign {
            get {
                return ((string)(this["HRDLog_CallSign"]));
            }
            set {
                this["HRDLog_CallSign"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HRDLog_EmailAddress {
            get {
                return ((string)(this["HRDLog_EmailAddress"]));
            }
            set {
                this["HRDLog_EmailAddress"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EQSL_forward {
            get {
                return ((bool)(this["EQSL_forward"]));
            }
            set {
                this["EQSL_forward"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EQSL_PSWD {
            get {
                return ((string)(this["EQSL_PSWD"]));
            }
            set {
                this["EQSL_PSWD"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EQSL_USER {
            get {
                return ((string)(this["EQSL_USER"]));
            }
            set {
                this["EQSL_USER"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string EQSL_QSLMSG {
            get {
                return ((string)(this["EQSL_QSLMSG"]));
            }
            set {
                this["EQSL_QSLMSG"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool listen_on_port_gateway1 {
            get {
                return ((bool)(this["listen_on_port_gateway1"]));
            }
            set {
                this["listen_on_port_gateway1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int listen_on_port_gateway1_PORT {
            get {
                return ((int)(this["listen_on_port_gateway1_PORT"]));
            }
            set {
                this["listen_on_port_gateway1_PORT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UDP")]
        public string listen_on_port_gateway1_Type {
            get {
                return ((string)(this["listen_on_port_gateway1_Type"]));
            }
            set {
                this["listen_on_port_gateway1_Type"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool listen_on_port_gateway2 {
            get {
                return ((bool)(this["listen_on_port_gateway2"]));
            }
            set {
                this["listen_on_port_gateway2"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int listen_on_port_gateway2_PORT {
            get {
                return ((int)(this["listen_on_port_gateway2_PORT"]));
            }
            set {
                this["listen_on_port_gateway2_PORT"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UDP")]
        public string listen_on_port_gateway2_Type {
            get {
                return ((string)(this["listen_on_port_gateway2_Type"]));
            }
            set {
                this["listen_on_port_gateway2_Type"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TryParseOnForward1 {
            get {
                return ((bool)(this["TryParseOnForward1"]));
            }
            set {
                this["TryParseOnForward1"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TraceLevel {
            get {
                return ((int)(this["TraceLevel"]));
            }
            set {
                this["TraceLevel"] = value;
            }
        }
    }
}
