/*
 * Diagram step whose state is five variable mappings, SPIVariable, FMIVariable, LampStatus,
 * CANPort and SourceAddress. Each is stored as its own VariableMappingEntityBaseSingle under a
 * distinct property id from 302 to 306. The constructor gives every mapping a fresh instance, so
 * each getter returns an object on a new activity. Validation adds no checks beyond those of the
 * base activity.
 */
namespace IxtaTix.ObjectModel.Programming.ActivityProgramming
{
	using IxtaTix.ObjectModel.Framework;
	using IxtaTix.ObjectModel.Framework.Utility;
	using System.Threading;

	/// <summary>
	/// An action in a Activity Diagram.
	/// </summary>
	public class InternalMessageActivity : DiagramActivity
    {
		/// <summary>
		/// The class name.
		/// </summary>
		public static readonly EntityClass InternalMessageActivityClass = new EntityClass("InternalMessageActivity");

		/// <summary>
		/// The SPIVariable
		/// </summary>
		public static readonly VariableMappingProperty SPIVariableProperty = new VariableMappingProperty(302, "SPIVariable");

		/// <summary>
		/// Like the four mappings below, this property only reads and writes the entity value keyed
		/// by its static property and holds no logic of its own.
		/// </summary>
		public VariableMappingEntityBaseSingle SPIVariable
		{
			get
			{
				return GetValue<VariableMappingEntityBaseSingle>(SPIVariableProperty);
			}
			set
			{
				SetValue(SPIVariableProperty, value);
			}
		}

		/// <summary>
		/// The FMIVariable
		/// </summary>
		public static readonly VariableMappingProperty FMIVariableProperty = new VariableMappingProperty(303, "FMIVariable");

		public VariableMappingEntityBaseSingle FMIVariable
		{
			get
			{
				return GetValue<VariableMappingEntityBaseSingle>(FMIVariableProperty);
			}
			set
			{
				SetValue(FMIVariableProperty, value);
			}
		}

		/// <summary>
		/// The LampStatus
		/// </summary>
		public static readonly VariableMappingProperty LampStatusProperty = new VariableMappingProperty(304, "LampStatus");

		public VariableMappingEntityBaseSingle LampStatus
		{
			get
			{
				return GetValue<VariableMappingEntityBaseSingle>(LampStatusProperty);
			}
			set
			{
				SetValue(LampStatusProperty, value);
			}
		}
		/// <summary>
		/// The CANPort
		/// </summary>
		public static readonly VariableMappingProperty CANPortProperty = new VariableMappingProperty(305, "CANPort");

		public VariableMappingEntityBaseSingle CANPort
		{
			get
			{
				return GetValue<VariableMappingEntityBaseSingle>(CANPortProperty);
			}
			set
			{
				SetValue(CANPortProperty, value);
			}
		}

		/// <summary>
		/// Id 306 follows the ids 302 to 305 used by the mappings above.
		/// </summary>
		public static readonly VariableMappingProperty SourceAddressProperty = new VariableMappingProperty(306, "SourceAddress");
		public VariableMappingEntityBaseSingle SourceAddress
		{
			get
			{
				return this.GetValue<VariableMappingEntityBaseSingle>(SourceAddressProperty);
			}
			set
			{
				this.SetValue(SourceAddressProperty, value);
			}
		}

		/// <summary>
		/// Component Type.
		/// </summary>
		public override string ComponentType
        {
            get
            {
                return "Internal Message";
            }
        }

		/// <summary>
		/// ctor
		/// </summary>
		public InternalMessageActivity()
		{
			// Each mapping gets a distinct instance; assigning one object to two properties would
			// make both change together.
			SPIVariable = new VariableMappingEntityBaseSingle();
			FMIVariable = new VariableMappingEntityBaseSingle();
			LampStatus = new VariableMappingEntityBaseSingle();
			CANPort = new VariableMappingEntityBaseSingle();
			SourceAddress = new VariableMappingEntityBaseSingle();
		}

		/// <summary>
		/// Validate activity item
		/// </summary>
		/// <param name="validationItems"></param>
		/// <param name="cancellationTokenSource"></param>
		protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
		{
			// Only the base checks run; nothing specific to the five mappings is validated here.
			base.OnValidate(validationItems, null);
		}
	}
}
