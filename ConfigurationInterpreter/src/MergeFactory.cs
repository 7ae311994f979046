/*
 * Builds a migrated copy of one setting element, picking the conversion by merge method. Each
 * converter starts a new SettingElement with the source's name and serialization mode, sets its
 * ValueXml from the source, then writes the converted InnerText. Dates become seconds since the
 * Unix epoch, paths get the old install folder name from SourceEntry swapped for the new one, and
 * reminder spans are mapped between enums. The last-used profile converter also stores its result
 * in Helper.Instance.LastUsedProfile for InsertFactory to read.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
namespace ConfigurationInterpreter
{
    class MergeFactory
    {
        internal static SettingElement GetMergedElement(SettingElement sourceElement, enumMergeMethod mergeMethod)
        {
            SettingElement returnSettingElement = null;

            // An unknown merge method throws InvalidCastException instead of returning null.
            switch (mergeMethod)
            {
                case enumMergeMethod.enumMergeMethod_DateTime:
                    returnSettingElement = GetMergedDateTime(sourceElement);
                    break;
                case enumMergeMethod.enumMergeMethod_Location:
                    returnSettingElement = GetMergedLocation(sourceElement);
                    break;
                case enumMergeMethod.enumMergeMethod_LastUsedProfile:
                    returnSettingElement = GetMergedLastUsedProfile(sourceElement);
                    break;
                case enumMergeMethod.enumMergeMethod_BackupReminder:
                    returnSettingElement = GetMergedBackupReminder(sourceElement);
                    break;
                default:
                    throw new InvalidCastException("MergeFactory, Invalide Option Type");
            }

            return returnSettingElement;
        }

        private static SettingElement GetMergedDateTime(SettingElement sourceElement)
        {
            Trace.WriteLine("Start GetMergedDateTime");
            SettingElement returnSettingElement = new SettingElement(sourceElement.Name, sourceElement.SerializeAs);
            returnSettingElement.Value.ValueXml = sourceElement.Value.ValueXml;
            // Convert.ToDateTime parses InnerXml with the current culture and throws on text it
            // cannot read, and the error is not caught here.
            DateTime tempDateTime = Convert.ToDateTime(sourceElement.Value.ValueXml.InnerXml);
            DateTime base_date_time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Subtracting DateTime values ignores Kind, so the parsed time is counted as if it
            // were UTC: 1970-01-02 00:00:00 gives 86400 seconds, and a time before 1970 gives a
            // negative number.
            double datetime_to_double = (tempDateTime - base_date_time).TotalSeconds;
            returnSettingElement.Value.ValueXml.InnerText = datetime_to_double.ToString();
            Trace.WriteLine("End GetMergedDateTime");
            
            return returnSettingElement;
        }

        private static SettingElement GetMergedLocation(SettingElement sourceElement)
        {
            Trace.WriteLine("Start GetMergedLocation");
            SettingElement returnSettingElement = new SettingElement(sourceElement.Name, sourceElement.SerializeAs);
            returnSettingElement.Value.ValueXml = sourceElement.Value.ValueXml;
            string strInnerText = sourceElement.Value.ValueXml.InnerText;
            try
            {
                // Every occurrence of the old folder name in the text is replaced, not only a
                // whole path segment; with OLDINSTALLFOLDER A and NEWINSTALLFOLDER B, C:\X\A\p.xml
                // becomes C:\X\B\p.xml.
                if (strInnerText.Contains(SourceEntry.OLDINSTALLFOLDER))
                {
                    Trace.WriteLine("strInnerText contains old install folder: " + SourceEntry.OLDINSTALLFOLDER);
                    strInnerText = strInnerText.Replace(SourceEntry.OLDINSTALLFOLDER, SourceEntry.NEWINSTALLFOLDER);
                }
            }
            catch (Exception ex)
            {
                // On an exception, such as an empty OLDINSTALLFOLDER, which Contains matches but
                // Replace rejects, the text keeps its old value, which is still written below.
                Trace.WriteLine("GetMergedLocation exception: " + ex.Message);
            }
            finally
            {
                Trace.WriteLine("strInnerText: " + strInnerText);
                Trace.WriteLine("End GetMergedLocation");
            }

            returnSettingElement.Value.ValueXml.InnerText = strInnerText;
            return returnSettingElement;
        }

        private static SettingElement GetMergedLastUsedProfile(SettingElement sourceElement)
        {
            Trace.WriteLine("Start GetMergedLastUsedProfile");
            // The install folder swap runs first, so profile names are matched against the already
            // relocated path.
            SettingElement returnSettingElement = GetMergedLocation(sourceElement);
            Trace.WriteLine("Element Name: " + returnSettingElement.Name);
            Trace.WriteLine("Element innerText: " + returnSettingElement.Value.ValueXml.InnerText);
            foreach (LastUsedProfile lastUsedProfile in Helper.Instance.LastDualVolumeUserdProfileList)
            {
                // string.Compare here is culture-aware and case-sensitive; the loop keeps going
                // after a match, so a later entry is checked against the updated text.
                if (string.Compare(Path.GetFileNameWithoutExtension(returnSettingElement.Value.ValueXml.InnerText), lastUsedProfile.OriginalUserdProfile) == 0)
                {
                    Trace.WriteLine("lastUsedProfile.OriginalUserdProfile: " + lastUsedProfile.OriginalUserdProfile);
                    Trace.WriteLine("lastUsedProfile.UpdatedUserdProfile: " + lastUsedProfile.UpdatedUserdProfile);
                    string tempStrLastUsedProfile = string.Empty;
                    try
                    {
                        // The replace runs over the file name alone, so a folder whose name contains
                        // the profile name keeps it.
                        string fileName = Path.GetFileName(returnSettingElement.Value.ValueXml.InnerText);
                        // With C:\d\Work.xml, original Work and updated Work Internal Storage, the
                        // prefix C:\d\ is kept and the result is C:\d\Work Internal Storage.xml.
                        tempStrLastUsedProfile = returnSettingElement.Value.ValueXml.InnerText.Substring(0, returnSettingElement.Value.ValueXml.InnerText.Length - fileName.Length)
                            + fileName.Replace(lastUsedProfile.OriginalUserdProfile, lastUsedProfile.UpdatedUserdProfile);
                    }
                    catch (Exception exc)
                    {
                        Trace.WriteLine(exc.Message);
                    }

                    // An empty result means the rebuild threw, so the text stays as it was.
                    if (!string.IsNullOrEmpty(tempStrLastUsedProfile))
                    {
                        returnSettingElement.Value.ValueXml.InnerText = tempStrLastUsedProfile;
                    }
                }
            }
            // Stored even when no profile matched; InsertFactory's volume-type insert reads this
            // value.
            Helper.Instance.LastUsedProfile = returnSettingElement.Value.ValueXml.InnerText;
            Trace.WriteLine("End GetMergedLastUsedProfile");

            return returnSettingElement;
        }

        private static SettingElement GetMergedBackupReminder(SettingElement sourceElement)
        {
            Trace.WriteLine("Start GetMergedBackupReminder");
            SettingElement returnSettingElement = new SettingElement(sourceElement.Name, sourceElement.SerializeAs);
            returnSettingElement.Value.ValueXml = sourceElement.Value.ValueXml;
            string strInnerText = sourceElement.Value.ValueXml.InnerText;
            // Text that is not an integer throws from Convert.ToInt32 and is not caught here.
            OldRemindSpan oldRemind = (OldRemindSpan)Convert.ToInt32(strInnerText);
            // Only the old Monthly span maps to the new Monthly; every other old value, including
            // ones outside the enum, becomes the new Weekly.
            if (OldRemindSpan.Monthly == oldRemind)
            {
                strInnerText = Convert.ToInt32(NewRemindSpan.Monthly).ToString();
            }
            else
            {
                strInnerText = Convert.ToInt32(NewRemindSpan.Weekly).ToString();
            }
            returnSettingElement.Value.ValueXml.InnerText = strInnerText;
            Trace.WriteLine("End GetMergedBackupReminder");
            return returnSettingElement;
        }
    }
}
