/*
 * Holds an equation whose references to other entities are stored as GUID strings; UIExpression
 * converts to and from the display form through ExpressionManagement. Setting Equation and loading
 * the root model keep back-references in step. Each referenced entity found in entityCache, and
 * the parent of any referenced VariableEnumeration, lists this expression as a referrer. Export
 * puts the display form in ExternalKey, and import queues the item so ReprocessImport can apply
 * renames to that text and convert it back into GUIDs. Property changes are also forwarded to the
 * parent.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxtaTix.ObjectModel.Programming
{
    public class Expression : EntityBase, IExpression, IExpressionConstants
    {
        public static readonly EntityClass ExpressionClass = new("Expression");
        public static readonly EntityProperty DescriptionProperty = new(101, "Description", SerializerFormats.ConfigToolFormat);
        public static readonly ExpressionEntityProperty EquationProperty = new(111, "Equation");

        public string Description
        {
            get
            {
                return GetValue<string>(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// Uses the parent's constants when the parent provides them, otherwise this expression's
        /// own True and False.
        /// </summary>
        public IExpressionConstants ExpressionConstants
        {
            get
            {
                return Parent as IExpressionConstants ?? this;
            }
        }

        public string Equation
        {
            get
            {
                return GetValue<string>(EquationProperty);
            }
            set
            {
                // References are first dropped for every GUID in the old equation, so entities
                // removed from it stop listing this expression; GUIDs not found in entityCache are
                // skipped.
                if (string.IsNullOrEmpty(Equation) == false)
                {
                    IEnumerable<string> guids = ExpressionManagement.GetGuids(Equation);
                    foreach (string gd in guids)
                    {
                        if (entityCache.TryGetValue(gd, out WeakEntityReference wer))
                        {
                            wer.GetEntity().RemoveReferenceItem(this, EquationProperty);

                            // A VariableEnumeration also counts as a reference to its parent, so
                            // the parent entity is updated too.
                            if (wer.GetEntity() is VariableEnumeration)
                            {
                                string varString = wer.GetEntity().Parent.GuidAsString;
                                if (entityCache.TryGetValue(varString, out wer))
                                {
                                    wer.GetEntity().RemoveReferenceItem(this, EquationProperty);
                                }
                            }
                        }
                    }
                }

                SetValue(EquationProperty, value);

                // The new equation is read back after SetValue, and each GUID in it gains this
                // expression as a referrer, with the same parent rule for VariableEnumeration
                // entries.
                if (string.IsNullOrEmpty(Equation) == false)
                {
                    IEnumerable<string> guids = ExpressionManagement.GetGuids(Equation);
                    foreach (string gd in guids)
                    {
                        if (entityCache.TryGetValue(gd, out WeakEntityReference wer))
                        {
                            wer.GetEntity().AddReferenceItem(this, EquationProperty);

                            if (wer.GetEntity() is VariableEnumeration)
                            {
                                string varString = wer.GetEntity().Parent.GuidAsString;
                                if (entityCache.TryGetValue(varString, out wer))
                                {
                                    wer.GetEntity().AddReferenceItem(this, EquationProperty);
                                }
                            }
                        }
                    }
                }
            }
        }

        public string UIExpression
        {
            get
            {
                return ExpressionManagement.ConvertExpressionToUI(Equation, this);
            }
            set
            {
                Equation = ExpressionManagement.ConvertExpressionToGuids(value, this);
            }
        }

        public bool IsStringExpression
        {
            get
            {
                return false;
            }
        }

        public Type EnumerationType => typeof(DefaultExpressionConstants);

        public void GetConstants(Dictionary<Enum, object> constants)
        {
            // The constants are stored as doubles, so True and False evaluate as 1.0 and 0.0.
            constants[DefaultExpressionConstants.False] = 0d;
            constants[DefaultExpressionConstants.True] = 1d;
        }


        /// <summary>
        /// Rebuilds the same back-references as the Equation setter once the root model has loaded.
        /// </summary>
        public override void OnRootModelLoaded()
        {
            base.OnRootModelLoaded();
            if (string.IsNullOrEmpty(Equation) == false)
            {
                IEnumerable<string> guids = ExpressionManagement.GetGuids(Equation);
                foreach (string gd in guids)
                {
                    if (entityCache.TryGetValue(gd, out WeakEntityReference wer))
                    {
                        wer.GetEntity().AddReferenceItem(this, EquationProperty);

                        if (wer.GetEntity() is VariableEnumeration)
                        {
                            string varString = wer.GetEntity().Parent.GuidAsString;
                            if (entityCache.TryGetValue(varString, out wer))
                            {
                                wer.GetEntity().AddReferenceItem(this, EquationProperty);
                            }
                        }
                    }
                }
            }
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);
            // ExternalKey carries the display form of the equation rather than its GUIDs.
            ExternalKey = UIExpression;
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            // Every imported expression is queued, so renames gathered during the import reach its
            // text.
            reprocessItems.Add(this);
        }

        public override void ReprocessImport(Dictionary<string, string> renamedItems)
        {
            // Every rename is applied in one pass, each to whole names only, so "Speed" does not
            // touch "SpeedMax" and a name that a rename produced is not renamed again.
            string[] names = renamedItems.Keys.Where(n => n.Length > 0).OrderByDescending(n => n.Length).Select(n => Regex.Escape(n)).ToArray();
            // Longest names come first in the alternation. With "Door" and "Door-1", the text
            // "Door-1" is then replaced whole; otherwise "Door" alone would match, since "-" is
            // not a word character. Empty keys are excluded because they would match empty text,
            // and with no names the text stays as it is.
            if (names.Length > 0)
            {
                ExternalKey = Regex.Replace(ExternalKey, @"(?<!\w)(" + string.Join("|", names) + @")(?!\w)", m => renamedItems[m.Value]);
            }
            base.ReprocessImport(renamedItems);
            // Assigning the renamed text converts it back to GUIDs and, through the Equation
            // setter, refreshes the references.
            UIExpression = ExternalKey;
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            // The parent receives the same change, so edits to an expression reach its owner.
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (Parent != null)
                Parent.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
        }
    }
}
