/*
 * Describes one binding in a menu style: a screen widget's GUID string, a binding type and an
 * expression. It supplies the MenuDataValues constants that the expression can use. Changing the
 * binding type clears the widget reference and replaces the expression, and the widget's display
 * name is resolved through the parent MenuStyle's container.
 */
using System;
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class MenuStyleDataBinding: EntityBase, IExpressionConstants
    {
        public static readonly EntityClass MenuStyleDataBindingClass = new EntityClass("MenuStyleDataBinding");
        public static readonly EntityPointerProperty ScreenObjectProperty = new EntityPointerProperty(103, "ScreenObject");
        public static readonly EntityProperty MenuBindingTypeProperty = new EntityProperty(104, "MenuBindingType");
        public static readonly ExpressionEntityProperty BoundExpressionProperty = new ExpressionEntityProperty(105, "BoundExpression");
        
        public MenuStyleDataBinding():base()
        {
            BoundExpression = new Expression();
        }
        /// <summary>
        /// Sets entries through the indexer, so existing keys are replaced instead of throwing.
        /// False maps to 0, True to 1, and both MenuItemValue and MenuCurrentValue map to 0.
        /// </summary>
        public virtual void GetConstants(Dictionary<Enum, object> constants)
        {
            constants[MenuDataValues.False] = 0.0f;
            constants[MenuDataValues.True] = 1.0f;
            constants[MenuDataValues.MenuItemValue] = 0.0f;
            constants[MenuDataValues.MenuCurrentValue] = 0.0f;
        }
        public Type EnumerationType { get { return typeof(MenuDataValues); } }
        
        public string ScreenObject
        {
            get { return GetValue<string>(ScreenObjectProperty); }
            set { SetValue(ScreenObjectProperty, value); }
        }
        public MenuBindingType MenuBindingType
        {
            get { return GetValue<MenuBindingType>(MenuBindingTypeProperty); }
            // Every assignment, even one that repeats the same type, resets ScreenObject to an
            // empty string and installs a fresh Expression. Set the type first, then the other
            // fields.
            set
            {
                SetValue(MenuBindingTypeProperty, value);
                ScreenObject = string.Empty;
                BoundExpression = new Expression();
            }
        }
        /// <summary>
        /// Returns "Not Specified" when the parent is not a MenuStyle, when it has no container, or
        /// when no direct child's GUID string equals ScreenObject.
        /// </summary>
        public string ScreenObjectName
        {
            get
            {
                var menuStyle = this.Parent as MenuStyle;

                if(menuStyle==null || menuStyle.Container==null)
                    return "Not Specified";
                foreach (var screenObject in menuStyle.Container.Children)
                {
                    if (screenObject.GuidAsString == ScreenObject)
                        return screenObject.DisplayName;
                }
                return "Not Specified";
            }
        }
        public Expression BoundExpression
        {
            get
            {
                return GetValue<Expression>(BoundExpressionProperty);
            }
            set
            {
                SetValue(BoundExpressionProperty, value);
            }
        }
        /// <summary>
        /// Reads through BoundExpression, so it relies on an expression being present; the
        /// constructor and the MenuBindingType setter both install one.
        /// </summary>
        public string BoundExpressionText
        {
            get { return BoundExpression.UIExpression; }
        }
    }

   
}
