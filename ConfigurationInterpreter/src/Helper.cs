/*
 * Migrates user-settings config files that hold a ProfileSettings or ApplicationSettings section.
 * A caller gathers *.config files with GetExistConfigFiles and passes the list to
 * DecryptConfigurationFiles. That method first runs PrepareSaveStrategy, which reads dual-volume
 * phone models from AppSettings.config, renames matching profiles in the database and records each
 * old config file name with its new name. For each file, GetSection finds the section and sets
 * CurrentConfiguration, which the merge, insert and delete steps read afterwards, so it must run
 * before them. SaveUserConfig then writes the file in place or under its mapped name, and renamed
 * originals are deleted only after the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Configuration;
using System.Xml;
using System.Diagnostics;
using System.Linq;


namespace ConfigurationInterpreter
{
    /// <summary>
    /// Fields carry state from one method to the next within a run, for example MappedConfigName
    /// from PrepareSaveStrategy to SaveUserConfig and CurrentConfiguration from GetSection to the
    /// insert and delete steps.
    /// </summary>
    internal sealed class Helper
    {   
        /// <summary>
        /// Reading Nest.instance builds the single Helper on first access; if its construction
        /// throws, the exception is caught and the getter returns null, so callers must handle
        /// null.
        /// </summary>
        public static Helper Instance
        {
            get 
            {
                try
                {
                    return Nest.instance;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Init LocalSettings
        /// </summary>
        internal void InitLocalSettings()
        {
            Trace.WriteLine("Start InitLocalSettings");
            // Path.Combine keeps the embedded backslash in the subpath, so the backup root is
            // always the Personal folder followed by that literal subpath.
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (Environment.OSVersion.Version.Major >= 6)
            {
                Configurations.ProfileSettings.Default.BackupRootPath =
                Path.Combine(path, "PritatroMediaLink\\Back-up");
            }
            else
            {
                Configurations.ProfileSettings.Default.BackupRootPath =
                Path.Combine(path, "PritatroMediaLink\\Back-up");
            }
            // Persists the backup path to the user settings store so later loads of
            // ProfileSettings see it.
            Configurations.ProfileSettings.Default.Save();

			// prevCount is never used, but this read loads the application settings before any
			// config file is opened; under Mono, loaded later, they come up empty and none is inserted.
			int prevCount = Configurations.ApplicationSettings.Default.LastUsedProfileID;
        }

        /// <summary>
        /// GetSection checks these in order and stops at the first one found, so a file holding
        /// both is handled as profile settings.
        /// </summary>
        string[] sectionRegions = new string[] {"userSettings/Ellemex.MML.Infrastructure.ProfileSettings",
                                                "userSettings/Ellemex.MML.Infrastructure.ApplicationSettings"};
        /// <summary>
        /// Unused; GetExistConfigFiles scans only the top level of each
        /// directory.
        /// </summary>
        const bool isNeedRecursion = false;
        /// <summary>
        /// GetFileSystemInfos with this pattern looks only in the top level of each scanned
        /// directory.
        /// </summary>
        const string searchPattern = "*.config";
        const string PROFILESETTINGSTRING = "userSettings/Ellemex.MML.Infrastructure.ProfileSettings";
        const string APPLICATIONSETTINGSTRING = "userSettings/Ellemex.MML.Infrastructure.ApplicationSettings";
        /// <summary>
        /// These two strings are searched for in old profile names and also appended to the IMEI to
        /// build new names.
        /// </summary>
        internal const string INTERNALSTORAGE = "Internal Storage";
        internal const string REMOVABLECARD = "Removable SD Card";
        /// <summary>
        /// Read from the directory of the running application; if the file is absent,
        /// PrepareSaveStrategy maps nothing and every file is later saved in place.
        /// </summary>
        private string appSettingsConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppSettings.config");
        /// <summary>
        /// Model IDs from the semicolon list in AppSettings.config; only profiles whose MPTID is in
        /// this list are renamed.
        /// </summary>
        private IList<string> DualVolumesPhoneModels = new List<string>();

        /// <summary>
        /// Maps an old config file name to its new one, for example "Old.config" to "123+Internal
        /// Storage.config". It is filled by PrepareSaveStrategy and read by SaveUserConfig.
        /// </summary>
        private IDictionary<string, string> MappedConfigName = new Dictionary<string, string>();
        /// <summary>
        /// Old config file names whose copy was saved under a different new name by SaveUserConfig;
        /// DeleteOldConfigFiles deletes only these.
        /// </summary>
        private IList<string> SavedConfigNames = new List<string>();
        private string lastUsedProfile = string.Empty;
        /// <summary>
        /// One entry per profile renamed in the database, holding its old and new names; entries
        /// whose database update failed are removed again.
        /// </summary>
        private IList<LastUsedProfile> lastDualVolumeUserdProfileList = new List<LastUsedProfile>();
        /// <summary>
        /// Existing elements whose name is a key here are rewritten by MergeFactory; the mapped
        /// type picks the merge method in GetMergeMethod, and keys are matched exactly, case
        /// included.
        /// </summary>
        private IDictionary<string, Type> MergeDictionary = new Dictionary<string, Type>() {
                    {"BackupReminderDateTime", typeof(DateTime)},
                    {"LastestSyncDate", typeof(DateTime)},
                    {"LastUsedProfile", typeof(LastUsedProfile)},
                    {"PhotoPlaylistCurrentPath", typeof(Location)},
                    {"MusicPlaylistCurrentPath", typeof(Location)},
                    {"MappedFolder", typeof(Location)},
                    {"PodcastRootPath", typeof(Location)},
                    {"VideoPlaylistCurrentPath", typeof(Location)},
                    {"BackupReminder", typeof(BackupReminder)},
        };

        /// <summary>
        /// Newly inserted elements whose name is a key here are adjusted by InsertFactory before
        /// they are added; GetInsertElementMergeMethod turns the type into a method.
        /// </summary>
        private IDictionary<string, Type> InsertDictionary = new Dictionary<string, Type>() {
                    {"LastDeviceVolumnType", typeof(LastDeviceVolumeType)},
        };

        internal string LastUsedProfile
        {
            get { return lastUsedProfile; }
            set { lastUsedProfile = value; }
        }

        internal IList<LastUsedProfile> LastDualVolumeUserdProfileList
        {
            get { return lastDualVolumeUserdProfileList; }
            set { lastDualVolumeUserdProfileList = value; }
        }

        private IList<FileInfo> fileInfoList = new List<FileInfo>();
        /// <summary>
        /// GetExistConfigFiles clears and refills this same list and returns it, so a list obtained
        /// from an earlier call changes on the next scan.
        /// </summary>
        internal IList<FileInfo> FileInfoList
        {
            get { return fileInfoList; }
            set { fileInfoList = value; }
        }

        /// <summary>
        /// Changed before saving, also save as when different old name and new name
        /// for ProfileSettings and PersonalApplicationSetings.
        /// </summary>
        private void PrepareSaveStrategy()
        {
            // Without AppSettings.config no profile is renamed and MappedConfigName keeps whatever
            // it held before.
            if (!File.Exists(appSettingsConfigPath))
            {
                return;
            }

            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(appSettingsConfigPath);

                // Only the first setting named DualVolumesPhoneModels is used. A setting element
                // lacking a name attribute throws here, and the outer catch then ends the whole
                // preparation.
                XmlNodeList xmlNodeList = document.GetElementsByTagName("setting");
                foreach (XmlNode node in xmlNodeList)
                {
                    if (node.Attributes["name"].Value == "DualVolumesPhoneModels")
                    {
                        DualVolumesPhoneModels.Clear();
                        // For example "A;B" gives "A" and "B"; empty segments are kept, so a
                        // trailing semicolon adds an empty entry.
                        string[] items = node.InnerText.Split(';');
                        for (int tmpIndex = 0; tmpIndex < items.Length; tmpIndex++)
                        {
                            DualVolumesPhoneModels.Add(items[tmpIndex]);
                        }
                        break;
                    }
                }

                DBAccess dbAccess = new DBAccess();
                {
                    if (null != dbAccess.ProfileAccess)
                    {
                        int errcode = 0;
                        int numOfProfiles = dbAccess.ProfileAccess.GetNumOfProfiles(ref errcode);
                        // Both collections are cleared before the loop, so a repeated call does
                        // not make MappedConfigName.Add throw on keys left from an earlier run.
                        MappedConfigName.Clear();
                        LastDualVolumeUserdProfileList.Clear();

                        for (int index = 0; index < numOfProfiles; index++)
                        {
                            PIMMgtLib.tagProfileInfo profileInfo = dbAccess.ProfileAccess.GetProfileByIndex(ref errcode, index);
                            // Profiles whose read reports a nonzero errcode are skipped.
                            if (errcode == 0 && DualVolumesPhoneModels.Contains(profileInfo.bstrMPTID))
                            {
                                // Example: IMEI "123" gives "123+Internal Storage"; if the old
                                // name contains "Removable SD Card" (case-sensitive), it becomes
                                // "123+Removable SD Card".
                                string newUserdProfileName = profileInfo.bstrIMEI + "+" + INTERNALSTORAGE;
                                if (profileInfo.bstrName.Contains(REMOVABLECARD))
                                {
                                    newUserdProfileName = profileInfo.bstrIMEI + "+" + REMOVABLECARD;                                    
                                }

                                // Keys are bare file names built from the old profile name. Two
                                // profiles sharing a name make Add throw, and the outer catch ends
                                // the loop.
                                MappedConfigName.Add(profileInfo.bstrName+".config", newUserdProfileName+".config");                             
                                Trace.WriteLine(string.Format("Before updat db, bstrIMEI ={0}, bstrModel = {1}, bstrMPTID = {2}, bstrName = {3}, bstrProfileID = {4}, bstrSN = {5}",
                                    profileInfo.bstrIMEI, profileInfo.bstrModel, profileInfo.bstrMPTID, profileInfo.bstrName, profileInfo.bstrProfileID, profileInfo.bstrSN));

                                // This local hides the field of the same name; the field is not
                                // changed here.
                                LastUsedProfile lastUsedProfile = new LastUsedProfile();
                                lastUsedProfile.OriginalUserdProfile = profileInfo.bstrName;
                                lastUsedProfile.UpdatedUserdProfile = newUserdProfileName;
                                LastDualVolumeUserdProfileList.Add(lastUsedProfile);

                                // The record with the new name is written back under its profile
                                // ID.
                                profileInfo.bstrName = newUserdProfileName;
                                Trace.WriteLine(string.Format("After pdate db, bstrIMEI ={0}, bstrModel = {1}, bstrMPTID = {2}, bstrName = {3}, bstrProfileID = {4}, bstrSN = {5}",
                                    profileInfo.bstrIMEI, profileInfo.bstrModel, profileInfo.bstrMPTID, profileInfo.bstrName, profileInfo.bstrProfileID, profileInfo.bstrSN));
                                dbAccess.ProfileAccess.ModifyProfileByID(ref errcode, profileInfo.bstrProfileID, ref profileInfo);
                                // The database kept the old name, so the config keeps it too.
                                if (errcode != 0)
                                {
                                    // The key is rebuilt the same way it was added, so the entry
                                    // for this profile is the one removed.
                                    MappedConfigName.Remove(lastUsedProfile.OriginalUserdProfile + ".config");
                                    // LastUsedProfile is a struct, so Remove finds the entry by
                                    // comparing field values.
                                    LastDualVolumeUserdProfileList.Remove(lastUsedProfile);
                                }
                            }
                        }
                        dbAccess.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure ends preparation here; mappings and database renames already made
                // before it stay in effect.
                Trace.WriteLine("Load AppSettings.Config exception: " + ex.Message);
            }      
        }

        /// <summary>
        /// Runs only after every file is saved, and deletes only the old files whose renamed copy
        /// was written. Failures are logged per file and do not stop the rest.
        /// </summary>
        private void DeleteOldConfigFiles()
        {
            for (int index = 0; index < SavedConfigNames.Count; index++)
            {
                // Old files are looked up in SourceEntry.NEWROOTPATH, the same folder
                // SaveUserConfig writes to; a missing file is skipped without error.
                string oldFilePath = Path.Combine(SourceEntry.NEWROOTPATH,SavedConfigNames[index]);
                if (File.Exists(oldFilePath))
                {
                    try
                    {
                        File.Delete(oldFilePath);
                        Trace.WriteLine("Delete old config: " + oldFilePath);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Delete old config exception: " + ex.Message);
                    }

                }
            }
        }

        /// <summary>
        /// Scan all config files to be decrypted, decrypt and update them one by one.
        /// </summary>
        /// <param name="fileList"></param>
        internal void DecryptConfigurationFiles(IList<FileInfo> fileList)
        {
            // The name map must exist before any file is saved, so preparation runs once ahead of
            // the loop.
            PrepareSaveStrategy();
            foreach (FileInfo file in fileList)
            {
                try
                {
                    string filepath = file.DirectoryName + "\\" + file.Name;
                    ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                    map.ExeConfigFilename = filepath;
                    // ConfigurationUserLevel.None opens the mapped file directly as an executable
                    // config, so its userSettings sections can be reached by path.
                    Configuration userConfig = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                         
                    ConfigurationSection section = GetSection(userConfig);
                    // A file with neither section is not changed, saved or deleted.
                    if (section == null)
                    {
                        continue;
                    }

                    // UnprotectSection removes protected-configuration encryption. ForceSave makes
                    // the section get written even when no element changed, which matters because
                    // the save uses ConfigurationSaveMode.Modified.
                    section.SectionInformation.UnprotectSection();
                    section.SectionInformation.ForceSave = true;

                    // Merge, insert and delete run in this order; an exception in one skips the
                    // rest, but the file is still saved with whatever changed.
                    try
                    {
                        MergeSettingElement(ref section);
                        InsertNewElements(ref section);
                        DeleteOldElements(ref section);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Exception before Saving: " + ex.Message);
                    }                  
                    
                    SaveUserConfig(ref userConfig);                    
                }
                catch
                { }
            }
            // Deletion waits until every file has been saved, so no old file is removed before its
            // renamed copy exists.
            DeleteOldConfigFiles();
        }

        /// <summary>
        /// 1)Handle PersonalApplicationSettings and ProfileSettings config files seperately.
        /// 2)As FileName would be changed, it's not just save.
        /// </summary>
        /// <param name="userConfig"></param>
        private void SaveUserConfig(ref Configuration userConfig)
        {
            Trace.WriteLine("Start Saving config file, file path: " + userConfig.FilePath);
            IList<string> oldNames = MappedConfigName.Keys.ToList<string>();
            for (int index = 0; index < oldNames.Count; index++)
            {
                Trace.WriteLine("MappedConfigName index: " + index + " key: " + oldNames[index]);
            }

            // Only the file name is looked up, so a mapped file from any directory is saved as,
            // for example, NEWROOTPATH\123+Internal Storage.config.
            string userConfigFileName = Path.GetFileName(userConfig.FilePath);          
            if (MappedConfigName.ContainsKey(userConfigFileName))
            {
                string newUserConfigFilePath = Path.Combine(SourceEntry.NEWROOTPATH, MappedConfigName[userConfigFileName]);
                Trace.WriteLine("Save as " + newUserConfigFilePath);
                userConfig.SaveAs(newUserConfigFilePath, ConfigurationSaveMode.Modified);
                // A file that already carries its new name was saved in place and must stay.
                if (string.Compare(userConfigFileName, MappedConfigName[userConfigFileName], true) != 0)
                {
                    // Recorded for DeleteOldConfigFiles.
                    SavedConfigNames.Add(userConfigFileName);
                }
            }
            else
            {
                // Unmapped files are overwritten at their own path.
                userConfig.Save(ConfigurationSaveMode.Modified);
            }
        }

        /// <summary>
        /// GetSection sets this for each file, and DeleteOldElements and InsertNewElements read it.
        /// </summary>
        internal enumConfigurationType CurrentConfiguration { get; set; }
        /// <summary>
        /// Marks elements in one pass and removes them in a second, because the settings collection
        /// cannot be changed while it is being enumerated. The cast throws for any section that is
        /// not a ClientSettingsSection, which the caller's catch absorbs.
        /// </summary>
        private void DeleteOldElements(ref ConfigurationSection section)
        {
            ClientSettingsSection clientSection = (ClientSettingsSection)section;
            IList<SettingElement> deletedElements = new List<SettingElement>();

            foreach (SettingElement child in clientSection.Settings)
            {
                // needDelete starts true, so under None every element would be marked; GetSection
                // leaves None only when it returns no section, and such files never reach this
                // point.
                bool needDelete = true;
                switch (CurrentConfiguration)
                {
                    case enumConfigurationType.enumConfigurationType_ApplicationSetting:
                        needDelete = IsDeleteElementFromApplicationSetting(child);
                        break;
                    case enumConfigurationType.enumConfigurationType_ProfileSetting:
                        needDelete = IsDeleteElementFromProfileSetting(child);
                        break;
                }

                if (needDelete)
                {
                    deletedElements.Add(child);
                }
            }

            for (int index = 0; index < deletedElements.Count; index++)
            {
                clientSection.Settings.Remove(deletedElements[index]);
                Trace.WriteLine("Delete old element: element name = " + deletedElements[index].Name + " element InnerText = " + deletedElements[index].Value.ValueXml.InnerText);
            }
        }

        /// <summary>
        /// Keeps an element only if the ApplicationSettings class declares a property whose name
        /// matches, ignoring case.
        /// </summary>
        private bool IsDeleteElementFromApplicationSetting(SettingElement element)
        {
            bool isDeleted = true;

            foreach (SettingsProperty child in Configurations.ApplicationSettings.Default.Properties)
            {
                // Names are matched without regard to case, as the insert check does, so an
                // element whose name differs only in case is kept and not inserted again.
                if (string.Compare(element.Name, child.Name, true) == 0)
                {
                    isDeleted = false;
                    break;
                }
            }

            return isDeleted;
        }

        /// <summary>
        /// Same rule as for application settings, checked against the ProfileSettings properties.
        /// </summary>
        private bool IsDeleteElementFromProfileSetting(SettingElement element)
        {
            bool isDeleted = true;

            foreach (SettingsProperty child in Configurations.ProfileSettings.Default.Properties)
            {
                if (string.Compare(element.Name, child.Name, true) == 0)
                {
                    isDeleted = false;
                    break;
                }
            }

            return isDeleted;
        }
 
        /// <summary>
        /// Scan all settings, if any new property is found , insert to config file. If the new property need merge, take proper actions.
        /// </summary>
        /// <param name="section"></param>
        private void InsertNewElements(ref ConfigurationSection section)
        {
            // With None, nothing is inserted.
            switch (CurrentConfiguration)
            {
                case enumConfigurationType.enumConfigurationType_None:
                    break;
                case enumConfigurationType.enumConfigurationType_ApplicationSetting:
                    InsertElementToApplicationSetting(ref section);
                    break;
                case enumConfigurationType.enumConfigurationType_ProfileSetting:
                    InsertElementToProfileSetting(ref section);
                    break;
 
            }
        }

        /// <summary>
        /// Adds an element for each ApplicationSettings property value whose name matches no
        /// existing element, ignoring case. For example, a property "Foo" is not inserted when an
        /// element "foo" exists.
        /// </summary>
        private void InsertElementToApplicationSetting(ref ConfigurationSection section)
        {
            ClientSettingsSection clientSection = (ClientSettingsSection)section;
            Trace.WriteLine("Start InsertElementToApplicationSetting, property count: " + Configurations.ApplicationSettings.Default.PropertyValues.Count);
            foreach (SettingsPropertyValue setting in Configurations.ApplicationSettings.Default.PropertyValues)
            {
                bool hitFlag = true;
                foreach (SettingElement child in clientSection.Settings)
                {
                    if (string.Compare(setting.Name, child.Name, true) == 0)
                    {
                        hitFlag = false;
                        break;
                    }
                }

                if (hitFlag)
                {        
                    Insert(setting, ref clientSection);
                }
            }
        }

        /// <summary>
        /// Same insertion rule, applied to the ProfileSettings property values.
        /// </summary>
        private void InsertElementToProfileSetting(ref ConfigurationSection section)
        {
            ClientSettingsSection clientSection = (ClientSettingsSection)section;
            Trace.WriteLine("Start InsertElementToProfileSetting, property count: " + Configurations.ProfileSettings.Default.PropertyValues.Count);
            foreach (SettingsPropertyValue setting in Configurations.ProfileSettings.Default.PropertyValues)
            {
                bool hitFlag = true;
                foreach (SettingElement child in clientSection.Settings)
                {
                    if (string.Compare(setting.Name, child.Name, true) == 0)
                    {
                        hitFlag = false;
                        break;
                    }
                }

                if (hitFlag)
                {
                    Insert(setting, ref clientSection);
                }
            }
        }

        /// <summary>
        /// Builds a new element from the property's current serialized value in its SerializeAs
        /// mode. Any failure is logged, and that one property is skipped.
        /// </summary>
        private void Insert(SettingsPropertyValue propertyValue, ref ClientSettingsSection clientSettingsSection)
        {
            try
            {
                StoredSetting storedSetting = new StoredSetting(propertyValue.Property.SerializeAs,
                                                    SerializeToXmlElement(propertyValue.Property, propertyValue.SerializedValue));
                SettingElementCollection settings = clientSettingsSection.Settings;
                SettingElement newSettingElement = new SettingElement(propertyValue.Name, propertyValue.Property.SerializeAs);
                newSettingElement.Value.ValueXml = storedSetting.Value;

               
                // Names in InsertDictionary are matched exactly, case included; InsertFactory may
                // change the element through ref before it is added.
                if (InsertDictionary.Keys.Contains(newSettingElement.Name))
                {
                    Trace.WriteLine("Need Merge InsertElement, element name: " + newSettingElement.Name);
                    InsertFactory.GetInsertElement(ref newSettingElement, GetInsertElementMergeMethod(newSettingElement.Name));                
                }

                settings.Add(newSettingElement);
                Trace.WriteLine("Insert new Element: element name = " + newSettingElement.Name + " element InnerText = " + newSettingElement.Value.ValueXml.InnerText);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Insert exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the registered type to an insert method; any other type yields None.
        /// </summary>
        private enumInsertElementMergeMethod GetInsertElementMergeMethod(string key)
        {
            Type type = InsertDictionary[key];

            if (type == typeof(LastDeviceVolumeType))
            {
                return enumInsertElementMergeMethod.enumInsertElementMergeMethod_LastDeviceVolumeType;
            }

            return enumInsertElementMergeMethod.enumInsertElementMergeMethod_None;
        }

        /// <summary>
        /// Escapes and unescapes by passing text through a scratch element. For example,
        /// Escape("a&lt;b") sets InnerText and returns "a&amp;lt;b", and Unescape reverses it. Null
        /// or empty input is returned unchanged.
        /// </summary>
        private class XmlEscaper 
        { 
            private System.Xml.XmlElement temp; 
            
            internal XmlEscaper() 
            {
                // doc is already set here, because field initializers run before the constructor
                // body even when declared later.
                temp = doc.CreateElement("temp");
            }

            internal string Escape(string xmlString) 
            {
                if (string.IsNullOrEmpty(xmlString))
                {
                    return xmlString;
                }
                
                this.temp.InnerText = xmlString; 
                return temp.InnerXml; 
            } 

            internal string Unescape(string escapedString) 
            {
                if (string.IsNullOrEmpty(escapedString))
                {
                    return escapedString;
                }

                temp.InnerXml = escapedString; 
                return this.temp.InnerText; 
            }

            private XmlDocument doc = new XmlDocument();
        }

		private XmlEscaper _escaper;
		/// <summary>
		/// Created on first use and reused after that, so one scratch element serves every call.
		/// </summary>
		private XmlEscaper Escaper
		{
			get
			{
				if (this._escaper == null)
				{
					this._escaper = new XmlEscaper();
				}
				return this._escaper;
			}
		}

        /// <summary>
        /// Returns a &lt;value&gt; element holding the serialized setting. A string value is used
        /// as it is; a Binary byte array becomes Base64; null or anything else becomes empty. Only
        /// String-mode text is escaped, so Xml-mode text is parsed as markup. On any failure the
        /// element is returned with whatever content it had, possibly none.
        /// </summary>
        private XmlNode SerializeToXmlElement(SettingsProperty setting, object value)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement serializedValueElement = doc.CreateElement("value");

            try
            {
                string str = value as string;
                byte[] buffer;
                if (str == null && (setting.SerializeAs == SettingsSerializeAs.Binary))
                {
                    buffer = value as byte[];
                    if (buffer != null)
                    {
                        str = Convert.ToBase64String(buffer);
                    }
                }
                if (str == null)
                {
                    str = string.Empty;
                }

                if (SettingsSerializeAs.String == setting.SerializeAs)
                {
                    // For example, "a&b" becomes "a&amp;b", so InnerXml below stores it as the
                    // text "a&b".
                    str = Escaper.Escape(str);
                }

                serializedValueElement.InnerXml = str;
                XmlNode xmlDeclarationNode = null;
                foreach (XmlNode node in serializedValueElement.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        xmlDeclarationNode = node;
                        break;
                    }
                }

                // If the parsed content contains an XML declaration node, it is removed so only
                // the value's own nodes remain.
                if (xmlDeclarationNode != null)
                {
                    serializedValueElement.RemoveChild(xmlDeclarationNode);
                }
            }
            catch
            {

            }

            return serializedValueElement;
        }

        /// <summary>
        /// Replaces the value of each element listed in MergeDictionary with the one MergeFactory
        /// returns. A failure on one element is logged, added to SourceEntry.ERRORCOUNT, and does
        /// not stop the others.
        /// </summary>
        private void MergeSettingElement(ref ConfigurationSection section)
        {
            ClientSettingsSection clientSection = (ClientSettingsSection)section;          
            foreach (SettingElement element in clientSection.Settings)
            {
                try
                {
                    if (MergeDictionary.Keys.Contains(element.Name))
                    {                        
                        Trace.WriteLine("Need Merge Element, element name: " + element.Name);
                        SettingElement mergedelement = MergeFactory.GetMergedElement(element, GetMergeMethod(element.Name));
                        element.Value = mergedelement.Value; 
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("MergeSettingElement exception: " + ex.Message);
                    SourceEntry.ERRORCOUNT++;
                }
            }
        }

        /// <summary>
        /// Maps the registered type to a merge method, for example DateTime to
        /// enumMergeMethod_DateTime; unknown types yield None.
        /// </summary>
        private enumMergeMethod GetMergeMethod(string key)
        {
            Type type = MergeDictionary[key];

            if (type == typeof(DateTime))
            {
                return enumMergeMethod.enumMergeMethod_DateTime;
            }

            if (type == typeof(Location))
            {
                return enumMergeMethod.enumMergeMethod_Location;
            }

            if (type == typeof(LastUsedProfile))
            {
                return enumMergeMethod.enumMergeMethod_LastUsedProfile;
            }

            if (type == typeof(BackupReminder))
            {
                return enumMergeMethod.enumMergeMethod_BackupReminder;
            }

            return enumMergeMethod.enumMergeMethod_None;
        }

        /// <summary>
        /// Get one and only one Section named ProfileSettings or PersonalApplicationSettings. 
        /// </summary>
        /// <param name="userConfig"></param>
        /// <returns></returns>
        private ConfigurationSection GetSection(Configuration userConfig)
        {
            Trace.WriteLine("Get Section start: userConfig.FilePath = " + userConfig.FilePath);
            // Reset first, so a file without a known section does not keep the previous file's
            // kind.
            CurrentConfiguration = enumConfigurationType.enumConfigurationType_None;
            ConfigurationSection section = null;

            try
            {
                for (int index = 0; index < sectionRegions.Length; index++)
                {
                    // Stops at the first region that yields a section, so CurrentConfiguration
                    // names the section that is returned.
                    section = userConfig.GetSection(sectionRegions[index]);
                    if (section != null)
                    {
                        switch (sectionRegions[index])
                        {
                            case PROFILESETTINGSTRING:
                                CurrentConfiguration = enumConfigurationType.enumConfigurationType_ProfileSetting;
                                break;
                            case APPLICATIONSETTINGSTRING:
                                CurrentConfiguration = enumConfigurationType.enumConfigurationType_ApplicationSetting;
                                break;                      
                            default:                               
                                break;
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // An error is counted and yields null, so the caller skips the file.
                Trace.WriteLine("GetSection excepton: " + ex.Message + " path:" + userConfig.FilePath);
                SourceEntry.ERRORCOUNT++;
                return null;
            }
     
            return section;
        }

        /// <summary>
        /// Get the existed config files.
        /// </summary>
        /// <param name="directoryInfoList"></param>
        /// <returns></returns>
        internal IList<FileInfo> GetExistConfigFiles(DirectoryInfo[] directoryInfoList)
        {
            try
            {
                // The list held in the field is reused: it is cleared and refilled, not replaced.
                if (FileInfoList == null)
                {
                    FileInfoList = new List<FileInfo>();
                }
				FileInfoList.Clear();

                // A directory that does not exist is skipped, and the later directories are still
                // searched.
                for (int index = 0; index < directoryInfoList.Length; index++)
                {
                    if (!directoryInfoList[index].Exists)
                    {
                        continue;
                    }

                    // An exception while scanning, such as denied access, ends the scan, and the
                    // files found so far are returned.
                    IList<FileSystemInfo> localLst = directoryInfoList[index].GetFileSystemInfos(searchPattern);
                    AddFilesToCollection(localLst);
                }
            }
            catch (Exception)
            {
                
            }
            return FileInfoList;
        }

        /// <summary>
        /// Keeps only FileInfo entries, so directories whose names match *.config are left out.
        /// </summary>
        private void AddFilesToCollection(IList<FileSystemInfo> lst)
        {
            if (lst == null)
            {
                throw(new ArgumentNullException("FileSystemInfo List is Null"));
            }

            FileInfo file;
            foreach (FileSystemInfo tmpFile in lst)
            {
                try
                {   
                    if(tmpFile is FileInfo && FileInfoList != null)
                    {
                        file = (FileInfo)tmpFile;
                        FileInfoList.Add(file);
                    }
                }
                catch (Exception)
                { 

                }
            }
        }

        /// <summary>
        /// The empty static constructor keeps the runtime from initializing the type early, so the
        /// Helper is created when Nest.instance is first read.
        /// </summary>
        private class Nest
        {
            static Nest()
            {
            }

            internal static readonly Helper instance = new Helper();
        }      
    }

    /// <summary>
    /// Set by GetSection to tell which kind of section the current file holds.
    /// </summary>
    internal enum enumConfigurationType
    {
        enumConfigurationType_None,
        enumConfigurationType_ApplicationSetting,
        enumConfigurationType_ProfileSetting
    }

    /// <summary>
    /// Chosen by GetMergeMethod and passed to MergeFactory.
    /// </summary>
    internal enum enumMergeMethod
    {
        enumMergeMethod_None,
        enumMergeMethod_DateTime,
        enumMergeMethod_Location,
        enumMergeMethod_LastUsedProfile,
        enumMergeMethod_BackupReminder
    }

    /// <summary>
    /// Chosen by GetInsertElementMergeMethod and passed to InsertFactory.
    /// </summary>
    internal enum enumInsertElementMergeMethod
    {
        enumInsertElementMergeMethod_None,
        enumInsertElementMergeMethod_LastDeviceVolumeType
    }
}
