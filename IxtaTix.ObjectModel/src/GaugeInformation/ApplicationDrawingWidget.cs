/*
 * Builds the ApplicationType drop-down when an editor asks for that property, listing each
 * unlocked application in the current programming configuration by description with its name as
 * the value.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Represents an application widget whose application is chosen from the unlocked applications.
    /// </summary>
    public class ApplicationDrawingWidget : ApplicationWidget
    {
        #region Constructors

        public ApplicationDrawingWidget()
        {
            // An empty type fails the base validation until an application is chosen.
            ApplicationType = "";
        }
        #endregion

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            Arg.ValidateNotNull("info", info);

            if (info.PropertyName == ApplicationTypeProperty.PropertyName)
            {
                var list = new ConfigListItemCollection();
                // Add app names first
                foreach (var app in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications
                        )
                    if (!app.ApplicationLocked)
                        list.Add(new ConfigListItem(app.ApplicationDescription, app.Name));
                // With no unlocked applications, a lone "(None)" entry with an empty value keeps
                // the list non-empty; choosing it still fails validation.
                if (list.Count == 0) list.Add(new ConfigListItem("(None)", ""));
                info.UpdateDropDownValues(list);
                // Returning true shows the property, which the base class hides by returning
                // false.
                return true;
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Entity class descriptor for ApplicationDrawingWidget.
        /// </summary>
        public static readonly EntityClass ApplicationDrawingWidgetClass = new EntityClass("ApplicationDrawingWidget");
    }
}
