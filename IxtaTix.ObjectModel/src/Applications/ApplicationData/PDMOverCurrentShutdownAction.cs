/*
 * Holds one overcurrent override: the name of a PDM output channel and the shutdown level to apply
 * to it. Both values are kept in the entity's property store through GetValue and SetValue. When
 * the property grid builds its editors, OnAddEditableProperty looks up the PDM application data in
 * the current configuration. It fills the channel drop-down from that data, then fills the level
 * drop-down from the module that owns the chosen channel.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class PDMOverCurrentShutdownAction : ApplicationDataBase
    {
        /// <summary>
        /// Entity class registered under this type's name.
        /// </summary>
        public static readonly EntityClass PdmDataClass = new EntityClass(nameof(PDMOverCurrentShutdownAction));
        
        /// <summary>
        /// Pointer property that stores the chosen output's name; it shares the "Overcurrent
        /// Override" group with the level property, and its ordinal 0 places it above the level.
        /// </summary>
        public static readonly EntityPointerProperty OutputChannelProperty = new EntityPointerProperty(100, nameof(OutputChannel))
        { DisplayOrdinal = 0, Label = "Output Channel", Group = "Overcurrent Override" };

        public static readonly EntityProperty OverCurrentValueProperty = new EntityProperty(101, nameof(OverCurrentValue))
        { DisplayOrdinal = 1, Label = "Override Value", Group = "Overcurrent Override" };


        public string OutputChannel
        {
            get => GetValue<string>(OutputChannelProperty);
            set => SetValue(OutputChannelProperty, value);
        }
        public PdmOvercurrentShutdownLevel OverCurrentValue
        {
            get => GetValue<PdmOvercurrentShutdownLevel>(OverCurrentValueProperty);
            set => SetValue(OverCurrentValueProperty, value);
        }



        public PDMOverCurrentShutdownAction()
        {
        }

        public override List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> results = base.GetEditableProperties();
            results.Find(x => x.PropertyName == OutputChannelProperty.PropertyName); 
            results.Find(x => x.PropertyName == OverCurrentValueProperty.PropertyName);
            return results;
        }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Can be null when the configuration has no PDM application or its data entity is not
            // PdmData; the level branch then falls through to the placeholder list.
            PdmData pdmParent = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications?.FirstOrDefault(x => x.Name == ApplicationTypes.PdmApp.ToString())?.ApplicationDataEntity as PdmData;

            if (info.PropertyName == OutputChannelProperty.PropertyName)
            {
                info.Hyperlink = true;
                info.UpdateDropDownValues(PdmApplication.GetOutputTypes(pdmParent));
                // Asks for a grid refresh because the level list below depends on which output is
                // selected.
                info.RefreshGridOnChange = true;
            }
            else if (info.PropertyName == OverCurrentValueProperty.PropertyName)
            {
                info.Hyperlink = true;

                // Resolves the stored channel name to an output; a null parent, an unknown name or
                // a non-PdmOutput child all give null.
                var output = pdmParent?.FindChildEntity(OutputChannel) as PdmOutput;
                if (output != null)
                {
                    // The allowed levels come from the output's owning module, so outputs on
                    // different modules can offer different lists.
                    info.UpdateDropDownValues(PdmApplication.GetOvercurrentList(output.Parent as PowerDistributionModule));
                }
                else
                {
                    // Until a channel is picked, the list holds a single prompt item with key 0.
                    info.UpdateDropDownValues(new ConfigListItemCollection
                        { new ConfigListItem { KeyValue = 0, DisplayValue = "Select an Output First" } });
                }
            }

            return base.OnAddEditableProperty(info);
        }
    }
}
