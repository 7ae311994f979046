/*
 * Keeps the interpreter's own user-scoped profile settings, with one shared synchronized instance
 * reached through Default. Each property reads and writes the base class's store under its own
 * name and falls back to its declared default, 0 or an empty string, when nothing is saved. The
 * tests show that a migrated profile config lacking one of these settings gains the value held
 * here.
 */
namespace ConfigurationInterpreter.Configurations {
    
    
    /// <summary>
    /// The interpreter's own profile settings: the settings that a migrated ProfileSettings file keeps.
    /// </summary>
    internal sealed class ProfileSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once on first use; Synchronized puts every read and write on the shared instance
        /// under a lock.
        /// </summary>
        private static ProfileSettings defaultInstance = ((ProfileSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ProfileSettings())));
        
        public static ProfileSettings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Stored as a double, because migrated files hold dates as seconds since 1970: 2001-09-09
        /// 01:46:40 becomes 1000000000.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double BackupReminderDateTime {
            get {
                return ((double)(this["BackupReminderDateTime"]));
            }
            set {
                this["BackupReminderDateTime"] = value;
            }
        }

        /// <summary>
        /// Also a double; the interpreter tests set it to 5 in the interpreter's own user.config
        /// and expect that 5 to be inserted into a migrated file that lacks it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double LastestSyncDate {
            get {
                return ((double)(this["LastestSyncDate"]));
            }
            set {
                this["LastestSyncDate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PhotoPlaylistCurrentPath {
            get {
                return ((string)(this["PhotoPlaylistCurrentPath"]));
            }
            set {
                this["PhotoPlaylistCurrentPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MusicPlaylistCurrentPath {
            get {
                return ((string)(this["MusicPlaylistCurrentPath"]));
            }
            set {
                this["MusicPlaylistCurrentPath"] = value;
            }
        }

        /// <summary>
        /// A migrated value that starts with the old install root gets the new root in its place,
        /// so /old/Media Link/Music becomes &lt;new root&gt;/Music.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MappedFolder {
            get {
                return ((string)(this["MappedFolder"]));
            }
            set {
                this["MappedFolder"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PodcastRootPath {
            get {
                return ((string)(this["PodcastRootPath"]));
            }
            set {
                this["PodcastRootPath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string VideoPlaylistCurrentPath {
            get {
                return ((string)(this["VideoPlaylistCurrentPath"]));
            }
            set {
                this["VideoPlaylistCurrentPath"] = value;
            }
        }

        /// <summary>
        /// An int; in migration an old value of 2 becomes 1 and any other number becomes 0, while
        /// text that is not a number fails the conversion.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int BackupReminder {
            get {
                return ((int)(this["BackupReminder"]));
            }
            set {
                this["BackupReminder"] = value;
            }
        }

        /// <summary>
        /// Declared empty, yet the tests expect a migrated file to hold a path ending in Back-up
        /// here.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BackupRootPath {
            get {
                return ((string)(this["BackupRootPath"]));
            }
            set {
                this["BackupRootPath"] = value;
            }
        }
    }
}
