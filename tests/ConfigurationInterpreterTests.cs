/*
 * Runs the interpreter executable under mono as its own process, then reads back the config files
 * it leaves in a new root folder. xUnit builds a new instance for each test, so every test gets
 * its own copy of the program output, its own home folder and its own root. WriteConfig and
 * WriteProfile set up the inputs, Run passes the new root and OldRoot as the two arguments, and
 * Settings reads the resulting name-value pairs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The interpreter run as its users start it, in a copy of its output folder
    /// with this test's own AppSettings.config and Profiles.xml, on a new root of config files.
    /// </summary>
    public class ConfigurationInterpreterTests
    {
        /// <summary>
        /// The prefix that old path values carry; passed as the second argument so that OldRoot +
        /// "/Music" comes back as newRoot + "/Music".
        /// </summary>
        const string OldRoot = "/old/Media Link";

        readonly string program = Programs.CopyOfOutput("ConfigurationInterpreter", "net48");
        readonly string home = Programs.NewFolder();
        /// <summary>
        /// Under a fresh parent and named differently from OldRoot, so a rewritten path can be told
        /// apart from an untouched one.
        /// </summary>
        readonly string newRoot = Path.Combine(Programs.NewFolder(), "Media Link Lite");

        public ConfigurationInterpreterTests()
        {
            Directory.CreateDirectory(newRoot);
            // Names DUAL and OTHER, separated by ';', as dual-volume models; a profile whose
            // bstrMPTID is DUAL is renamed by the run, while one whose model is SINGLE keeps its
            // name.
            File.WriteAllText(Path.Combine(program, "AppSettings.config"),
                "<settings><setting name=\"DualVolumesPhoneModels\">DUAL;OTHER</setting></settings>");
        }

        /// <summary>
        /// Writes a standard user-settings file with a configSections entry that declares a
        /// ClientSettingsSection inside userSettings and one setting per name and value.
        /// namesAndValues must hold an even count, or index + 1 runs past the end;
        /// ("BackupReminder", "2") yields a setting named BackupReminder with value 2.
        /// </summary>
        void WriteConfig(string fileName, string section, params string[] namesAndValues)
        {
            XElement settings = new XElement("Ellemex.MML.Infrastructure." + section);
            for (int index = 0; index < namesAndValues.Length; index += 2)
            {
                settings.Add(new XElement("setting", new XAttribute("name", namesAndValues[index]), new XAttribute("serializeAs", "String"),
                    new XElement("value", namesAndValues[index + 1])));
            }
            new XElement("configuration",
                new XElement("configSections",
                    new XElement("sectionGroup", new XAttribute("name", "userSettings"),
                        new XAttribute("type", "System.Configuration.UserSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"),
                        new XElement("section", new XAttribute("name", settings.Name.LocalName),
                            new XAttribute("type", "System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")))),
                new XElement("userSettings", settings)).Save(Path.Combine(newRoot, fileName));
        }

        /// <summary>
        /// Replaces Profiles.xml beside the program copy with exactly one profile with IMEI 350000.
        /// The model goes into bstrMPTID, and elements left out deserialize as null fields.
        /// </summary>
        void WriteProfile(string id, string model, string name)
        {
            new XElement("Profiles", new XElement("tagProfileInfo",
                new XElement("bstrIMEI", "350000"), new XElement("bstrMPTID", model),
                new XElement("bstrName", name), new XElement("bstrProfileID", id))).Save(Path.Combine(program, "Profiles.xml"));
        }

        void Run(params string[] args)
        {
            // The home folder goes to the run, and the interpreter's own user.config is later
            // found beneath it.
            Programs.Run("mono", home, new[] { Path.Combine(program, "ConfigurationInterpreter.exe") }.Concat(args).ToArray());
        }

        IDictionary<string, string> Settings(string fileName)
        {
            return Programs.Settings(Path.Combine(newRoot, fileName));
        }

        [Fact]
        public void MigratesEachFile()
        {
            // Worked case: BackupReminder 2 should come out as 1, the date as 1000000000, and the
            // mapped folder moved under newRoot. Unknown is not a ProfileSettings member, so it
            // should be dropped.
            WriteConfig("Profile.config", "ProfileSettings", "BackupReminder", "2", "BackupReminderDateTime", "2001-09-09 01:46:40",
                "MappedFolder", OldRoot + "/Music", "Unknown", "x");
            // LastUsedProfile should be rewritten under newRoot and Junk dropped, while the
            // missing LastDeviceVolumnType should be inserted as an empty string.
            WriteConfig("App.config", "ApplicationSettings", "LastUsedProfile", OldRoot + "/Profile.xml", "Junk", "y");

            Run(newRoot, OldRoot);

            IDictionary<string, string> profile = Settings("Profile.config");
            Assert.Equal("1", profile["BackupReminder"]);
            Assert.Equal("1000000000", profile["BackupReminderDateTime"]);
            Assert.Equal(newRoot + "/Music", profile["MappedFolder"]);
            // PodcastRootPath was never written, yet it must appear with the empty default.
            Assert.Equal("", profile["PodcastRootPath"]);
            Assert.EndsWith("Back-up", profile["BackupRootPath"]);
            Assert.False(profile.ContainsKey("Unknown"));
            IDictionary<string, string> application = Settings("App.config");
            Assert.Equal(newRoot + "/Profile.xml", application["LastUsedProfile"]);
            Assert.Equal("", application["LastDeviceVolumnType"]);
            Assert.False(application.ContainsKey("Junk"));
        }

        [Theory]
        [InlineData("Phone", "Internal Storage")]
        [InlineData("Phone Removable SD Card", "Removable SD Card")]
        public void RenamesDualVolumeProfiles(string oldName, string volume)
        {
            // The new name is the profile's IMEI, then '+', then the volume name, for example
            // 350000+Internal Storage.
            string newName = "350000+" + volume;
            WriteProfile("p1", "DUAL", oldName);
            WriteConfig(oldName + ".config", "ProfileSettings", "BackupReminder", "0");
            WriteConfig("App.config", "ApplicationSettings", "LastUsedProfile", OldRoot + "/" + oldName + ".xml");

            Run(newRoot, OldRoot);

            Assert.Equal(newName, XDocument.Load(Path.Combine(program, "Profiles.xml")).Descendants("bstrName").Single().Value);
            // The config under the old name must be gone, and its settings must be found under the
            // new name.
            Assert.False(File.Exists(Path.Combine(newRoot, oldName + ".config")));
            Assert.Equal("0", Settings(newName + ".config")["BackupReminder"]);
            IDictionary<string, string> application = Settings("App.config");
            Assert.Equal(newRoot + "/" + newName + ".xml", application["LastUsedProfile"]);
            // The volume part of the name, with its leading '+', becomes LastDeviceVolumnType.
            Assert.Equal("+" + volume, application["LastDeviceVolumnType"]);
        }

        /// <summary>
        /// A name that already has the IMEI+volume form is not renamed again, and its config is
        /// still migrated, so 2 becomes 1.
        /// </summary>
        [Fact]
        public void AProfileThatAlreadyCarriesItsNewNameKeepsItsConfig()
        {
            WriteProfile("p1", "DUAL", "350000+Internal Storage");
            WriteConfig("350000+Internal Storage.config", "ProfileSettings", "BackupReminder", "2");

            Run(newRoot, OldRoot);

            Assert.Equal("1", Settings("350000+Internal Storage.config")["BackupReminder"]);
        }

        [Fact]
        public void AProfileConfigThatWasNotSavedUnderTheNewNameIsKept()
        {
            WriteProfile("p1", "DUAL", "Phone");
            // The file holds only an empty configuration element; the run must leave it in place
            // whatever becomes of the profile's name.
            File.WriteAllText(Path.Combine(newRoot, "Phone.config"), "<configuration />");

            Run(newRoot, OldRoot);

            Assert.True(File.Exists(Path.Combine(newRoot, "Phone.config")));
        }

        /// <summary>
        /// The first run saves the interpreter's own user settings. The test then sets
        /// LastestSyncDate to 5 in that file.
        /// </summary>
        [Fact]
        public void AnInsertedSettingTakesTheInterpretersOwnValueOfItsType()
        {
            WriteConfig("Profile.config", "ProfileSettings", "BackupReminder", "0");
            Run(newRoot, OldRoot);
            // The interpreter's own user settings, saved by that run, now hold a sync date.
            string userConfig = Directory.GetFiles(home, "user.config", SearchOption.AllDirectories).Single();
            XDocument own = XDocument.Load(userConfig);
            // Single also checks that the first run saved exactly one LastestSyncDate.
            own.Descendants("setting").Single(setting => (string)setting.Attribute("name") == "LastestSyncDate").SetElementValue("value", "5");
            own.Save(userConfig);
            // Rewritten because the first run already migrated the file and inserted
            // LastestSyncDate into it; the fresh copy lacks that setting again.
            WriteConfig("Profile.config", "ProfileSettings", "BackupReminder", "0");

            Run(newRoot, OldRoot);

            Assert.Equal("5", Settings("Profile.config")["LastestSyncDate"]);
        }

        [Fact]
        public void ProfilesOfOtherModelsKeepTheirNames()
        {
            WriteProfile("p1", "SINGLE", "Phone");
            WriteConfig("Phone.config", "ProfileSettings", "BackupReminder", "0");

            Run(newRoot, OldRoot);

            // SINGLE is not in DualVolumesPhoneModels, so both the name and the config file stay
            // unchanged.
            Assert.Equal("Phone", XDocument.Load(Path.Combine(program, "Profiles.xml")).Descendants("bstrName").Single().Value);
            Assert.True(File.Exists(Path.Combine(newRoot, "Phone.config")));
        }

        [Fact]
        public void AnUnconvertibleValueDeletesEveryConfigFile()
        {
            // "no date" cannot be converted, and the run then deletes App.config too, leaving
            // newRoot with no files.
            WriteConfig("Profile.config", "ProfileSettings", "LastestSyncDate", "no date");
            WriteConfig("App.config", "ApplicationSettings", "LastUsedProfile", OldRoot + "/Profile.xml");

            Run(newRoot, OldRoot);

            Assert.Empty(Directory.GetFiles(newRoot));
        }

        [Fact]
        public void EmptyArgumentsLeaveTheFilesUntouched()
        {
            WriteConfig("Profile.config", "ProfileSettings", "BackupReminder", "2", "Unknown", "x");
            string before = File.ReadAllText(Path.Combine(newRoot, "Profile.config"));

            // With empty roots the file must stay byte for byte the same, Unknown setting
            // included.
            Run("", "");

            Assert.Equal(before, File.ReadAllText(Path.Combine(newRoot, "Profile.config")));
        }
    }
}
