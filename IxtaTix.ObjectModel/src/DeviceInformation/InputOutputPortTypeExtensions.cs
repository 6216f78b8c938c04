/*
 * Turns port type flag values into display labels, and sets or clears the InputOutputMapping flag
 * on them.
 */
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.DeviceInformation
{
	public static class InputOutputPortTypeExtensions
	{
		/// <summary>
		/// With clearMappingBit false, a mapped type gets no base name: it falls to the names of its
		/// type bits, with " Mapping" added after it.
		/// </summary>
		public static string ToFriendlyString(this InputOutputPortType portType, bool clearMappingBit)
		{
			// Removing the flag first lets AnalogIn plus mapping match the Analog Input case. The
			// suffix check below then finds no flag.
			if (clearMappingBit)
				portType &= ~InputOutputPortType.InputOutputMapping;

			// Only exact single values match a named case. Combinations fall to the default case,
			// which joins the enum member names, not the friendly labels, of each defined value
			// other than Unspecified and InputOutputMapping whose bits are all set. If no value
			// matches, it uses the raw value.
			var result = portType switch
			{
                InputOutputPortType.AnalogIn => "Analog Input",
				InputOutputPortType.DigitalIn => "Digital Input",
				InputOutputPortType.FrequencyIn => "Frequency Input",
				InputOutputPortType.BatteryIn => "Battery Input",
				InputOutputPortType.AnalogOut => "Analog Output",
				InputOutputPortType.DigitalOut => "Digital Output",
				InputOutputPortType.FrequencyOut => "Frequency Output",
				InputOutputPortType.ThermocoupleIn => "Thermocouple Input",
				InputOutputPortType.RateIn => "Rate Input",
				InputOutputPortType.PotentiometerIn => "Potentiometer Input",
				InputOutputPortType.PIDAnalogOut => "PID Analog Output",
				InputOutputPortType.LCPResistive => "Resistive Input",
				InputOutputPortType.TachometerOut => "Tachometer Output",
				InputOutputPortType.ResistiveOut => "Resistive Output",
				InputOutputPortType.Relay => "Relay",
                _ => string.Join(", ", Enum.GetValues<InputOutputPortType>().Where(t => t != InputOutputPortType.Unspecified && t != InputOutputPortType.InputOutputMapping && portType.HasFlag(t)).DefaultIfEmpty(portType))
			};
			// Checks the possibly cleared value, so the suffix appears only when clearMappingBit
			// is false.
			if ((portType & InputOutputPortType.InputOutputMapping) == InputOutputPortType.InputOutputMapping)
				result += " Mapping";
			return result;
		}

		public static InputOutputPortType SetMappingBit(this InputOutputPortType portType)
		{
			return portType | InputOutputPortType.InputOutputMapping;
		}

		public static InputOutputPortType ClearMappingBit(this InputOutputPortType portType)
		{
			// Uses the same mask as the clear step in ToFriendlyString. Both leave the other flags
			// untouched.
			return portType & ~InputOutputPortType.InputOutputMapping;
		}
	}
}
