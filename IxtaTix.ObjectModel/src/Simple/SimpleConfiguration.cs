/*
 * Defines protobuf-net contracts for a configuration record. SimpleConfiguration holds name,
 * version, identifier and signature fields, an optional LogoInformation, and four lists of small
 * entries (VariableValue, MenuItem, ContainerValue, StringValue), each pairing a GuidAsString with
 * one value. Serialization walks SimpleConfiguration's members by tag and recurses into the nested
 * contracts. Every class implements IExtensible, so fields with tags it does not declare are kept
 * when read and written back out. The classes hold no logic beyond field access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;


namespace IxtaTix.ObjectModel.Simple
{
    /// <summary>
    /// Marked both [Serializable] and [ProtoContract], so the type can go through .NET runtime
    /// serialization or protobuf-net; the protobuf wire form depends only on the ProtoMember tags.
    /// </summary>
    [Serializable]
    [ProtoContract(Name="SimpleConfiguration")]
    public class SimpleConfiguration : IExtensible
    {
        /// <summary>
        /// String fields start as empty strings, matching their [DefaultValue("")]. A new object
        /// therefore reports them as default, and protobuf-net leaves them out of the output.
        /// </summary>
        private string _BaselineConfigurationName = "";
        private string _SavedWithVersion = "";
        private string _ConfigurationIdentifier = "";
        /// <summary>
        /// Has no initializer, so the signature stays null until set, matching
        /// [DefaultValue(null)].
        /// </summary>
        private byte[] _ConfigurationSignature;
        private string _ConfigurationName = "";
        private string _ConfigurationDescription = "";
        private string _ConfigurationTitle = "";
        private LogoInformation _LogoInformation;
        /// <summary>
        /// The lists are readonly and created here, so they are never null; callers fill them
        /// through the getters.
        /// </summary>
        private readonly List<VariableValue> _Variables = new List<VariableValue>();
        private readonly List<MenuItem> _MenuItems = new List<MenuItem>();
        private readonly List<ContainerValue> _ContainerValues = new List<ContainerValue>();
        private readonly List<StringValue> _StringValues = new List<StringValue>();

        /// <summary>
        /// Tag numbers, not property names, identify fields on the wire. Changing or reusing a tag
        /// breaks reading of data written earlier.
        /// </summary>
        [ProtoMember(1, IsRequired=false, Name="BaselineConfigurationName", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string BaselineConfigurationName
        {
            get { return this._BaselineConfigurationName; }
            set { this._BaselineConfigurationName = value; }
        }
        [ProtoMember(2, IsRequired=false, Name="SavedWithVersion", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string SavedWithVersion
        {
            get { return this._SavedWithVersion; }
            set { this._SavedWithVersion = value; }
        }
        [ProtoMember(3, IsRequired=false, Name="ConfigurationIdentifier", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationIdentifier
        {
            get { return this._ConfigurationIdentifier; }
            set { this._ConfigurationIdentifier = value; }
        }

        /// <summary>
        /// Stored as raw bytes; nothing in this class computes or checks the signature.
        /// </summary>
        [ProtoMember(4, IsRequired=false, Name="ConfigurationSignature", DataFormat=DataFormat.Default)]
        [DefaultValue(null)]
        public byte[] ConfigurationSignature
        {
            get { return this._ConfigurationSignature; }
            set { this._ConfigurationSignature = value; }
        }

        [ProtoMember(5, IsRequired=false, Name="ConfigurationName", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationName
        {
            get { return this._ConfigurationName; }
            set { this._ConfigurationName = value; }
        }
        [ProtoMember(6, IsRequired=false, Name="ConfigurationDescription", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationDescription
        {
            get { return this._ConfigurationDescription; }
            set { this._ConfigurationDescription = value; }
        }
        [ProtoMember(7, IsRequired=false, Name="ConfigurationTitle", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string ConfigurationTitle
        {
            get { return this._ConfigurationTitle; }
            set { this._ConfigurationTitle = value; }
        }

        /// <summary>
        /// Tags jump from 7 to 101. Protobuf only needs tags to be unique within the message, so
        /// the gap is allowed, but the numbers must stay as they are.
        /// </summary>
        [ProtoMember(101, IsRequired=false, Name="LogoInformation", DataFormat=DataFormat.Default)]
        [DefaultValue(null)]
        public LogoInformation LogoInformation
        {
            get { return this._LogoInformation; }
            set { this._LogoInformation = value; }
        }
        /// <summary>
        /// There is no setter, so protobuf-net adds each decoded entry to this existing list.
        /// Deserializing into an object that already has items appends to them rather than
        /// replacing them.
        /// </summary>
        [ProtoMember(102, Name="Variables", DataFormat=DataFormat.Default)]
        public List<VariableValue> Variables
        {
            get { return this._Variables; }
        }

        /// <summary>
        /// Uses the same append-into-existing-list pattern as Variables; entries keep the order in
        /// which they were read or added.
        /// </summary>
        [ProtoMember(103, Name="MenuItems", DataFormat=DataFormat.Default)]
        public List<MenuItem> MenuItems
        {
            get { return this._MenuItems; }
        }

        [ProtoMember(104, Name="ContainerValues", DataFormat=DataFormat.Default)]
        public List<ContainerValue> ContainerValues
        {
            get { return this._ContainerValues; }
        }

        [ProtoMember(105, Name="StringValues", DataFormat=DataFormat.Default)]
        public List<StringValue> StringValues
        {
            get { return this._StringValues; }
        }

        /// <summary>
        /// Holds fields whose tags this class does not declare. The explicit interface
        /// implementation keeps it off the public surface.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Returns the stored extension, creating it only when createIfMissing is true; with false
        /// and nothing stored, the result is null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// One numeric value keyed by GuidAsString. With a default of 0, a zero Value is not written
    /// and reads back as 0 when absent.
    /// </summary>
    [Serializable]
    [ProtoContract(Name="VariableValue")]
    public class VariableValue : IExtensible
    {
        private string _GuidAsString = "";
        private double _Value = new double();
        [ProtoMember(1, IsRequired=false, Name="GuidAsString", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string GuidAsString
        {
            get { return this._GuidAsString; }
            set { this._GuidAsString = value; }
        }

        [ProtoMember(2, IsRequired=false, Name="Value", DataFormat=DataFormat.TwosComplement)]
        [DefaultValue(0d)]
        public double Value
        {
            get { return this._Value; }
            set { this._Value = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Pairs a GuidAsString with an integer SecurityValue; nothing here interprets the number.
    /// </summary>
    [Serializable]
    [ProtoContract(Name="MenuItem")]
    public class MenuItem : IExtensible
    {
        private string _GuidAsString = "";
        private int _SecurityValue = new int();
        [ProtoMember(1, IsRequired=false, Name="GuidAsString", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string GuidAsString
        {
            get { return this._GuidAsString; }
            set { this._GuidAsString = value; }
        }

        /// <summary>
        /// TwosComplement writes the int as a plain varint, so a negative value takes ten bytes;
        /// new int() in the attribute is simply 0.
        /// </summary>
        [ProtoMember(2, IsRequired=false, Name="SecurityValue", DataFormat=DataFormat.TwosComplement)]
        [DefaultValue(new int())]
        public int SecurityValue
        {
            get { return this._SecurityValue; }
            set { this._SecurityValue = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Holds a logo's position and image. SimpleConfiguration holds at most one, and it stays null
    /// unless set.
    /// </summary>
    [Serializable]
    [ProtoContract(Name="LogoInformation")]
    public class LogoInformation : IExtensible
    {
        private int _LogoX = new int();
        private int _LogoY = new int();
        /// <summary>
        /// Raw image bytes with no format check here; null is the default and is left out of the
        /// output.
        /// </summary>
        private byte[] _LogoImage;
        [ProtoMember(1, IsRequired=false, Name="LogoX", DataFormat=DataFormat.TwosComplement)]
        [DefaultValue(new int())]
        public int LogoX
        {
            get { return this._LogoX; }
            set { this._LogoX = value; }
        }
        [ProtoMember(2, IsRequired=false, Name="LogoY", DataFormat=DataFormat.TwosComplement)]
        [DefaultValue(new int())]
        public int LogoY
        {
            get { return this._LogoY; }
            set { this._LogoY = value; }
        }
        [ProtoMember(3, IsRequired=false, Name="LogoImage", DataFormat=DataFormat.Default)]
        [DefaultValue(null)]
        public byte[] LogoImage
        {
            get { return this._LogoImage; }
            set { this._LogoImage = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Pairs a GuidAsString with a ContainerKey string; both default to empty.
    /// </summary>
    [Serializable]
    [ProtoContract(Name="ContainerValue")]
    public class ContainerValue : IExtensible
    {
        private string _GuidAsString = "";
        private string _ContainerKey = "";
        [ProtoMember(1, IsRequired=false, Name="GuidAsString", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string GuidAsString
        {
            get { return this._GuidAsString; }
            set { this._GuidAsString = value; }
        }
        [ProtoMember(2, IsRequired=false, Name="ContainerKey", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string ContainerKey
        {
            get { return this._ContainerKey; }
            set { this._ContainerKey = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The string counterpart of VariableValue: same tag layout, with tag 2 holding text instead of
    /// a double.
    /// </summary>
    [Serializable]
    [ProtoContract(Name="StringValue")]
    public class StringValue : IExtensible
    {
        private string _GuidAsString = "";
        private string _Value = "";
        [ProtoMember(1, IsRequired=false, Name="GuidAsString", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string GuidAsString
        {
            get { return this._GuidAsString; }
            set { this._GuidAsString = value; }
        }
        [ProtoMember(2, IsRequired=false, Name="Value", DataFormat=DataFormat.Default)]
        [DefaultValue("")]
        public string Value
        {
            get { return this._Value; }
            set { this._Value = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
