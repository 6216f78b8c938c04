using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// This object identifies the location and type of a button on a keyboard.
    /// XPosition and YPosition are used to determine where the button should be drawn. KeyData is the value placed in the edit string when the button is pressed, the format is defined by the KeyType of the button.
    /// </summary>
    public class KeyboardButton : EntityBase, IComparable
    {
        #region Entity Class and Properties

        /// <summary>
        /// The Class
        /// </summary>
        public static readonly EntityClass KeyboardButtonClass = new EntityClass("KeyboardButton");

        /// <summary>
        /// X position in pixels
        /// </summary>
        public static readonly EntityProperty XPositionProperty = new EntityProperty(100, "XPosition", "X Position", "Location") { HelpText = "X Position. Origin is bottom left.", MinValue = -9999M, MaxValue = 9999M };
        /// <summary>
        /// Y position in pixels
        /// </summary>
        public static readonly EntityProperty YPositionProperty = new EntityProperty(101, "YPosition", "Y Position", "Location") { HelpText = "Y Position. Origin is bottom left.", MinValue = -9999M, MaxValue = 9999M };
        /// <summary>
        /// Width in pixels
        /// </summary>
        public static readonly EntityProperty WidthProperty = new EntityProperty(102, "Width", "Width", "Size") { HelpText = "Width of the button in pixels.", MinValue = 0M, MaxValue = 9999M };
        /// <summary>
        /// Height in pixels
        /// </summary>
        public static readonly EntityProperty HeightProperty = new EntityProperty(103, "Height", "Height", "Size") { HelpText = "Height of the button in pixels.", MinValue = 0M, MaxValue = 9999M };
        /// <summary>
        /// Type of Button
        /// </summary>
        public static readonly EntityProperty KeyTypeProperty = new EntityProperty(104, "KeyType", "Key Type", "Keys") { HelpText = "Type/function of the button.", DisplayOrdinal = 0 };
        /// <summary>
        /// KeyData when button is a Character
        /// </summary>
        public static readonly KeyboardCharacterProperty KeyDataProperty = new KeyboardCharacterProperty(105, "KeyData") { DisplayOrdinal = 1, Label = "Key Data", Group = "Keys", EditMask = "c", HelpText = "Character printed by the button", ThrowsOnCacheMiss = false };//this property is used for characters, swapping keyboards
        /// <summary>
        /// The row of buttons the key belongs to
        /// </summary>
        public static readonly EntityProperty RowProperty = new EntityProperty(106, "Row", "Row", "Location");
        #endregion

        /// <summary>
        /// X position in pixels from the left of the image
        /// </summary>
        public int XPosition
        {
            get { return GetValue<int>(XPositionProperty); }
            set { SetValue(XPositionProperty, value); }
        }

        /// <summary>
        /// Y position in pixels from the bottom of the image
        /// </summary>
        public int YPosition
        {
            get { return GetValue<int>(YPositionProperty); }
            set { SetValue(YPositionProperty, value); }
        }

        /// <summary>
        /// Y position in the user interface (DOF)
        /// </summary>
        public int YPositionUI
        {
            // Converts between the stored bottom-left-origin Y and a top-left-origin Y for the
            // designer UI. Example: image height 480, button height 40, UI Y of 0 stores Y = 480 -
            // (0 + 40) = 440. Throws if the parent is not a Keyboard.
            set { SetValue(YPositionProperty, (Parent as Keyboard).ImageInstance.Height - (value + Height)); }
            // Returns the distance from the top of the image to the top edge of the button, so
            // buttons sort top to bottom by this value.
            get { return ((Parent as Keyboard).ImageInstance.Height) - (GetValue<int>(YPositionProperty) + Height); }
        }

        /// <summary>
        /// Width of the button in pixels
        /// </summary>
        public int Width
        {
            get { return GetValue<int>(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        /// <summary>
        /// Height of the button in pixels
        /// </summary>
        public int Height
        {
            get { return GetValue<int>(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// Type of key (Character, Backspace, Accept, Cancel, Clear or SwapKeyboard) [Defaults to Character]
        /// </summary>
        public KeyType KeyType
        {
            get { return GetValue<KeyType>(KeyTypeProperty); }
            set { SetValue(KeyTypeProperty, value); }
        }

        /// <summary>
        /// Character the button produces when it's a character button, or the guid of the keyboard you want to swap to when this is a SwapKeyboard button
        /// </summary>
        public string KeyData
        {
            get { return GetValue<string>(KeyDataProperty); }
            set { SetValue(KeyDataProperty, value); }
        }

        /// <summary>
        /// Key's Row Number   
        /// </summary>
        public int Row
        {
            get { return GetValue<int>(RowProperty); }
            set { SetValue(RowProperty, value); }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardButton"/>, you probably don't need to call this constructor. This class is used within <see cref="Keyboard"/>
        /// </summary>
        public KeyboardButton() : base()
        {
            // Setting this runs NotifyPropertyChanged, which also sets KeyData to empty, so a new
            // button never starts with null key data.
            KeyType = IxtaTix.ObjectModel.GaugeInformation.KeyType.Character;
        }

        #region Overrides of EntityBase for expanded editing

        /// <summary>
        /// Called when a property is added to the list of editable properties
        /// </summary>
        /// <param name="info">the editing info for this property</param>
        /// <returns>true if the value is allowed to be edited</returns>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null) return false;
            if (info.PropertyName == KeyTypeProperty.PropertyName)
            {
                ConfigListItemCollection cpc = new ConfigListItemCollection();
                // Starts the drop-down from an empty list before the fixed key types are added in
                // alphabetical order by label.
                info.UpdateDropDownValues(cpc);//remove user disallowed entries from the combobox
                info.DropDownData.Add(new ConfigListItem("Accept", KeyType.Accept));
                info.DropDownData.Add(new ConfigListItem("Backspace", KeyType.Backspace));
                info.DropDownData.Add(new ConfigListItem("Cancel", KeyType.Cancel));
                info.DropDownData.Add(new ConfigListItem("Character", KeyType.Character));
                info.DropDownData.Add(new ConfigListItem("Clear", KeyType.Clear));
                info.DropDownData.Add(new ConfigListItem("Swap Keyboard", KeyType.SwapKeyboard));
                info.DropDownData.Add(new ConfigListItem("Single Space", KeyType.SingleSpace));
            }
            else if (info.PropertyName == RowProperty.PropertyName)//disallow user editing
            {
                // Row is derived from position by the keyboard, so it is kept out of the editor.
                return false;
            }
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Gets the editable properties, adding the keyboard selection used by swap keyboard buttons
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Entity framework requirements")]
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> result = base.GetEditableProperties();
            // Both lookups assume base returned entries for KeyType and KeyData; if either is
            // missing, pei or pek is null and the calls below throw.
            PropertyEditInfo pei = result.Find(x => x.PropertyName == KeyTypeProperty.PropertyName);
            PropertyEditInfo pek = result.Find(x => x.PropertyName == KeyDataProperty.PropertyName);
            //modify KeyData to hide it unless the button is of type Character
            pei.DependentProperties.Add(pek, KeyType.Character);
            //add an assignment property where the user picks the keyboard they want to swap to when they hit this button
            KeyboardData kd = ((Parent as Keyboard).Parent as KeyboardData);
            if (kd != null)
            {
                KeyDataPropertyInfo pi = new KeyDataPropertyInfo();
                result.Add(pi);
                pi.Button = this;
                pi.Ordinal = KeyDataProperty.DisplayOrdinal;
                pi.PropertyName = "Keyboard";
                pi.PropertyType = typeof(string);
                pi.PropertyLabel = "Key Data";
                pi.PropertyGroup = KeyDataProperty.Group;
                // The empty string entry lets the user pick no target, which matches the empty
                // KeyData set when the key type changes.
                ConfigListItemCollection cpc = new ConfigListItemCollection() { { "(None Selected)", string.Empty } };
                foreach (Keyboard k in kd.Keyboards)
                {
                    cpc.Add(k.Name, k.GuidAsString);
                }
                pi.UpdateDropDownValues(cpc);
                // Shows the keyboard selector only while the key type is SwapKeyboard, in the same
                // slot as KeyData.
                pei.DependentProperties.Add(pi, KeyType.SwapKeyboard);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Called by entity base when a property has changed
        /// </summary>
        /// <param name="entityProperty">The entity property.</param>
        /// <param name="value">The new value.</param>
        /// <param name="previousValue">The previous value.</param>
        /// <param name="reference">The reference.</param>
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            if (entityProperty == KeyTypeProperty)
            {//make sure KeyData is never null, makes the deserializer for the keydata sad
                // Any change of key type clears KeyData, so a character or keyboard guid from the
                // old type never carries over, and the value is never left null.
                KeyData = string.Empty;
            }
            else if (entityProperty == YPositionProperty || entityProperty == XPositionProperty || entityProperty == HeightProperty)
            {
                // Moving a button or changing its height can change which row it sits in, so the
                // parent keyboard recomputes row numbers. Width is left out because it does not
                // affect the row.
                var kb = Parent as Keyboard;
                if (kb != null) kb.UpdateRowNumbers();
            }
        }

        #region IComparable Members

        /// <summary>
        /// A comparer between key buttons, compares on their X and Y positions, not on their unique identifers
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // Ordering depends only on position. Two buttons at the same spot compare equal even
            // though they are different entities.
            return new KeyboardButtonComparer().Compare(this, obj as KeyboardButton);
        }
        #endregion
    }

    /// <summary>
    /// This class provides comparison for keyboard buttons
    /// </summary>
    public class KeyboardButtonComparer : IComparer<KeyboardButton>, System.Collections.IComparer
    {
        #region IComparer<KeyboardButton> Members

        ///<summary>
        ///Compares two keyboard buttons and returns a value indicating whether one is less than, equal to, or greater than the other
        ///</summary>
        ///<returns>
        ///A signed integer that indicates the relative positions with order higher up, from top to bottom, then left to right
        ///</returns>
        ///<param name="x">The first object to compare</param>
        ///<param name="y">The second object to compare</param>
        public int Compare(KeyboardButton x, KeyboardButton y)
        {
            // A null on either side counts as equal, so sorting a list that holds nulls does not
            // throw but gives an order that is not meaningful.
            if (x == null || y == null) return 0;//keys equal
            //the 0,0 is bottom left, so we need to reverse the input order, for a watchdog y = 480 so 0,0 isn't in the same place as x,y = 0,0
            if (x.YPositionUI < y.YPositionUI) return -1;
            else if (x.YPositionUI > y.YPositionUI) return 1;
            // Buttons on the same UI row are ordered left to right.
            if (x.XPosition < y.XPosition) return -1;
            else if (x.XPosition > y.XPosition) return 1;
            return 0;//keys equal
        }

        int System.Collections.IComparer.Compare(object x, object y) => Compare(x as KeyboardButton, y as KeyboardButton);
        #endregion
    }

    /// <summary>
    /// Property for setting key data for a button, used in the expanded editor.
    /// </summary>
    public class KeyDataPropertyInfo : PropertyEditInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyDataPropertyInfo"/> class.
        /// </summary>
        public KeyDataPropertyInfo() : base()
        {
            // The editor is tied to one Button instance, so it cannot edit several buttons at
            // once.
            SupportsMultiEdit = false;//we have to rebuild the view to make this work, don't support it
        }
        /// <summary>
        /// Defines the keyboard button that we're setting the keydata property on
        /// </summary>
        public KeyboardButton Button { get; set; }
        /// <summary>
        /// Gets/Sets the value of the property
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                if (Button != null) return Button.KeyData;
                return string.Empty;
            }
            set
            {
                // Throws InvalidCastException if the value is not a string or null.
                if (Button != null) Button.KeyData = (string)value;
            }
        }
    }

    /// <summary>
    /// Property used for setting key data for buttons, converts the key data as an int into a character, so that the "Character ID" field can be entered as a Character.
    /// </summary>
    public class KeyboardCharacterProperty : EntityPointerProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyboardCharacterProperty"/> class.
        /// </summary>
        /// <param name="ordinal"></param>
        /// <param name="propertyName"></param>
        public KeyboardCharacterProperty(int ordinal, string propertyName) : base(ordinal, propertyName)
        {
            // Serializers see this property as an int (a code point), even though the entity
            // stores a string.
            PropertyType = typeof(int);
        }

        /// <summary>
        /// Gets the value for this property
        /// </summary>
        /// <param name="entity">The entity upon which this property operates</param>
        /// <param name="serializer">The serializer that receives this value</param>
        /// <returns>the value of this property in a serializable format</returns>
        /// <exception cref="System.ArgumentNullException">is thrown if the serializer is null</exception>
        public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
        {
            if (serializer == null) throw new ArgumentNullException("serializer");
            // This format keeps the raw string, so the integer conversion below applies only to
            // the other serializers.
            if (serializer.Format == SerializerFormats.ConfigToolFormat) return base.GetValue(entity, serializer);
            KeyboardButton kbe = (KeyboardButton)entity;
            if (kbe.KeyType == KeyType.SwapKeyboard)
            {
                // SwapKeyboard buttons store the target keyboard guid string in KeyData, which is
                // written out as an object id.
                return GetObjectId(serializer, kbe.KeyData);
            }
            else if (kbe.KeyType == KeyType.Character)
            {
                if (!string.IsNullOrEmpty(kbe.KeyData) && kbe.KeyData.Length == 1)
                {//convert the character into an integer, since we allow full Unicode characters
                    // UTF-32 encodes one code point as four bytes, so reading them back as Int32
                    // gives the code point, e.g. "A" becomes 65. A single char that is half of a
                    // surrogate pair still has length 1 here.
                    return BitConverter.ToInt32(Encoding.UTF32.GetBytes(kbe.KeyData), 0);
                }
            }
            // Covers Character buttons with empty or multi-character data and every other key type
            // except SwapKeyboard, all of which serialize as 32.
            return 32;//spaces are null or 32
        }

        /// <summary>
        /// Sets the value of this property
        /// </summary>
        /// <param name="entity">The entity upon which this property operates</param>
        /// <param name="value">The value of this property in serializable format</param>
        /// <param name="serializer">The serializer that receives this value</param>
        /// <exception cref="System.ArgumentNullException">is thrown if the serializer is null</exception>
        public override void SetValue(EntityBase entity, object value, EntityDataSerializer serializer)
        {
            if (serializer == null) throw new ArgumentNullException("serializer");
            // The other formats read nothing back here, so KeyData is only restored from this
            // format.
            if (serializer.Format == SerializerFormats.ConfigToolFormat) base.SetValue(entity, value, serializer);
        }
    }
}
