/*
 * Describes one selectable entry of a parent Variable: an integer Value, a Description that
 * doubles as its Name, a localized DisplayValue string set and a visibility Expression, all stored
 * through entity properties except NameIdentifier. Setting Name, or attaching the entry to a
 * Variable parent, rebuilds NameIdentifier from the parent's identifier. The first Description
 * assigned also fills the display strings while the DisplayValue set is still empty.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming;

[EntityMap(Class = nameof(VariableEnumerationClass), DefaultPropertyOrder = [nameof(ValueProperty), nameof(DescriptionProperty), nameof(DisplayValueProperty)])]
public class VariableEnumeration : VariableMappingEntityBase, IHasName, ICacheable
{
    public static readonly EntityProperty ValueProperty = new EntityProperty(201, "Value") { Label = "Value" };

    public static readonly EntityProperty DescriptionProperty = new EntityProperty(202, "Description", SerializerFormats.ConfigToolFormat)
    {
        Label = "Description"
    };

    public static readonly EntityProperty DisplayValueProperty = new EntityProperty(203, "DisplayValue")
    {
        Label = "Display Value"
    };


    public static readonly ExpressionEntityProperty VisibleExpressionProperty =
        new ExpressionEntityProperty(302, "VisibleExpression") { SerializationType = SerializerFormats.ConfigToolFormat };


    public Expression? VisibleExpression
    {
        get
        {
            return GetValue<Expression>(VisibleExpressionProperty);
        }
        set
        {
            SetValue(VisibleExpressionProperty, value);
        }
    }

    /// <summary>
    /// Shows placeholder text when the expression's UIExpression is null or empty; the stored
    /// expression itself is not changed.
    /// </summary>
    public string UIExpression
    {
        get
        {
            if (string.IsNullOrEmpty(VisibleExpression.UIExpression))
            {
                return "No Expression...";
            }

            return VisibleExpression.UIExpression;
        }
    }

    public string Description
    {
        get
        {
            return GetValue<string>(DescriptionProperty);
        }

        set
        {
            SetValue(DescriptionProperty, value);

            // Only an empty DisplayValue gets filled, so later Description edits leave existing
            // localized display text alone; VerifyLanguages runs on the empty set before the loop
            // copies the description into whatever instances it then holds.
            if (DisplayValue.StringInstances.Count == 0)
            {
                //This needs to happen for default assignments
                ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(DisplayValue);

                foreach (var stringInstance in DisplayValue.StringInstances)
                {
                    stringInstance.Value = value;
                }
            }
        }
    }

    public static readonly EntityClass VariableEnumerationClass = new EntityClass("VariableEnumeration");
    /// <summary>
    /// Kept in a plain field rather than through GetValue/SetValue like the other members, and
    /// rebuilt by UpdateName.
    /// </summary>
    string nameIdentifier = string.Empty;

    public string NameIdentifier
    {
        get
        {
            return nameIdentifier;
        }
        set
        {
            nameIdentifier = value;
        }
    }

    public string Name
    {
        get
        {
            return Description;
        }

        set
        {
            Description = value;
            UpdateName();
        }
    }

    /// <summary>
    /// Leaves NameIdentifier unchanged unless Parent is a Variable; otherwise it joins the parent's
    /// identifier, an underscore and Script.CreateIdentifier of Name, so a parent identifier Mode
    /// gives Mode_ followed by the converted name.
    /// </summary>
    internal void UpdateName()
    {
        var p = Parent as Variable;
        if (p != null)
        {
            NameIdentifier = p.NameIdentifier + "_" + Script.CreateIdentifier(Name);
        }
    }

    public int Value
    {
        get
        {
            return GetValue<int>(ValueProperty);
        }
        set
        {
            SetValue(ValueProperty, value);
        }
    }

    public StringInstanceSet DisplayValue
    {
        get
        {
            return GetValue<StringInstanceSet>(DisplayValueProperty);
        }
        set
        {
            SetValue(DisplayValueProperty, value);
        }
    }

    /// <summary>
    /// Both values are set so that DisplayValue and VisibleExpression are non-null on a new
    /// instance, and so the first Description assignment finds an empty display set to fill.
    /// </summary>
    public VariableEnumeration()
    {
        DisplayValue = new StringInstanceSet();
        VisibleExpression = new Expression();
    }
    
    /// <summary>
    /// Only raises a change notification under the name IsDefault for listeners; no state is
    /// changed here.
    /// </summary>
    public void NotifyDefaultChanged()
    {
        RaiseNotifyPropertyChanged("IsDefault");
    }

    public override EntityBase? Parent
    {
        get
        {
            return base.Parent;
        }

        set
        {
            // The base parent is stored before UpdateName runs, because UpdateName reads Parent to
            // find the owning Variable's identifier.
            base.Parent = value;

            if (value is Variable)
            {
                UpdateName();
            }
        }
    }
}
