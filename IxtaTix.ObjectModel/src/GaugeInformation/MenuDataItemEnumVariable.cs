using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// A menu item that stores it's current value to a variable
    /// Here, we will support an enumerated variable type only for a menu item
    /// </summary>
    public class MenuDataItemEnumVariable : MenuDataItemEditVariableBase
    {
        public static readonly EntityClass MenuDataItemClass = new EntityClass("MenuDataItemEnumVariable");

        public MenuDataItemEnumVariable()
        {

        }

        /// <summary>
        /// This represents the logic for determining the next menu item to be selected
        /// </summary>
        /// <param name="currentItem">the item that is currently selected</param>
        /// <returns>The menu item to put at the top of the menu (the one that was selected)</returns>
        internal override string GetSelectedItem(MenuMovementType moveType, string currentItem)
        {
            //The following logic is needed for determining the next item to select when the Menu.MoveNext function is invoked.
            //This is a simple increment of item, however, we must loop back to the first item if we "overflow"
            //We also have to be sure to set the enumerated variable to the next value as appropriate.

            Variable variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == this.MappedVariable.MappedVariable);

            // When the mapped variable cannot be found, movement falls back to the behaviour of
            // the base menu item.
            if(variable == null)
            {
                return base.GetSelectedItem(moveType, currentItem);
            }

            // With no enumerations there is nothing to cycle through, so the selection stays where
            // it is.
            if(variable.Enumerations.Count == 0)
            {
                return currentItem;
            }
            // The current position is the index of the enumeration whose Value equals the
            // variable's InitialValue. If several match, the last match wins.
            int currentIndex = -1;
            foreach(var enumValue in variable.Enumerations)
            {
                if(enumValue.Value == variable.InitialValue)
                {
                    currentIndex = variable.Enumerations.IndexOf(enumValue);
                }
            }
            // An InitialValue that matches no enumeration is snapped to the first one. This move
            // then ends without stepping, so the first press only repairs the value.
            if(currentIndex == -1)
            {
                //We should force the selected item to something valid.
                currentIndex = 0;
                variable.InitialValue = variable.Enumerations[currentIndex].Value;
                return currentItem;
            }
            // Integer division gives a zero-based page. With 4 items per page, index 5 is on page
            // 1.
            int oldPage = currentIndex / RootMenu.ItemsPerPage;
            switch (moveType)
            {
                case MenuMovementType.Next:
                    currentIndex++;
                    break;
                case MenuMovementType.Prev:
                    currentIndex--;
                    break;
                case MenuMovementType.NextPage:
                    oldPage++;
                    // NextPage jumps to the first entry of the following page. With 4 per page and
                    // index 5, the new index is 8. If that passes the end, the wrap below sends it
                    // to the first entry.
                    currentIndex = oldPage * RootMenu.ItemsPerPage;
                    break;
                case MenuMovementType.PrevPage:
                    oldPage--;
                    if(oldPage<0)
                    {
                        // Stepping back from page 0 wraps to Count / ItemsPerPage. With 10 entries
                        // and 4 per page that is page 2 (index 8). With 8 entries it is page 2
                        // (index 8), which is out of range and is then handled by the wrap below.
                        oldPage = variable.Enumerations.Count / RootMenu.ItemsPerPage;
                    }
                    currentIndex = oldPage * RootMenu.ItemsPerPage;
                    break;
                case MenuMovementType.Select:
                case MenuMovementType.Back:
                    // Select and Back both hand control to the base class as a Back move. The
                    // enumeration value has already been stored, so leaving the item keeps the
                    // choice.
                    return base.GetSelectedItem(MenuMovementType.Back, currentItem);
            }

            // Indices 0 to Count-2 are used directly. Index Count-1 and any negative index both
            // land on the last entry through the else branch. Anything at or past Count wraps to
            // the first entry.
            if(currentIndex >= 0 && currentIndex < variable.Enumerations.Count-1)
            {
                variable.InitialValue = variable.Enumerations[currentIndex].Value;
            }
            else if(currentIndex >=variable.Enumerations.Count)
            {
                variable.InitialValue = variable.Enumerations[0].Value;
            }
            else
            {
                variable.InitialValue = variable.Enumerations[variable.Enumerations.Count-1].Value;
            }
            
            // The menu selection itself never changes here. Only the variable's InitialValue
            // moves, and the widget highlights the entry that matches it.
            return currentItem;
        }

        /// <summary>
        /// Deleting this item also deletes the variable mapping it owns.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            ((IEntity)this.MappedVariable).Delete();
        }

        internal override string GetVariable()
        {
            if (this == null || this.MappedVariable == null)
            {
                return String.Empty;
            }
            return this.MappedVariable.GuidAsString;
        }
        /// <summary>
        /// Every enumeration's display text is gathered so that the font strings cover all values
        /// the item can show, not only the current one.
        /// </summary>
        protected override void OnGatherFontStrings(Dictionary<string, string> otherStrings)
        {
            base.OnGatherFontStrings(otherStrings);

            Variable mappedVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == this.MappedVariable.MappedVariable);
            if (mappedVariable != null)
            {
                foreach (var enumValue in mappedVariable.Enumerations)
                {
                    CultureInformation.CultureConfiguration.GetStrings(enumValue.DisplayValue, otherStrings);
                }
            }
        }

        /// <summary>
        /// Returns null when the mapped variable is not present in the current configuration.
        /// </summary>
        internal VariableEnumeration GetCurrentEnum()
        {
            Variable mappedVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == this.MappedVariable.MappedVariable);
            if(mappedVariable != null)
            {
                return mappedVariable.GetCurrentEnumeration();
            }
            return null;
        }

        /// <summary>
        /// Enumeration checks run only when the mapped variable can be resolved. An unresolved
        /// mapping adds nothing here.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            Variable mappedVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.GuidAsString == this.MappedVariable.MappedVariable);
            if(mappedVariable != null)
            {
                mappedVariable.ValidateEnumeration(validationItems);
            }
        }
    }
}
