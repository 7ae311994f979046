/*
 * Rewrites a setting element in place, choosing the rewrite by an insert method. The only handled
 * method reads the profile path that GetMergedLastUsedProfile in MergeFactory stored in
 * Helper.Instance.LastUsedProfile and turns its storage suffix into a volume-type value, so that
 * merge has to run first.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace ConfigurationInterpreter
{
    class InsertFactory
    {
        internal static void GetInsertElement(ref SettingElement sourceElement, enumInsertElementMergeMethod insertElementMergeMethod)
        {
            // Any method other than LastDeviceVolumeType throws InvalidCastException, and the
            // element is left untouched.
            switch (insertElementMergeMethod)
            {
                case enumInsertElementMergeMethod.enumInsertElementMergeMethod_LastDeviceVolumeType:
                    GetLastDeviceVolumeType(ref sourceElement);
                    break;
                default:
                    throw new InvalidCastException("InsertFactory, Invalide Option Type");
            }
        }

        private static void GetLastDeviceVolumeType(ref SettingElement sourceElement)
        {
            Trace.WriteLine("Start GetLastDeviceVolumeType");
            string tempLastUsedProfile = Helper.Instance.LastUsedProfile;
            Trace.WriteLine("tempLastUsedProfile: " + tempLastUsedProfile);
            if (!string.IsNullOrEmpty(tempLastUsedProfile))
            {
                try
                {
                    // The match is on the file name without extension: a path ending in Work
                    // Internal Storage.xml sets the text to +Internal Storage, and if neither
                    // suffix matches the value keeps its text.
                    if (Path.GetFileNameWithoutExtension(tempLastUsedProfile).EndsWith("Internal Storage"))
                    {
                        sourceElement.Value.ValueXml.InnerText = "+Internal Storage";
                    }
                    else if (Path.GetFileNameWithoutExtension(tempLastUsedProfile).EndsWith("Removable SD Card"))
                    {
                        sourceElement.Value.ValueXml.InnerText = "+Removable SD Card";
                    }
                }
                catch (System.Exception exc)
                {
                    Trace.WriteLine(exc.Message);
                }
            }
            Trace.WriteLine("InnerText: " + sourceElement.Value.ValueXml.InnerText);
            Trace.WriteLine("End GetLastDeviceVolumeType");
        }
    }
}
