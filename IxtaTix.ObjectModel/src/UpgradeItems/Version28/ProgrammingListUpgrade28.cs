/*
 * Moves the programming configuration from Integer to Integer32. It rewrites WriteInt and ReadInt
 * calls in every ScriptText. It also changes the column type text in list definition columns, list
 * bindings and AddListItemActivityColumnMapping elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using System.Text.RegularExpressions;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.UpgradeItems.Version28
{
	/// <summary>
	/// Updates lists to use Integer32
	/// Updates writes/reads in scripts to use Integer32
	/// </summary>
	public class ProgrammingListUpgrade28 : UpgradeMethod
	{
		public ProgrammingListUpgrade28() : base("ProgrammingConfiguration/ProgrammingConfiguration.xml", 2810009) { }

		public override void UpgradeData(XDocument document, Dictionary<string, object> context)
		{
			XElement root = document.Element("ProgrammingConfiguration");
			foreach (XElement scriptText in root.Descendants("ScriptText"))
			{
				// The patterns allow whitespace before the parenthesis and drop it, so WriteInt
				// (x) becomes WriteInt32(x). WriteInt32( does not match, since only whitespace may
				// sit between the name and the parenthesis, so a second run leaves scripts
				// unchanged.
				scriptText.Value = Regex.Replace(scriptText.Value, @"WriteInt[\s]*\(", "WriteInt32(");
				scriptText.Value = Regex.Replace(scriptText.Value, @"ReadInt[\s]*\(", "ReadInt32(");
			}

			// This pass needs the Lists container; the later passes search the whole document. In
			// all three, elements without the type child are skipped and only the exact text
			// Integer changes.
			foreach (XElement listDefinitionColumn in root.Element("Lists").Descendants("ListDefinitionColumn"))
			{
				if (listDefinitionColumn.Element("ColumnType") != null)
				{
					if (listDefinitionColumn.Element("ColumnType").Value == "Integer")
					{
						listDefinitionColumn.Element("ColumnType").Value = "Integer32";
					}
				}
			}

			var listBindingList = (document.Descendants("ListBinding")).ToList();
			foreach (XElement listBinding in listBindingList)
			{
				if (listBinding.Element("ListColumnType") != null)
				{

					if (listBinding.Element("ListColumnType").Value == "Integer")
					{
						listBinding.Element("ListColumnType").Value = "Integer32";
					}

				}

			}

			foreach (XElement addListItemActivityColumnMapping in document.Descendants("AddListItemActivityColumnMapping"))
			{
				if (addListItemActivityColumnMapping.Element("ColumnType") != null)
				{
					if (addListItemActivityColumnMapping.Element("ColumnType").Value == "Integer")
					{
						addListItemActivityColumnMapping.Element("ColumnType").Value = "Integer32";
					}
                }
			}
		}
	}
}
