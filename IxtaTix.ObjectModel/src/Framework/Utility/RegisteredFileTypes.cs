/*
 * Builds a list pairing file extensions with the file-type names registered for them under the
 * Windows registry's classes root. FileAssoc holds one extension and type-name pair.
 * RegisteredFileTypes scans the subkeys whose names start with a dot and reads each one's default
 * value.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    public class FileAssoc
    {
        public string Extension { get; set; }

        public string Filetype { get; set; }

        public FileAssoc(string fileext, string name)
        {
            Extension = fileext;
            Filetype = name;
        }
    }

    public static class RegisteredFileTypes
    {
        /// <summary>
        /// Each read scans the registry again and returns a new list. Extensions whose default
        /// value is missing or empty are left out.
        /// </summary>
        public static List<FileAssoc> FileAssociations
        {
            get
            {
                var list = new List<FileAssoc>();
                RegistryKey rk = Registry.ClassesRoot;

                // get rid of "exefile", "batfile", etc.
                foreach (string keyName in rk.GetSubKeyNames())
                {
                    if (keyName.StartsWith(@"."))
                    {
                        // An empty name passed to GetValue reads the key's default, unnamed value.
                        object temp = rk.OpenSubKey(keyName).GetValue("");
                        if (temp != null)
                        {
                            string fileType = temp.ToString();
                            if (!string.IsNullOrEmpty(fileType))
                            {
                                list.Add(new FileAssoc(keyName, fileType));
                            }
                        }
                    }
                }

                return list;
            }
        }
    }
}
