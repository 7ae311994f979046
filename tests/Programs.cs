using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Tests
{
    /// <summary>
    /// Finds the built programs of this repository and runs them the way their users do.
    /// </summary>
    static class Programs
    {
        static readonly DirectoryInfo TestOutput = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

        static readonly string Root = FindRoot(TestOutput);

        /// <summary>The output folder of a project of the solution, built as this test assembly was.</summary>
        internal static string Output(string projectFolder, string targetFramework)
        {
            return Path.Combine(Root, projectFolder, "bin", TestOutput.Parent.Name, targetFramework);
        }

        internal static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        /// <summary>A new folder holding a copy of a project's output.</summary>
        internal static string CopyOfOutput(string projectFolder, string targetFramework)
        {
            string copy = NewFolder();
            foreach (string file in Directory.GetFiles(Output(projectFolder, targetFramework)))
            {
                File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            }
            return copy;
        }

        /// <summary>Runs a program to its end with its own HOME and returns what it printed.</summary>
        internal static string Run(string fileName, string home, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo(fileName, string.Join(" ", args.Select(arg => "\"" + arg + "\"")));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The name and value of each setting in a settings file.</summary>
        internal static IDictionary<string, string> Settings(string configFile)
        {
            return XDocument.Load(configFile).Descendants("setting")
                .ToDictionary(setting => (string)setting.Attribute("name"), setting => (string)setting.Element("value"));
        }

        static string FindRoot(DirectoryInfo folder)
        {
            while (!folder.GetFiles("*.sln").Any())
            {
                folder = folder.Parent;
            }
            return folder.FullName;
        }
    }
}
