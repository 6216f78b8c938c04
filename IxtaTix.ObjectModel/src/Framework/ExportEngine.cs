using IxtaTix.ObjectModel.Programming;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace IxtaTix.ObjectModel.Framework
{
	public static class ExportEngine
	{
		/// <summary>
		/// Change notification is suspended for the whole copy pass; an exception leaves it set,
		/// because it is reset only on the normal return path.
		/// </summary>
		public static ExportPackage ValidateItemsToExport(List<ExportImportItem> exportItemList)
		{
			if(exportItemList == null)
			{
				return null;
			}

			EntityBase.SuspendChangeNotification = true;

			var package = new ExportPackage();
			var tempValidationItems = new ValidationItemCollection();

			#region Primary Objects to Export

			// Copy the primary objects away from the configuration
			foreach (ExportImportItem exportDataItem in exportItemList)
			{
				if(exportDataItem.ObjectToExport != null)
				{
					// Exports work on copies, so preparing them never alters the live
					// configuration.
					EntityBase copyItem = exportDataItem.ObjectToExport.Copy<EntityBase>();

					//
					// Remove any Child Items that are not export items
					//
					copyItem.PrepareForExport(package, tempValidationItems);

					foreach (Expression expression in copyItem.GatherEntities(typeof(Expression)))
					{
						expression.PrepareForExport(package, tempValidationItems);
					}

					foreach (VariableMappingEntityBase mappingItem in copyItem.GatherEntities(typeof(VariableMappingEntityBase)))
					{
						// The root may itself be a mapping entity; it was already prepared above,
						// and this test stops it being prepared twice.
						if (mappingItem != copyItem)
						{
							mappingItem.PrepareForExport(package, tempValidationItems);
						}
					}

					foreach (EventMappingEntityBase mappingItem in copyItem.GatherEntities(typeof(EventMappingEntityBase)))
					{
						if (mappingItem != copyItem)
						{
							mappingItem.PrepareForExport(package, tempValidationItems);
						}
					}

					foreach (ReservedStringMappingEntityBase mappingItem in copyItem.GatherEntities(typeof(ReservedStringMappingEntityBase)))
					{
						if (mappingItem != copyItem)
						{
							mappingItem.PrepareForExport(package, tempValidationItems);
						}
					}

					package.PrimaryItems.Add(copyItem);
				}
			}

			#endregion

			var cleanValidationItems = new ValidationItemCollection();

			foreach (var item in tempValidationItems)
			{
				// Errors raised on entities that end up in the package are dropped, since the
				// receiving configuration will contain those entities.
				if (package.PrimaryItems.Where(packageItem => packageItem.GuidAsString == item.Entity.GuidAsString).Union
				    (package.SecondaryItems.Where(secondaryItem => secondaryItem.GuidAsString == item.Entity.GuidAsString)).FirstOrDefault() == null)
				{
					cleanValidationItems.Add(item);
				}
			}

			// ValidationItems stays null when no problem remains, which callers can use to tell a
			// clean package.
			if (cleanValidationItems.Count > 0)
			{
				package.ValidationItems = cleanValidationItems;
			}

			EntityBase.SuspendChangeNotification = false;

			return package;
		}

		/// <summary>
		/// Overwrites any existing file. Writing in the ConfigToolFormat (XML) keeps serialization
		/// from regenerating screen data.
		/// </summary>
		public static bool ExportPackage(string filepath, ExportPackage package)
		{
			using (var stream = new FileStream(filepath, FileMode.Create))
			{
				var serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, null);
				serializer.SerializeToStream(package, stream);

				return true;
			}
		}


		/// <summary>
		/// Work around for export:
		/// 
		/// PLU export should include child items but was not. There
		/// is probably a better way to design/fix this.
		/// </summary>
		/// <param name="package"></param>
		/// <param name="objectID"></param>
		public static void AddObjectChildren(ExportPackage package, string objectID)
		{
			if(package == null)
			{
				return;
			}

			// Copies every PLU event whose output object is the given id into the secondary items,
			// and prepares it after it is added.
			foreach(var plu in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events.Where(plu => plu is ConfigurationEventPLU && (plu as ConfigurationEventPLU).PLUOutputObject == objectID))
			{
				var copiedPlu = plu.Copy<ConfigurationEventBase>(false) as ConfigurationEventPLU;

				package.SecondaryItems.Add(copiedPlu);
				copiedPlu.PrepareForExport(package, new ValidationItemCollection());
			}

		}

		public static ValidationItemCollection ImportItems(ExportPackage package, List<ExportImportItem> exportItems)
		{
			if(package == null)
			{
				return null;
			}

			if(exportItems == null)
			{
				return null;
			}

			var nameShifts = new Dictionary<string, string>();
			var reprocessItems = new List<EntityBase>();

			if (package.ValidationItems == null)
			{
				package.ValidationItems = new ValidationItemCollection();
			}

			//
			// Iterate over exported items and import them into the configuration
			//
			foreach (ExportImportItem exportImportItem in exportItems)
			{
				// Only items marked Copy are imported; others are left to be resolved from the
				// current configuration.
				if (exportImportItem.ObjectToExport != null && exportImportItem.Export == ExportModes.Copy)
				{
					ImportSingleItem(package, nameShifts, reprocessItems, exportImportItem.ObjectToExport, exportImportItem);
				}
			}

			//
			// Handle items that need a second pass now that all items
			// have been imported. E.g. objects that need to establish 
			// relationships.
			//
			ReprocessItems(nameShifts, reprocessItems); 

			// Variable ownership is rechecked once, after all imports and relinks.
			Variable.VerifyOwners(ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables);

			return package.ValidationItems;
		}

		public static void ReprocessItems(Dictionary<string, string> nameShifts, List<EntityBase> reprocessItems)
		{
			foreach (EntityBase item in reprocessItems)
			{
				item.ReprocessImport(nameShifts);
			}
		}

		public static void ImportSingleItem(ExportPackage package, Dictionary<string, string> nameShifts, List<EntityBase> reprocessItems, EntityBase exportItem, ExportImportItem exportDataItem)
		{
			//
			// Handle the core item being imported
			//
			exportItem.ImportItem(package, exportDataItem, reprocessItems, nameShifts);

			//
			// Handle child expression items
			//
			foreach (Expression expression in exportItem.GatherEntities(typeof(Expression)))
			{
				// Child entities get no export item of their own, so null is passed.
				expression.ImportItem(package, null, reprocessItems, nameShifts);
			}

			//
			// Handle child mapping items, need to skip the parent object
			// because it is also a mapping object.
			//
			foreach (VariableMappingEntityBase mappingItem in exportItem.GatherEntities(typeof(VariableMappingEntityBase)))
			{
				if (mappingItem != exportItem)
				{
					mappingItem.ImportItem(package, null, reprocessItems, nameShifts);
				}
			}

			//
			// Handle child mapping items, need to skip the parent object
			// because it is also a mapping object.
			//
			foreach (EventMappingEntityBase mappingItem in exportItem.GatherEntities(typeof(EventMappingEntityBase)))
			{
				if (mappingItem != exportItem)
				{
					mappingItem.ImportItem(package, null, reprocessItems, nameShifts);
				}
			}

			//
			// Handle child mapping items, need to skip the parent object
			// because it is also a mapping object.
			//
			foreach (ReservedStringMappingEntityBase mappingItem in exportItem.GatherEntities(typeof(ReservedStringMappingEntityBase)))
			{
				if (mappingItem != exportItem)
				{
					mappingItem.ImportItem(package, null, reprocessItems, nameShifts);
				}
			}
		}
	}
}
