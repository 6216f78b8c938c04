/*
 * Describes a user-supplied custom DSP program. Its name and audio file type live in the entity
 * property store, while its file bytes are kept in BinaryFileManager under this entity's
 * GuidAsString rather than on the entity itself. ValidateFile checks a candidate zip archive's
 * entry names before the archive is accepted, and FileDesc derives an add or remove label from
 * whether stored bytes exist.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using BinaryData = IxtaTix.ObjectModel.Framework.BinaryData;
using System.IO;
using System.IO.Compression;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
    public class MediaAppCustomDsp : EntityBase
    {
        public static readonly EntityClass MediaAppScanDataClass = new EntityClass("MediaAppCustomDSP");
        public static readonly EntityProperty NameProperty = new EntityProperty(100, "Name");
        public static readonly EntityProperty FileTypeProperty = new EntityProperty(101, "FileType");

        public AudioFileTypes FileType
        {
            get { return GetValue<AudioFileTypes>(FileTypeProperty); }
            set
            {
                SetValue(FileTypeProperty, value);
            }
        }

        public string FileDesc
        {
            get
            {
                // Reading DspFile fetches the binary file from the manager on every call, so each
                // read of this label costs a lookup; an empty array is treated the same as no
                // file.
                if(DspFile != null && DspFile.Length > 0)
                {
                    return "Remove File";
                }
                else
                {
                    return "Add File...";
                }
            }
        }

        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        // Retrieved from binary file table - need to only load on request
        public byte[] DspFile
        {
            // Nothing is cached: each get looks up the binary file keyed by GuidAsString and
            // returns null when none is stored.
            get
            {
                BinaryData bindata = BinaryFileManager.Current.GetBinaryFile(GuidAsString);
                if (bindata != null)
                {
                    return bindata.Data;
                }
                return null;
            }
            set
            {
                // Replaces rather than updates: any file stored under the same key is deleted
                // first, then a new BinaryData holding the given bytes is added under
                // GuidAsString.
                BinaryData bindata = BinaryFileManager.Current.GetBinaryFile(GuidAsString);
                if (bindata != null)
                {
                    BinaryFileManager.Current.DeleteBinaryFile(bindata);
                }

                bindata = new BinaryData { Path = GuidAsString, Data = value };

                BinaryFileManager.Current.AddBinaryFile(bindata);
            }
        }

        public MediaAppCustomDsp()
        {
         
        }

        /// <summary>
        /// Throws ArgumentException when the archive lacks a required header or holds an entry not
        /// prefixed by name, and returns normally otherwise; bytes that are not a zip make the
        /// ZipArchive constructor throw instead.
        /// </summary>
        public void ValidateFile(byte[] bytes, String name)
        {
            using (var archive = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
            {
                bool hasH = false;
                bool hasO = false;
                bool hasC = false;
                bool hasAppr = false;
                bool hasBadfile = false;

                foreach (var entry in archive.Entries)
                {
                    // Any entry ending in .h sets this, including the _o.h, _c.h and _appr.h
                    // files, so a set flag only means at least one header exists.
                    if(entry.Name.EndsWith(".h"))
                    {
                        hasH = true;
                    }
                    if (entry.Name.EndsWith("_o.h"))
                    {
                        hasO = true;
                    }
                    if (entry.Name.EndsWith("_c.h"))
                    {
                        hasC = true;
                    }
                    // The check is for _appr.h, as the error message names.
                    if (entry.Name.EndsWith("_appr.h"))
                    {
                        hasAppr = true;
                    }

                    // Anything in the name file that begins with anything other than the filename.zip
                    if(entry.Name.Length > 0 && !entry.Name.StartsWith(name))
                    {
                        hasBadfile = true;
                    }
                }

                // Missing headers are reported before a stray file, so an archive with both
                // problems gets the header message.
                if(!hasH || !hasC || !hasAppr || !hasO)
                {
                    throw new ArgumentException($"The Archive does not appear to contain a valid DSP Program.   Should include {name}.h, {name}_o.h, {name}_appr.h and {name}_c.h");
                }

                if(hasBadfile)
                {
                    throw new ArgumentException($"The Archive does not appear to contain a valid DSP Program   Name (name.zip) should match the start of all components names (such as {name}.h");
                }
            }
        }
    }
}
