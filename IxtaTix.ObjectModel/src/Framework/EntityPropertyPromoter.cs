/*
 * Lets an entity expose selected properties of its child entities as properties of its own in the
 * editor. A promoter is a named entity with a list of paths, each naming a child by GUID and one
 * of that child's properties. BuildProperties turns every promoter that has at least one path into
 * a PromoterPropertyEditInfo. That edit info copies its editor metadata from the first path's
 * child property and reads its value from there, but writes a new value to every path's child, so
 * one promoted property can drive several children at once.
 */
using System.Collections.Generic;
using System.ComponentModel;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityPropertyPromoter : EntityBase, IHasName
    {
        public static readonly EntityClass EntityPropertyPromoterClass = new EntityClass("EntityPropertyPromoter");
        
        public static readonly EntityProperty NameProperty = new EntityProperty(200, "Name");

        public static readonly EntityProperty ChildObjectPathsroperty = new EntityProperty(201, "ChildObjectPaths");

        public string Name
        {
            get
            {
                return this.GetValue<string>(NameProperty);
            }

            set
            {
                this.SetValue(NameProperty, value, false);
            }
        }

        public EntityCollection<EntityPropertyPromoterPath> ChildObjectPaths
        {
            get
            {
                return this.GetValue<EntityCollection<EntityPropertyPromoterPath>>(ChildObjectPathsroperty);
            }

            set
            {
                this.SetValue(ChildObjectPathsroperty, value, false);
            }
        }

        public EntityPropertyPromoter()
            : base()
        {
            // Starts with an empty collection, so ChildObjectPaths is not null on a new promoter
            // and BuildProperties can read its Count.
            this.ChildObjectPaths = new EntityCollection<EntityPropertyPromoterPath>();
        }

        /// <summary>
        /// Promoters with no paths are skipped because the edit info reads the first path. The
        /// owner is promoterObject cast to EntityBase, so an object that is not an entity is passed
        /// as a null owner.
        /// </summary>
        public static void BuildProperties(ISupportsPropertyPromotion promoterObject, List<PropertyEditInfo> props)
        {
            foreach (EntityPropertyPromoter promoter in promoterObject.Promoters)
            {
                if (promoter.ChildObjectPaths.Count > 0)
                {
                    PromoterPropertyEditInfo propertyInfo = new PromoterPropertyEditInfo(promoter, promoterObject as EntityBase);
                    props.Add(propertyInfo);
                }
            }
        }
    }

    public class EntityPropertyPromoterPath : EntityBase
    {
        public static readonly EntityClass EntityPropertyPromoterPathClass = new EntityClass("EntityPropertyPromoterPath");
        
        public static readonly EntityProperty ChildGuidProperty = new EntityProperty(200, "ChildGuid");

        public static readonly EntityProperty ChildPropertyNameroperty = new EntityProperty(201, "ChildPropertyName");

        public static readonly EntityProperty ChildPropertyDescriptionProperty = new EntityProperty(202, "ChildPropertyDescription");

        /// <summary>
        /// Looks two levels up (Parent.Parent) for the owning entity and finds the child there by
        /// ChildGuid. For example, a child named Button1 with description Text gives
        /// "Button1.Text". Without a parent, an owner or a named child, the prefix is "Child.".
        /// </summary>
        public string Description
        {
            get
            {
                if (this.Parent != null)
                {
                    EntityBase parentEntity = this.Parent.Parent;
                    if (parentEntity != null)
                    {
                        IHasName childDisplay = parentEntity.FindChildEntity(this.ChildGuid) as IHasName;
                        if (childDisplay != null)
                        {
                            return childDisplay.Name + "." + this.ChildPropertyDescription;
                        }
                    }
                }

                return "Child." + this.ChildPropertyDescription;
            }
        }

        public string ChildGuid
        {
            get
            {
                return this.GetValue<string>(ChildGuidProperty);
            }

            set
            {
                this.SetValue(ChildGuidProperty, value, false);
            }
        }

        public string ChildPropertyName
        {
            get
            {
                return this.GetValue<string>(ChildPropertyNameroperty);
            }

            set
            {
                this.SetValue(ChildPropertyNameroperty, value, false);
            }
        }

        public string ChildPropertyDescription
        {
            get
            {
                return this.GetValue<string>(ChildPropertyDescriptionProperty);
            }

            set
            {
                this.SetValue(ChildPropertyDescriptionProperty, value, false);
            }
        }

        public override string ToString()
        {
            return this.Description;
        }
    }

    /// <summary>
    /// Edit info for one promoter. It holds the first path's child edit info, bound to that child
    /// alone, as the source of both the metadata and the displayed value.
    /// </summary>
    public class PromoterPropertyEditInfo : PropertyEditInfo
    {
        private PropertyEditInfo childEditValue;
        private EntityPropertyPromoter promoter;
        private EntityBase owner;

        public PropertyEditInfo ChildProperty
        {
            get
            {
                return this.childEditValue;
            }
        }

        public PromoterPropertyEditInfo(EntityPropertyPromoter promoter, EntityBase owner)
        {
            Arg.ValidateNotNull("promoter", promoter);
            Arg.ValidateNotNull("owner", owner);

            this.owner = owner;
            this.promoter = promoter;
            this.PropertyName = promoter.Name;
            this.PropertyLabel = promoter.Name;
            this.PropertyGroup = "Misc Properties";

            // Only the first path is used for metadata and reading. If its child or the named
            // property is not found, childEditValue stays null and PropertyValue reads as null;
            // when several edit infos share the name, the last one wins.
            EntityBase child = owner.FindChildEntity(promoter.ChildObjectPaths[0].ChildGuid);

            if (child != null)
            {
                foreach (PropertyEditInfo editInfo in child.GetEditableProperties())
                {
                    if (editInfo.PropertyName == promoter.ChildObjectPaths[0].ChildPropertyName)
                    {
                        this.DecimalPlaces = editInfo.DecimalPlaces;
                        this.EditMask = editInfo.EditMask;
                        this.MaxValue = editInfo.MaxValue;
                        this.MinValue = editInfo.MinValue;
                        this.PropertyType = editInfo.PropertyType;
                        this.UpdateDropDownValues(editInfo.DropDownData);

                        this.childEditValue = editInfo;
                        // Binds the child's edit info to that single child, so its value is read
                        // from that child.
                        this.childEditValue.Entities = new List<EntityBase>() { child };
                    }
                }
            }
        }

        public override object PropertyValue
        {
            get
            {
                if (this.childEditValue != null)
                {
                    return this.childEditValue.PropertyValue;
                }

                return null;
            }

            set
            {
                // Each path looks its child up again on the owner, and a path whose child
                // FindChildEntity does not return is skipped. Every matching property on every
                // found child receives the value.
                foreach (EntityPropertyPromoterPath path in this.promoter.ChildObjectPaths)
                {
                    EntityBase child = owner.FindChildEntity(path.ChildGuid);

                    if (child != null)
                    {
                        foreach (PropertyEditInfo info in child.GetEditableProperties())
                        {
                            if (info.PropertyName == path.ChildPropertyName)
                            {
                                info.Entities = new List<EntityBase>() { child };

                                // Each child gets its own copy of a StringInstanceSet, so the
                                // children never share one instance.
                                if (value is StringInstanceSet)
                                {
                                    info.PropertyValue = new StringInstanceSet(value as StringInstanceSet);
                                }
                                else
                                {
                                    info.PropertyValue = value;
                                }
                            }
                        }
                    }
                }

                // Raised after all children are updated, so listeners read the first child's new
                // value through the getter.
                this.RaisePropertyChanged("PropertyValue");
            }
        }
    }
}
