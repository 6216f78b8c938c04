/*
 * Decides, for each serialization, whether an event's or a variable's name identifier is written.
 * For formats carrying the SmallDeviceFormat flag, a non-null value is kept only when the entity
 * is marked IncludeInDebug or, for events, when some script's text contains the identifier or the
 * event name. Otherwise the property reads as null. All other formats get the stored value
 * unchanged.
 */
using System;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Programming
{
	/// <summary>
	/// Value for the NameIdentifier is only reported for the debug serialization format
	/// </summary>
	public class ConditionalEventIdentifierProperty : EntityProperty
	{
		public ConditionalEventIdentifierProperty(int ordinal, string propertyName)
			: base(ordinal, propertyName)
		{
			// initialize
			this.PropertyType = typeof(string);
			this.SerializationType = SerializerFormats.ConfigToolFormat;
		}

		public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
		{
			Arg.ValidateNotNull("serializer", serializer);

			object retVal = base.GetValue(entity, serializer);
			object evtName = ConfigurationEventBase.EventNameProperty.GetValue(entity, serializer);

			// Any other entity type under this flag falls through to null.
			if (serializer.Format.HasFlag(SerializerFormats.SmallDeviceFormat) && retVal != null)
			{
				if (entity is ConfigurationEventBase)
				{
					if (((ConfigurationEventBase)entity).IncludeInDebug)
						return retVal;

					// search scripts for a piece of text with this event
					foreach (Script scriptCode in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
					{
						// The identifier or the event name appearing anywhere in a script's text
						// is enough to keep the value.
						if (scriptCode.ScriptText.Contains(retVal.ToString()) || scriptCode.ScriptText.Contains(evtName.ToString()))
						{
							return retVal;
						}
					}
				}
				else if (entity is Variable)
				{
					if (((Variable)entity).IncludeInDebug)
						return retVal;
				}
				
				return null;
			}

			return retVal;
		}
	}
}
