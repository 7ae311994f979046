namespace MITETOR.NGPCollectInfoClient.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
		[global::System.Configuration.DefaultSettingValueAttribute("http://localhost:51049/NGPCollectInfoService.asmx")]
		public string NGPCollectInfoClient_NGPCollectInfoService_NGPCollectInfoService
		{
			get
			{
				return ((string)(this["NGPCollectInfoClient_NGPCollectInfoService_NGPCollectInfoService"]));
			}
			set
			{
				this["NGPCollectInfoClient_NGPCollectInfoService_NGPCollectInfoService"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("http://localhost:51049/NGP/1.0/schema")]
		public string NGPCollectInfoClient_NGPCollectInfoService_DefaultSchemaURI
		{
			get
			{
				return ((string)(this["NGPCollectInfoClient_NGPCollectInfoService_DefaultSchemaURI"]));
			}
			set
			{
				this["NGPCollectInfoClient_NGPCollectInfoService_DefaultSchemaURI"] = value;
			}
		}
    }
}
