/*
 * Registers and checks Windows file associations in the current user's registry hive. Associate
 * points an extension key at one fixed ProgID, then writes that ProgID's description, icon and
 * open command. VerifyAssociation returns early unless ConfigurationService enables the check.
 * Otherwise it compares the registered open command with the given path, and if they differ and
 * the user agrees in a message box, it re-registers the configuration and project extensions for
 * the running executable.
 */
using IxtaTix.ObjectModel;
using System;
using System.IO;
using System.Windows.Forms;


namespace IxtaTix.ModernClient.Controls
{
    public static class FileAssociation
    {
        const string SUBKEY = @"Software\Classes\";

        const string PROGID = "ZaldarenConfiguration.IxtaTix";

        const string KEY = @"Software\Classes\" + PROGID;

        public static void Associate(string extension, string description, string icon, string application)
        {
            // Writing under HKCU\Software\Classes puts the mapping into this user's view of
            // HKEY_CLASSES_ROOT, so no machine-wide key is touched.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SUBKEY + extension).SetValue("", PROGID);

            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(KEY))
            {
                if (description != null)
                    key.SetValue("", description);

                if (icon != null)
                    key.CreateSubKey("DefaultIcon").SetValue("", icon);

                // The %1 placeholder is quoted so that a file whose path contains spaces arrives
                // as one argument, for example app.exe "C:\My Files\a.x".
                if (application != null)
                    key.CreateSubKey(@"Shell\Open\Command").SetValue("", application + " \"%1\"");
            }
        }

        public static bool IsAssociated(string extension)
        {
            // Checks the ProgID under the current user but the extension through ClassesRoot,
            // which merges per-user and machine keys. An extension registered machine-wide
            // therefore also counts.
            return (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY, false) != null) && (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension, false) != null);
        }
        public static void VerifyAssociation(string path)
        {
            if (!ConfigurationService.CheckAssociation)
            {
                return;
            }
            // If the PROGID key or its command subkey is missing, the installation is treated as
            // not associated.
            using (Microsoft.Win32.RegistryKey commandKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY + @"\Shell\Open\Command", false))
            {
                object command = commandKey == null ? null : commandKey.GetValue("");
                // The stored command must begin with path. For example, a path of C:\App matches
                // the command C:\App\x.exe "%1", while a command from another folder does not.
                if (command != null && command.ToString().StartsWith(path))
                {
                    return;
                }
            }
            if (MessageBox.Show("This installation is not currently your default application for Ixtatix Configuration files.  Would you like to change the association to this installation."
                , "File Association",
                     MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question,
                   MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                ChangeTheAssociationToThisInstallation();
            }

        }
        private static void ChangeTheAssociationToThisInstallation()
        {
            // Picks the executable file name from the release flavour that ConfigurationService
            // reports. Both files are expected in the startup folder.
            string executable = ConfigurationService.IsColorRelease ? "IxtaTix.Executable.Color.exe" : "IxtaTix.Executable.Mono.exe";
            string applicationPath = Path.Combine(Application.StartupPath, executable);
            string iconPath = Path.Combine(Application.StartupPath, "Document.ico");

            // DeleteSubKeyTree removes the extension key with any child subkeys, and does nothing
            // if the key is absent.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\.zaldarenConfig", false);
            IxtaTix.ModernClient.Controls.FileAssociation.Associate(".zaldarenConfig", "Ixtatix Configuration File", iconPath, applicationPath);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\.pvproject", false);
            IxtaTix.ModernClient.Controls.FileAssociation.Associate(".pvproject", "Ixtatix Project File", iconPath, applicationPath);
        }
    }
}
