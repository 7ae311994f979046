/*
 * Keeps the interpreter's own user-scoped settings through the .NET settings system. One shared,
 * synchronized instance is reached through Default, and each property reads and writes the base
 * class's store under a key equal to its own name. A setting with no saved value yields its
 * declared default, which is an empty string or 0.
 */
namespace ConfigurationInterpreter.Configurations {
    
    
    /// <summary>
    /// The interpreter's own application settings: the settings that a migrated ApplicationSettings file keeps.
    /// </summary>
    internal sealed class ApplicationSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once, on first use of the type; Synchronized wraps the instance so its settings
        /// are read and written under a lock.
        /// </summary>
        private static ApplicationSettings defaultInstance = ((ApplicationSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ApplicationSettings())));
        
        public static ApplicationSettings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// User-scoped, so a saved value goes into the per-user config file and not into the
        /// program's own config.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUsedProfile {
            get {
                return ((string)(this["LastUsedProfile"]));
            }
            set {
                this["LastUsedProfile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastDeviceVolumnType {
            get {
                return ((string)(this["LastDeviceVolumnType"]));
            }
            set {
                this["LastDeviceVolumnType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int LastUsedProfileID {
            get {
                return ((int)(this["LastUsedProfileID"]));
            }
            set {
                this["LastUsedProfileID"] = value;
            }
        }
    }
}
