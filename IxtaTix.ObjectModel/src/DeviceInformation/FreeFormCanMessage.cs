/*
 * Models a free-form CAN message configured on a CAN port: its frame type, frame identifier, data
 * length, selector filters, a completion event and a variable that mirrors the frame identifier.
 * The name and identifier setters keep that variable in step by renaming it or updating its
 * initial value. When the mapped variable cannot be found, they create it through
 * CreateFreeFormHeaderVariable, and serialization, deserialization and import repeat that check.
 * Validation checks the identifier range for the frame type and the selector rules, while export
 * and import pass through to each selector.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.DeviceInformation
{
    public class FreeFormCanMessage : EntityBase, IHasName, ICacheable
    {
        public static readonly EntityClass FreeFormCanMessageClass = new EntityClass("FreeFormCanMessage") { LegacyName = "Free Form CAN" };
       
        public static readonly EntityProperty CanMessageNameProperty = new EntityProperty(101, "CanMessageName");
        public static readonly EntityProperty CanMessageTypeProperty = new EntityProperty(102, "CanMessageType");
        public static readonly EntityProperty FrameIdentifierProperty = new EntityProperty(103, "FrameIdentifier");
        public static readonly EntityProperty UpdateDeviceAddressProperty = new EntityProperty(104, "UpdateDeviceAddress");
        public static readonly EntityProperty DataLengthProperty = new EntityProperty(105, "DataLength");
        public static readonly EntityProperty SelectorLengthProperty = new EntityProperty(106, "SelectorLength");
        public static readonly EntityProperty SelectorProperty = new EntityProperty(108, "Selectors");
        public static readonly VariableMappingProperty FrameIdentifierVariableProperty = new VariableMappingProperty(109, "FrameIdentifierVariable");
        public static readonly EventMappingProperty CompleteEventProperty = new EventMappingProperty(110, "CompleteEvent");

        /// <summary>
        /// Event mapping created in the constructor. On delete it is removed only when it owns its
        /// event.
        /// </summary>
        public EventMappingEntitySingle CompleteEvent 
        {
            get { return this.GetValue<EventMappingEntitySingle>(CompleteEventProperty); }
            private set { this.SetValue(CompleteEventProperty, value); ; }
        }

        /// <summary>
        /// Mapping to the variable whose initial value tracks FrameIdentifier and whose name tracks
        /// CanMessageName.
        /// </summary>
        public VariableMappingEntityBaseSingle FrameIdentifierVariable
        {
            get { return this.GetValue<VariableMappingEntityBaseSingle>(FrameIdentifierVariableProperty); }
            private set { this.SetValue(FrameIdentifierVariableProperty, value); ; }
        }

        /// <summary>
        /// Filters on this message. Their value and mask strings are resized whenever
        /// SelectorLength is set.
        /// </summary>
        public EntityCollection<FreeFormCanSelector> Selectors
        {
            get { return this.GetValue<EntityCollection<FreeFormCanSelector>>(SelectorProperty); }
            private set { this.SetValue(SelectorProperty, value); }
        }

        public Int32 SelectorLength
        {
            get { return this.GetValue<Int32>(SelectorLengthProperty); }
            set { 
                this.SetValue(SelectorLengthProperty, value);
                // Gives one hex digit per four bits, using integer division, so lengths 16 and 18
                // both give 4 digits. With 4 digits, value "12345" is cut to "1234", value "12" is
                // padded to "1200" and mask "F0" is padded to "F0FF". The new length is stored
                // before the selectors are adjusted.
                Int32 hex_len = (value / 4);
                foreach (FreeFormCanSelector _selector in this.Selectors)
                {
                    String _current_selector = _selector.SelectorDefinitionBacking;
                    if (_current_selector.Length > hex_len) { _current_selector = _current_selector.Substring(0,hex_len);}
                    _selector.SelectorDefinitionBacking = _current_selector.PadRight(hex_len, '0');

                    String _current_mask = _selector.SelectorMaskDefinitionBacking;
                    if (_current_mask.Length > hex_len) { _current_mask = _current_mask.Substring(0,hex_len);}
                    _selector.SelectorMaskDefinitionBacking = _current_mask.PadRight(hex_len, 'F');
                }                
            }
        }

        public string CanMessageName
        {
            get { return this.GetValue<string>(CanMessageNameProperty); }
            set { 
                this.SetValue(CanMessageNameProperty, value); 
                // FrameIdentifierVariable is still null when the constructor sets the default
                // name, so that first assignment skips the variable sync.
                if (this.FrameIdentifierVariable != null)
                {
                    IxtaTix.ObjectModel.Programming.Variable variable = IxtaTix.ObjectModel.Programming.Variable.FindVariable(this.FrameIdentifierVariable.MappedVariable);
                    if (variable != null)
                    {
                        // The variable gets a name that is unique among all program variables, so
                        // its name may differ from the message name.
                        variable.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(value);
                    }
                    else
                    {
                        // If the mapping's variable cannot be found, the variable is created
                        // instead; it takes its name from Name.
                        this.CreateFreeFormHeaderVariable();
                    }
                }
            }
        }
        public string Name
        {
            get { return this.CanMessageName; }
            set { this.CanMessageName = value; }
        }

        public bool UpdateDeviceAddress
        {
            get { return this.GetValue<bool>(UpdateDeviceAddressProperty); }
            set { this.SetValue(UpdateDeviceAddressProperty, value); }
        }

        public string CanMessageType
        {
            get { return this.GetValue<string>(CanMessageTypeProperty); }
            set { this.SetValue(CanMessageTypeProperty, value); }
        }

        public Int32 FrameIdentifier
        {
            get { return this.GetValue<Int32>(FrameIdentifierProperty); }
            set
            {
                this.SetValue(FrameIdentifierProperty, value);
                if (this.FrameIdentifierVariable != null)
                {
                    IxtaTix.ObjectModel.Programming.Variable variable = IxtaTix.ObjectModel.Programming.Variable.FindVariable(this.FrameIdentifierVariable.MappedVariable);
                    if (variable != null)
                    {
                        // The variable's initial value follows the frame identifier.
                        variable.InitialValue = value;
                    }
                    else
                    {
                        this.CreateFreeFormHeaderVariable();
                    }
                }
            }
        }

        public override void PrepareForSerialization(EntityDataSerializer entityDataSerializer, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            base.PrepareForSerialization(entityDataSerializer, cancellationTokenSource);
            // Before saving, a mapped variable that can no longer be found is recreated.
            // FrameIdentifierVariable must not be null at this point.
            if (IxtaTix.ObjectModel.Programming.Variable.FindVariable(this.FrameIdentifierVariable.MappedVariable) == null)
            {
                this.CreateFreeFormHeaderVariable();
            }
        }

        /// <summary>
        /// Does nothing when the mapped variable exists. Otherwise it sets the mapping to own its
        /// variable with DefaultInitiallyInvalid off, then looks the variable up again. If a
        /// variable is found, it gets a unique name from Name and FrameIdentifier as its initial
        /// value; if none is found, it is left unchanged.
        /// </summary>
        private void CreateFreeFormHeaderVariable()
        {
            IxtaTix.ObjectModel.Programming.Variable variable = IxtaTix.ObjectModel.Programming.Variable.FindVariable(this.FrameIdentifierVariable.MappedVariable);
            if (variable == null)
            {
                this.FrameIdentifierVariable.DefaultInitiallyInvalid = false;
                this.FrameIdentifierVariable.OwnsVariable = true;
                variable = IxtaTix.ObjectModel.Programming.Variable.FindVariable(this.FrameIdentifierVariable.MappedVariable);
                if (variable != null)
                {
                    variable.Name = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(this.Name);
                    variable.InitialValue = this.FrameIdentifier;
                }
            }
        }

        public string FrameIdentifierHex
        {
            // Upper-case hex with no prefix or padding: 2047 gives "7FF".
            get { return this.FrameIdentifier.ToString("X"); }
            set 
            {
                try
                {
                    // HexNumber accepts bare hex digits, so "1A" gives 26. Text with a "0x"
                    // prefix, empty text or null fails and sets 0 through the catch. Either way
                    // the assignment goes through FrameIdentifier, so the mirrored variable is
                    // updated too.
                    this.FrameIdentifier = Int32.Parse(value, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    this.FrameIdentifier = 0;
                }
            }
        }

        public Int32 DataLength
        {
            get { return this.GetValue<Int32>(DataLengthProperty); }
            set { this.SetValue(DataLengthProperty, value); }
        }

        public Int32 PortId
        {
            // The cast throws InvalidCastException unless the parent is a CANPort, and a null
            // parent throws NullReferenceException.
            get { return ((CANPort)this.Parent).NameFunctionInstance; }
        }

        protected override void OnDelete()
        {
            // Base deletion runs first. Then the selectors are cleared and the frame identifier
            // mapping is deleted, and the completion event is deleted only when this message owns
            // it.
            base.OnDelete();
            this.Selectors.Clear();
            this.FrameIdentifierVariable.Delete();
            if (this.CompleteEvent.OwnsEvent)
            {
                this.CompleteEvent.Delete();
            }    
        }

        public static string FreeFormCANMsgIdentifierPrefix
        {
            get
            {
                return "FFCAN";
            }
        }

        public FreeFormCanMessage()
        {
            // Order matters here. Selectors must exist before anything touches them, and
            // CanMessageName is set while FrameIdentifierVariable is still null, so no variable is
            // looked up or created during construction.
            this.Selectors = new EntityCollection<FreeFormCanSelector>();
            this.CanMessageName = "New Can Message";
            this.DataLength = 8;
            this.CanMessageType = "Standard Frame Receive";
            this.FrameIdentifierVariable = new VariableMappingEntityBaseSingle();
            this.CompleteEvent = new EventMappingEntitySingle();
        }

        /// <summary>
        /// Implementation of OnValidate.
        /// </summary>
        /// <param name="validationItems">Validation items that can be added to if failed validation</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null) { return; }
            base.OnValidate(validationItems, null);

            // The type text chooses the range check by substring. A type containing "Standard"
            // needs an 11-bit identifier of 0-2047, and one containing "Extended" needs a 29-bit
            // identifier. Any other type gets no identifier check, and "Standard" is tested first.
            // The error texts read CanPlugId from the parent cast as CANPort.
            if (String.IsNullOrEmpty(this.CanMessageType))
            {
                validationItems.Add(new ValidationError(string.Format("Free Form CAN message \"{0}\" on \"{1}\" has an invalid type.", this.CanMessageName, (this.Parent as CANPort).CanPlugId), "Free Form CAN", ErrorLevel.Warning, this));
            }
            else if (this.CanMessageType.Contains("Standard"))
            {
                if (this.FrameIdentifier < 0 || this.FrameIdentifier > 2047)
                {
                    validationItems.Add(new ValidationError(string.Format("Free Form CAN message \"{0}\" on \"{1}\" has an invalid Frame ID.  Must be between 0 and 0x7FF (2047)", this.CanMessageName, (this.Parent as CANPort).CanPlugId), "Free Form CAN", ErrorLevel.Warning, this));
                }
            }
            else if (this.CanMessageType.Contains("Extended"))
            {
                if (this.FrameIdentifier < 0 || this.FrameIdentifier > 536870911)
                {
                    validationItems.Add(new ValidationError(string.Format("Free Form CAN message \"{0}\" on \"{1}\" has an invalid Frame ID.  Must be between 0 and 0x1FFFFFFF (536870911)", this.CanMessageName, (this.Parent as CANPort).CanPlugId), "Free Form CAN", ErrorLevel.Warning, this));
                }
            }

            // Adds one warning for each selector with no mapped items, so two empty selectors give
            // two identical warnings. With no selectors, nothing is reported here.
            foreach (FreeFormCanSelector _sel in this.Selectors)
            {
                if (_sel.MapItems.Count == 0)
                {
                    validationItems.Add(new ValidationError("No variables mapped for the message.", "FreeFormMessage", ErrorLevel.Warning, this));
                }
            }

            // A type containing "Send" may have at most one selector. The empty check keeps
            // Contains from running on a null type.
            if (!String.IsNullOrEmpty(this.CanMessageType) && this.CanMessageType.Contains("Send") && this.Selectors.Count > 1)
            {
                validationItems.Add(new ValidationError("Only one message filter allowed for send/transmit type messages.", "FreeFormMessage", ErrorLevel.Warning, this));
            }


        }

        /// <summary>
        /// Called by Object after this object has been added to the export package. Allows Object to track internal items to be exported
        /// </summary>
        /// <param name="package">package that this object was exported to</param>
        /// <param name="validationitems">collection to add validation errors to</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // Base export runs before the null check, so a null argument skips only the selector
            // pass.
            base.PrepareForExport(package, validationitems);

            if (package == null || validationitems == null) { return; }
            foreach (var item in this.Selectors)
            {
                item.PrepareForExport(package, validationitems);
            }
        }

        /// <summary>
        /// Called by package import to Import any items that were exported and now need to be rehomed into the object model.
        /// </summary>
        /// <param name="package">package exported items are rehomed from</param>
        /// <param name="exportItem">export record associated with this object</param>
        /// <param name="reprocessItems">The list of items to reprocess (might not be necessary)</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            if (package == null || exportItem == null) { return; }
            // The message is attached to every CAN port whose ObjectDescription equals the export
            // item's ToggleText. With no match it joins no port, though its selectors are still
            // imported below.
            foreach (var item in ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts)
            {
                if (item.ObjectDescription == exportItem.ToggleText)
                {
                    // When the mapped variable is not yet in the configuration, it is taken from
                    // the package's secondary items, given a unique name and imported before the
                    // message itself is added.
                    if (this.FrameIdentifierVariable.MappedVariable != null && this.FrameIdentifierVariable.GetVariable() == null)
                    {
                        Variable variable = package.SecondaryItems.FindByKey(this.FrameIdentifierVariable.MappedVariable) as Variable;
                        if (variable != null)
                        {
                            variable.Name =  ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.CreateUniqueName(variable.Name);
                            variable.ImportItem(package, null, reprocessItems, nameShifts);
                        }
                    }

                    // Name is made unique within the port's message list. Through the
                    // CanMessageName setter, this also renames or creates the frame identifier
                    // variable.
                    this.Name = item.FreeFormMessages.CreateUniqueName(this.Name);
                    item.FreeFormMessages.Add(this);
                }
            }
            
            foreach (var item in this.Selectors)
            {
                item.ImportItem(package, exportItem, reprocessItems, nameShifts);
            }
        }

		/// <summary>
		/// Override called by the deserializer after the object is created and deserialized.
		/// </summary>
		/// <param name="entityDataSerializer">Serializer that deserialized this object</param>
		/// <param name="element">Xml element object deserialized from</param>
		public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
		{
            base.DeserializationComplete(entityDataSerializer, element);
			// A mapping that does not own its variable is passed to CreateFreeFormHeaderVariable,
			// which acts only when the mapped variable cannot be found.
			if (!this.FrameIdentifierVariable.OwnsVariable)
			{
				this.CreateFreeFormHeaderVariable();
			}
		}
    }
}
