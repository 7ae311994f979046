/*
 * Checks the value conversions that migration uses, one merge method at a time. Merge wraps a
 * string in a SettingElement holding a single value node, passes it through
 * MergeFactory.GetMergedElement and returns the text of the result.
 */
using System;
using System.Configuration;
using System.Xml;
using ConfigurationInterpreter;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The conversions that the migration rests on, through MergeFactory as Helper calls it.
    /// </summary>
    public class MergeFactoryTests
    {
        /// <summary>
        /// Builds the value node by hand, because a new SettingElement has no ValueXml to set text
        /// on.
        /// </summary>
        static string Merge(enumMergeMethod method, string value)
        {
            SettingElement element = new SettingElement("Setting", SettingsSerializeAs.String);
            element.Value.ValueXml = new XmlDocument().CreateElement("value");
            element.Value.ValueXml.InnerText = value;
            return MergeFactory.GetMergedElement(element, method).Value.ValueXml.InnerText;
        }

        [Fact]
        public void DateTimeBecomesSecondsSince1970()
        {
            // Seconds since 1970: midnight on 1970-01-01 gives 0, and one day later gives 86400.
            Assert.Equal("0", Merge(enumMergeMethod.enumMergeMethod_DateTime, "1970-01-01 00:00:00"));
            Assert.Equal("86400", Merge(enumMergeMethod.enumMergeMethod_DateTime, "1970-01-02"));
            // An unparsable date throws; the interpreter tests show such a failure deletes every
            // config file.
            Assert.Throws<FormatException>(() => Merge(enumMergeMethod.enumMergeMethod_DateTime, "no date"));
        }

        [Fact]
        public void LocationTakesTheNewInstallFolder()
        {
            // Static fields shared by every caller, so they are set before merging.
            SourceEntry.OLDINSTALLFOLDER = "Media Link";
            SourceEntry.NEWINSTALLFOLDER = "Media Link Lite";

            Assert.Equal(@"C:\Apps\Media Link Lite\Music", Merge(enumMergeMethod.enumMergeMethod_Location, @"C:\Apps\Media Link\Music"));
            // A path without the old install folder is returned unchanged.
            Assert.Equal(@"D:\Other\Music", Merge(enumMergeMethod.enumMergeMethod_Location, @"D:\Other\Music"));
        }

        [Fact]
        public void BackupReminderKeepsMonthlyAndMakesTheRestWeekly()
        {
            // Old 2 becomes 1, and 0 or 3 become 0; text that is not a number throws
            // FormatException.
            Assert.Equal("1", Merge(enumMergeMethod.enumMergeMethod_BackupReminder, "2"));
            Assert.Equal("0", Merge(enumMergeMethod.enumMergeMethod_BackupReminder, "0"));
            Assert.Equal("0", Merge(enumMergeMethod.enumMergeMethod_BackupReminder, "3"));
            Assert.Throws<FormatException>(() => Merge(enumMergeMethod.enumMergeMethod_BackupReminder, "Monthly"));
        }
    }
}
