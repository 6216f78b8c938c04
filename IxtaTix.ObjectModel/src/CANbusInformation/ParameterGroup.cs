/*
 * Models a CAN parameter group: a PGN number with a list of Parameter entities. For NMEA groups it
 * also holds an instance id and its position in the frame, all stored as entity property values
 * through GetValue and SetValue. Read-only members derive facts from the parameter list, such as
 * the frame length in bytes and whether any parameter passes byte 8. Setting IsNMEAParameter
 * resets the instance id to -1 and swaps each parameter's ParmType with SwitchParmType, so the
 * constructor creates the list before setting the flag. Validate checks that the PGN is unique
 * among the current configuration's groups, OnValidate checks the instance id against its bit
 * width, and ImportItem names an imported group and adds it to that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.CANbusInformation
{
    //  ====================================================================================================================
    /// <summary>
    /// The Parameter Group.
    /// </summary>
    //  ====================================================================================================================
    public class ParameterGroup : EntityBase, IHasName
    {
        /// <summary>
        /// A parameter's last byte is StartByte + ByteLength - 1, and any parameter ending past
        /// byte 8 makes the group multi-packet. StartByte 7 with ByteLength 3 ends at 9, so the
        /// result is true; StartByte 1 with ByteLength 8 ends at 8, so it is false. An empty list
        /// gives false.
        /// </summary>
        public bool IsMultiPacket
        {
            get
            {                
                foreach (Parameter parm in this.ParameterList)
                {
                    if (parm.StartByte + parm.ByteLength - 1 > 8 )
                    {
                        return true;
                    }
                }                
                return false;
            }
        }        
    
        /// <summary>
        /// Shows the PGN in decimal and serves as the object name in Validate's duplicate error.
        /// </summary>
        public string ObjectDescription
        {
            get { return "PGN = " + PGN.ToString(); }
        }        

        // CANbus Instance Id Support
        public int InstanceId
        {
            // Outside NMEA mode the getter returns -1 whatever is stored, the same value that
            // means no instance.
            get
            {
                if (IsNMEAParameter == true)                
                    return this.GetValue<int>(ParameterGroup.InstanceIdProperty);
                else                
                    return -1;                
            }
            // Every assignment, including the -1 reset from IsNMEAParameter, also sets the
            // instance start byte, start bit and byte length back to 1. InstanceBitLength is left
            // as it was, so a custom layout must be set after the id.
            set
            {                
                this.SetValue(ParameterGroup.InstanceIdProperty, value, false);
                this.InstanceStartByte = 1;
                this.InstanceStartBit = 1;
                this.InstanceByteLength = 1;
            }
        }

        /// <summary>
        /// There are three outcomes: empty text when not NMEA, No Instance for -1, and otherwise
        /// Instance followed by the id, such as Instance 3.
        /// </summary>
        public string InstanceIdDescription
        {
            get 
            {
                if (IsNMEAParameter == false)
                    return string.Empty;


                if (InstanceId == -1)
                {
                    return "No Instance";
                }
                else
                {
                    return "Instance " + this.InstanceId.ToString();
                }
            }
        }
        
        public int InstanceStartByte
        {
            get { return this.GetValue<int>(ParameterGroup.InstanceStartByteProperty); }
            set { this.SetValue(ParameterGroup.InstanceStartByteProperty, value, false); }
        }

        public int InstanceStartBit
        {
            get { return this.GetValue<int>(ParameterGroup.InstanceStartBitProperty); }
            set { this.SetValue(ParameterGroup.InstanceStartBitProperty, value, false); }
        }
        
        public int InstanceByteLength
        {
            get { return this.GetValue<int>(ParameterGroup.InstanceByteLengthProperty); }
            set { this.SetValue(ParameterGroup.InstanceByteLengthProperty, value, false); }
        }

        public int InstanceBitLength
        {
            get { return this.GetValue<int>(ParameterGroup.InstanceBitLengthProperty); }           
            set { this.SetValue(ParameterGroup.InstanceBitLengthProperty, value, false); }
        }

        public int PGN
        {
            get { return this.GetValue<int>(ParameterGroup.PGNProperty); }
            set { this.SetValue(ParameterGroup.PGNProperty, value, false); }
        }

        public string PGNHex
        {
            // Formats as uppercase hex with a 0x prefix, so PGN 65280 gives 0xFF00.
            get { return "0x" + PGN.ToString("X"); }
            set
            {
                int temp = 0;
                // HexNumber parsing does not accept a prefix, so every 0x is removed first;
                // 0x1F805 parses to 129029. A null, an uppercase 0X, or any other text that fails
                // to parse leaves PGN unchanged without an error.
                if (value != null && int.TryParse(value.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out temp))
                {
                    PGN = temp;
                }
            }
        }
        
        /// <summary>
        /// Whether this is NMEAParameter or not
        /// </summary>
        public bool IsNMEAParameter
        {
            get { return this.GetValue<bool>(ParameterGroup.IsNMEAProperty); }
            set
            {
                // Set Default To -1
                this.InstanceId = -1;

                // Set Value
                this.SetValue(ParameterGroup.IsNMEAProperty, value, false);
                
                // The swap happens on every assignment, even when the value does not change.
                // Assigning the same value twice swaps each pair twice and restores the original
                // types.
                foreach (Parameter parm in this.ParameterList)
                {
                    if (string.IsNullOrEmpty(parm.SwitchParmType))
                    {
                        // An empty SwitchParmType is filled from the flag just stored, so the flag
                        // must be stored before this loop: bit for NMEA, measured otherwise.
                        // Turning NMEA on for a parameter of type measured with no switch type
                        // leaves ParmType bit and SwitchParmType measured.
                        parm.SwitchParmType = this.IsNMEAParameter ? "bit" : "measured";
                    }
                    
                    // Switch ParmType & SwitchParmType
                    string temp = parm.ParmType;
                    parm.ParmType = parm.SwitchParmType;
                    parm.SwitchParmType = temp;
                }
            }
        }
        
        /// <summary>
        /// Gets the packet length.
        /// </summary>
        public int Length
        {
            get
            {
                // The result is the highest end byte over all parameters, counted from StartByte.
                // A parameter with a ByteLength adds ByteLength - 1; one without adds BitLength /
                // 8.
                float length = 0;

                foreach (var parm in this.ParameterList)
                {                    
                    // Parameters at StartByte 1 with ByteLength 2 and at StartByte 5 with
                    // ByteLength 4 end at 2 and 8, so Length is 8. An empty list gives 0.
                    float parmLength = (parm.ByteLength > 0 ? parm.ByteLength - 1 : parm.BitLength / 8);
                    if (parm.StartByte + parmLength > length)
                    {
                        // Recomputes the same expression as parmLength, so the two must stay
                        // identical for the comparison and the stored maximum to agree.
                        length = parm.StartByte + (parm.ByteLength > 0 ? parm.ByteLength - 1 : parm.BitLength / 8);
                    }
                }

                // Ceiling rounds the float maximum up before the int conversion, so a fractional
                // end byte counts as a whole byte.
                return (int)Math.Ceiling(length);
            }
        }

        public string Description
        {
            get { return this.GetValue<string>(ParameterGroup.DescriptionProperty); }
            set { this.SetValue(ParameterGroup.DescriptionProperty, value, false); }
        }

        public float Rate
        {
            get { return this.GetValue<float>(ParameterGroup.RateProperty); }
            set { this.SetValue(ParameterGroup.RateProperty, value, false); }
        }

        public float Priority
        {
            get { return this.GetValue<float>(ParameterGroup.PriorityProperty); }
            set { this.SetValue(ParameterGroup.PriorityProperty, value, false); }
        }

        public bool Request
        {
            get { return this.GetValue<bool>(ParameterGroup.RequestProperty); }
            set { this.SetValue(ParameterGroup.RequestProperty, value, false); }
        }

        public bool FastPkt
        {
            get { return this.GetValue<bool>(ParameterGroup.FastPktProperty); }
            set { this.SetValue(ParameterGroup.FastPktProperty, value, false); }
        }
        
        public EntityCollection<Parameter> ParameterList
        {
            get { return this.GetValue<EntityCollection<Parameter>>(ParameterGroup.ParameterListProperty); }
            set { this.SetValue(ParameterGroup.ParameterListProperty, value, false); }
        }
        
        /// <summary>
        /// The list is created first because the IsNMEAParameter setter walks it. With the new
        /// empty list, that setter only stores the flag and the -1 instance id with its reset
        /// layout.
        /// </summary>
        public ParameterGroup()
        {
            // Initialize Default NMEA Behavior
            ParameterList = new EntityCollection<Parameter>();
            Request = false;
            FastPkt = false;
            this.IsNMEAParameter = false;
        }
                
        protected override void OnDelete()
        {
            base.OnDelete();

            // ToArray takes a snapshot, so each Remove changes the collection while the loop
            // enumerates only the copy. base.OnDelete runs before the parameters are detached.
            foreach (Parameter parm in ParameterList.ToArray())
            {
                this.ParameterList.Remove(parm);
            }
        }

        /// <summary>
        /// Verify that the PGN doesn't already exist
        /// </summary>
        public List<ValidationError> Validate()
        {
            // Returns an empty list when no other group shares this PGN. Groups are compared by
            // Guid, so this group's own entry in the collection is never counted.
            List<ValidationError> valResults = new List<ValidationError>();

            // Check for another PGN with the same PGN number
            bool isDupe = false;
            foreach (var pgn in ConfigurationService.CurrentConfiguration.CANConfiguration.ParameterGroups)
            {
                if (pgn.PGN == this.PGN && pgn.Guid != this.Guid)
                {
                    // The first match sets the flag and adds one error; later matches add nothing
                    // more.
                    if (isDupe == false)
                    {
                        isDupe = true;
                        valResults.Add(new ValidationError("More than one PGN exists with the same PGN Number.", ObjectDescription, ErrorLevel.Error));
                    }
                }
            }            

            // Return
            return valResults;
        }

        /// <summary>
        /// The entity class for ParameterGroup
        /// </summary>
        public static readonly EntityClass ParameterGroupClass = new EntityClass("ParameterGroup") { LegacyName = "PV750 PGN" };

        /// <summary>
        /// EntityProperty for the PGN value
        /// </summary>
        public static readonly EntityProperty PGNProperty = new EntityProperty(100, "PGN");

        /// <summary>
        /// EntityProperty for the IsNMEAParameter value
        /// </summary>
        public static readonly EntityProperty IsNMEAProperty = new EntityProperty(101, "IsNMEAParameter");

        /// <summary>
        /// EntityProperty for the Description value
        /// </summary>
        public static readonly EntityProperty DescriptionProperty = new EntityProperty(102, "Description");

        /// <summary>
        /// EntityProperty for the Rate value
        /// </summary>
        public static readonly EntityProperty RateProperty = new EntityProperty(103, "Rate");

        /// <summary>
        /// EntityProperty for the Priority value
        /// </summary>
        public static readonly EntityProperty PriorityProperty = new EntityProperty(104, "Priority");

        /// <summary>
        /// EntityProperty for the Request value
        /// </summary>
        public static readonly EntityProperty RequestProperty = new EntityProperty(105, "Request");

        /// <summary>
        /// EntityProperty for the FastPkt value
        /// </summary>
        public static readonly EntityProperty FastPktProperty = new EntityProperty(106, "FastPkt");

        /// <summary>
        /// EntityProperty for the ParameterList value
        /// </summary>
        public static readonly EntityProperty ParameterListProperty = new EntityProperty(107, "ParameterList");
                
        /// <summary>
        /// EntityProperty for the InstanceId Value
        /// </summary>        
        public static readonly EntityProperty InstanceIdProperty = new EntityProperty(109, "InstanceId");

        /// <summary>
        /// EntityProperty for the InstanceStartByte Value
        /// </summary>        
        public static readonly EntityProperty InstanceStartByteProperty = new EntityProperty(110, "InstanceStartByte");

        /// <summary>
        /// EntityProperty for the InstanceByteLength Parameter Value
        /// </summary>      
        public static readonly EntityProperty InstanceByteLengthProperty = new EntityProperty(111, "InstanceByteLength");

        /// <summary>
        /// EntityProperty for the InstanceStartBit Value
        /// </summary>        
        public static readonly EntityProperty InstanceStartBitProperty = new EntityProperty(112, "InstanceStartBit");

        /// <summary>
        /// EntityProperty for the InstanceBitLength Value
        /// </summary> 
        public static readonly EntityProperty InstanceBitLengthProperty = new EntityProperty(113, "InstanceBitLength");

        /// <summary>
        /// Validation
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            // The base check runs with a null token rather than the one passed in, and it runs
            // even when validationItems is null. In that case the checks below are skipped.
            base.OnValidate(validationItems, null);

            if (validationItems == null)
            {
                return;
            }

            // Do Property Validation
            if (IsNMEAParameter == true)
            {
                // Validate Instance
                if (InstanceId > -1)
                {   
                    // Check Bit/Byte Lengths
                    if ( InstanceBitLength > 0 && InstanceByteLength > 0 )
                    {
                        validationItems.Add(new ValidationError("Invalid Instance ID data.  Bit Length and Byte Length cannot both be greater than 0.", "Parameter Group", ErrorLevel.Error, this));
                    }

                    // Check Max            
                    int numBits = (this.InstanceBitLength + (this.InstanceByteLength * 8));
                    // The width combines both lengths as InstanceBitLength + 8 *
                    // InstanceByteLength. After an InstanceId assignment the byte length is 1, so
                    // with bit length 0 the width is 8 and the largest id is 2^8 - 1 = 255. With
                    // both lengths 0 the width is 0, and only id 0 passes.
                    uint maxNumber = (uint)Math.Pow(2, numBits) - 1;
                    // An id of 300 against the 255 limit adds the range error naming 0-255 and
                    // returns. The int and uint operands are both widened to long, so the
                    // comparison is numeric.
                    if ( InstanceId > maxNumber)
                    {
                        validationItems.Add(new ValidationError("Invalid Instance ID.  Valid range is 0-" + maxNumber.ToString() + ", or -1 to ignore.", "Parameter Group", ErrorLevel.Error, this));
                        return;
                    }                    
                }
                else if (InstanceId < -1)
                {
                    // Only ids below -1 reach this error; -1 itself means no instance and adds
                    // nothing.
                    validationItems.Add(new ValidationError("Invalid Instance ID.  Must be -1 (to ignore) or greater.", "Parameter Group", ErrorLevel.Error, this));
                }                
            }

        }

        /// <summary>
        /// Imports the Item.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="exportItem">The export item.</param>
        /// <param name="reprocessItems">The reprocess items.</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            // After the base import, an empty name is replaced and then made unique against the
            // current configuration's parameter groups before this group is added to them. Each
            // parameter's ParmUnit is then assigned to itself so its setter runs again.
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // Setup Name
            if (string.IsNullOrEmpty(this.Name))
            {
                // Name writes through to Description, so an imported group with no description
                // ends up described as Empty or a unique variant of it.
                this.Name = "Empty";
            }

            // Get The Unique Name
            this.Name = ConfigurationService.CurrentConfiguration.CANConfiguration.ParameterGroups.CreateUniqueName(this.Name);

            // Add To Collection
            ConfigurationService.CurrentConfiguration.CANConfiguration.ParameterGroups.Add(this);

            // Validate Parameters
            foreach (var parm in this.ParameterList)
            {
                // NOTE: This will fix and show bad unit problems that can sometimes occur
                parm.ParmUnit = parm.ParmUnit;
            }
        }

        #region IHasName Members

        /// <summary>
        /// Name (pull from description)
        /// </summary>
        public string Name
        {
            // Name has no storage of its own: it reads and writes Description, so renaming a group
            // changes its description.
            get { return this.Description; }
            set { Description = value; }
        }

        #endregion
    }
}
