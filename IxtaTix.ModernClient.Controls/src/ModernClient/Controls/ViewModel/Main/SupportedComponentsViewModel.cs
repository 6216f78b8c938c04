/*
 * Presents one hardware component type as an on/off value stored in the shared SystemData. The
 * component counts as on when DisabledProductionComponents holds no entry for its type. Types are
 * compared by their integer values, because the list stores a different enum type. A component
 * marked as required is forced on in the constructor and made non-editable through IsEnabled.
 */
using LanbeTro.Core;
using IxtaTix.ModernClient.Controls;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ModernClient.Controls.ViewModel.Main
{
	public class SupportedComponentsViewModel : ViewModelBase<Core.HardwareDefinitionProto.ComponentType, FirmwareGenerationViewModel>
	{
		private SystemData data;
		private Core.HardwareDefinitionProto.ComponentType type;

		public bool LoadValue
		{
			get
			{
				// True when no disabled entry matches this type; for example, an empty list reads
				// as true.
				return data.DisabledProductionComponents.Count(x => (int)x.ComponentType == (int)this.type) == 0;
			}
			set
			{
				if (value == true)
				{
					/// Remove the disabled entry for the component.
					/// 
					var item = data.DisabledProductionComponents.FirstOrDefault(x => (int)x.ComponentType == (int)this.type);
					// Removes every matching entry, not just the first, so duplicate disabled
					// entries cannot leave the component off.
					while (item != null)
					{
						data.DisabledProductionComponents.Remove(item);
						item = data.DisabledProductionComponents.FirstOrDefault(x => (int)x.ComponentType == (int)this.type);
					}
				}
				else
				{
					/// Add the disabled entry for the component.
					/// 
					if (data.DisabledProductionComponents.Count(x => (int)x.ComponentType == (int)this.type) == 0)
					{
						// The component type is converted to the list's enum type by its
						// underlying value, the same comparison the getter uses.
						data.DisabledProductionComponents.Add(new DisabledInstallItem() { ComponentType = (IxtaTix.Core.NextGenPackage.PVComponentType)this.type });
					}
				}
				this.OnPropertyChanged("LoadValue", true);
			}
		}
		public bool IsEnabled
		{
			get;
			set;
		}

		public SupportedComponentsViewModel(SystemData data, Core.HardwareDefinitionProto.ComponentType type, bool isRequired = false)
			: base(type, null)
		{
			this.data = data;
			this.type = type;
			// Required components cannot be toggled; for example, isRequired=true gives
			// IsEnabled=false, and LoadValue is set to true, which removes any disabled entry.
			this.IsEnabled = !isRequired;

			if (isRequired)
			{
				this.LoadValue = true;
			}
		}
	}
}
