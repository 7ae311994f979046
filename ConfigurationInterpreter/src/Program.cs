/*
 * Migrates stored settings from an old install to a new one. Main takes the new and old root paths
 * from its arguments, derives each install folder name, and keeps them in the static SourceEntry
 * fields that MergeFactory reads when rewriting paths. It then collects the config files under the
 * new root, calls InitLocalSettings and passes the files to DecryptConfigurationFiles, in that
 * order. If ERRORCOUNT is nonzero afterwards, it deletes every config file it found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Diagnostics;

namespace ConfigurationInterpreter
{
    /// <summary>
    /// Pairs a setting's serialization mode with its XML value node.
    /// </summary>
    internal struct StoredSetting
    {
        internal SettingsSerializeAs SerializeAs;
        internal XmlNode Value;
        internal StoredSetting(SettingsSerializeAs serializeAs, XmlNode value)
        {
            SerializeAs = serializeAs;
            Value = value;
        }
    }

    internal static class SourceEntry
    {
        internal static readonly string NEWAPPDATAPATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Pritatro\Pritatro Media Link Lite");

        internal static readonly string OLDAPPDATAPATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Pritatro\Pritatro Media Link");

        /// <summary>
        /// Set from the command line in Main; the INSTALLFOLDER fields hold the last segment of
        /// these roots.
        /// </summary>
        internal static string NEWROOTPATH = string.Empty;

        internal static string OLDROOTPATH = string.Empty;

        internal static string NEWINSTALLFOLDER = string.Empty;

        internal static string OLDINSTALLFOLDER = string.Empty;

        internal static readonly string SPLIT = @"\";
        /// <summary>
        /// A nonzero count after the config files are processed makes Main delete all of them.
        /// </summary>
        internal static int ERRORCOUNT = 0;

        internal static void Reset()
        {
            NEWROOTPATH = string.Empty;
            OLDROOTPATH = string.Empty;
            NEWINSTALLFOLDER = string.Empty;
            OLDINSTALLFOLDER = string.Empty;
            ERRORCOUNT = 0;
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // With fewer than two arguments, args[1] throws IndexOutOfRangeException, and the
                // catch below falls back to the app-data folders and fixed folder names.
                Trace.WriteLine("args[0]" + args[0].ToString());
                Trace.WriteLine("args[1]" + args[1].ToString());
                SourceEntry.Reset();
                SourceEntry.NEWROOTPATH = args[0];
                SourceEntry.OLDROOTPATH = args[1];
                // An empty path ends the run before any file is touched.
                if (string.IsNullOrEmpty(SourceEntry.NEWROOTPATH) || string.IsNullOrEmpty(SourceEntry.OLDROOTPATH))
                {
                    return;
                }
                // The folder name is the text after the last backslash, so C:\Apps\NewApp gives
                // NewApp; with no backslash LastIndexOf returns -1 and the whole path is kept, and
                // a trailing backslash gives an empty name.
                SourceEntry.NEWINSTALLFOLDER = SourceEntry.NEWROOTPATH.Substring(SourceEntry.NEWROOTPATH.LastIndexOf(SourceEntry.SPLIT) + 1);
                SourceEntry.OLDINSTALLFOLDER = SourceEntry.OLDROOTPATH.Substring(SourceEntry.OLDROOTPATH.LastIndexOf(SourceEntry.SPLIT) + 1);
            }
            catch
            {
                SourceEntry.NEWROOTPATH = SourceEntry.NEWAPPDATAPATH;
                SourceEntry.OLDROOTPATH = SourceEntry.OLDAPPDATAPATH;
                SourceEntry.NEWINSTALLFOLDER = @"Pritatro Media Link Lite";
                SourceEntry.OLDINSTALLFOLDER = @"Pritatro Media Link";
            }

            Trace.WriteLine("NEWINSTALLFOLDER: " + SourceEntry.NEWINSTALLFOLDER);
            Trace.WriteLine("OLDINSTALLFOLDER: " + SourceEntry.OLDINSTALLFOLDER);

            // Only the new root is searched for config files.
            DirectoryInfo[] rootDirectoryInfoArray = { new DirectoryInfo(SourceEntry.NEWROOTPATH) };

            IList<FileInfo> existConfigFileList = Helper.Instance.GetExistConfigFiles(rootDirectoryInfoArray);

            Helper.Instance.InitLocalSettings();

            Helper.Instance.DecryptConfigurationFiles(existConfigFileList);

            if (SourceEntry.ERRORCOUNT != 0)
            {
                Trace.WriteLine("ERRORCOUNT = " + SourceEntry.ERRORCOUNT + " so we need to delete all .config files");
                // A failed delete is logged and the loop moves on to the next file.
                foreach (FileInfo file in existConfigFileList)
                {
                    try
                    {
                        file.Delete();
                    }
                    catch (System.Exception exc)
                    {
                        Trace.WriteLine("delete file " + file.FullName + "exception: " + exc.Message);
                    }
                }
            }
            
        }
    }
}
