/*
 * Installs shell integration for the program: a Send To shortcut to the executable, and file
 * associations that open files with the executable. The associations cover the session extension
 * and each extension FileSource.SupportedFileTypes returns. Install catches any exception and
 * writes it to the console, so a failure partway leaves the earlier steps in place.
 */
using System;
using System.IO;
using System.Reflection;

namespace WelreMex.Common
{
    public static class Setup
    {
        public static string AssemblyName => Assembly.GetExecutingAssembly().GetName().Name;

        public static void Install()
        {
            try
            {
                Explorer.SendToMenu();
                Registry.RegisterExtension(Const.SessionFileExt, "Fenriria LogViewer session");
                foreach (var ext in FileSource.SupportedFileTypes())
                {
                    Registry.RegisterExtension(ext, "Fenriria log file");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        public static class Registry
        {
            public static void RegisterExtension(string extension, string description)
            {
                // The ProgID is built from the assembly name and the extension; an assembly named
                // App and '.logbz2' give 'App_Auto_File.logbz2'.
                var classId = $"{Setup.AssemblyName}_Auto_File{extension}";
                using (var extensionKey = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(extension))
                {
                    // The default value of the extension key points to the ProgID, whose key
                    // RegisterViewer fills next.
                    extensionKey.SetValue("", classId);
                    RegisterViewer(classId, description);
                }
            }

            public static void RegisterViewer(string viewer, string description)
            {
                using (var viewerClass = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(viewer))
                {
                    viewerClass.SetValue("", description);
                    using (var shellKey = viewerClass.CreateSubKey("shell"))
                    {
                        shellKey.SetValue("", "");
                        using (var openKey = shellKey.CreateSubKey("open"))
                        {
                            openKey.SetValue("", "");
                            using (var cmdKey = openKey.CreateSubKey("command"))
                            {
                                // The shell replaces %1 with the opened file's path. The quotes
                                // keep paths with spaces together as one argument.
                                cmdKey.SetValue("", $"\"{System.Windows.Forms.Application.ExecutablePath}\" \"%1\"");
                            }
                        }
                    }
                }
            }
        }

        public static class Explorer
        {
            public static void SendToMenu()
            {
                // Creates the Windows Script Host shell COM object from its class id, which is
                // used to build the .lnk file.
                var shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));

                // The shortcut is named after the assembly and placed in the current user's Send
                // To folder; nothing is written until Save.
                var link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SendTo), Setup.AssemblyName + ".lnk"));

                link.Description = Setup.AssemblyName;
                link.WorkingDirectory = System.Windows.Forms.Application.StartupPath;
                link.TargetPath = System.Windows.Forms.Application.ExecutablePath;
                link.Save();
            }
        }
    }
}
