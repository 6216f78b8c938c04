/*
 * Builds the configuration files for one named generic application. An XML file comes from
 * GenerateXml with GENERIC_HEADER, and a binary file comes from serializing the matching
 * ApplicationInformation entry. OnGenerateConfiguration adds the XML entry to the caller's list
 * first, then the binary one. Both files sit in a folder named after the lowercased application
 * name.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public class GenericHardwareApplication : HardwareApplication
    {
        /// <summary>
        /// A null name throws on ToString before the base constructor runs.
        /// </summary>
        public GenericHardwareApplication(ApplicationTypes application, string name) : base(application, name.ToString())
        {
            this.ApplicationName = name;
        }

        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList)
        {
            CreateGenericAppXml(configuration, newList);
            CreateGenericBinary(configuration, serializer, newList);
        }

        internal void CreateGenericAppXml(ConfigurationRoot myConfiguration, List<FileDefinition> files)
        {
            FileDefinition fileDef = new FileDefinition
            {
                File = GenerateXml(myConfiguration,this.ApplicationName,GENERIC_HEADER),
                FileName = ApplicationName.ToLower() + "-generic.xml",
                TarPath = "/" + ApplicationName.ToLower() + "/"
            };

            files.Add(fileDef);
        }

        private void CreateGenericBinary(ConfigurationRoot configuration, EntityDataSerializer serializer, List<FileDefinition> newList)
        {
            FileDefinition fileDef = new FileDefinition();
            // If several entries share the name, the last one's bytes are kept. If none match,
            // File keeps its default and the entry is still added.
            foreach (ApplicationInformation node in configuration.ProgrammingConfiguration.Applications)
            {
                if (node.ApplicationName == this.ApplicationName)
                {
                    fileDef.File =serializer.SerializeEntity(node).ToArray();
                }
            }

            // For example, "Door" gives "door-generic.bin" under "/door/", beside
            // "door-generic.xml".
            fileDef.FileName = ApplicationName.ToLower() + "-generic.bin";
            fileDef.TarPath = "/" + ApplicationName.ToLower() + "/";

            newList.Add(fileDef);
        }
    }
}
