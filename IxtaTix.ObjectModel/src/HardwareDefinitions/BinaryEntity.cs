using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
	public class BinaryEntity : EntityBase
	{
		/// <summary>
		/// BinaryEntity ObjectClass
		/// This string is used to identify the type of the message initially
		/// This is returned in the BinaryProperty.ObjectClass;
		/// </summary>
		/// <remarks>
		/// 
		/// WARNING: 
		/// This string should NEVER EVER change. If it does you WILL break deserialization!!!
		/// </remarks>
		public static readonly EntityClass BinaryItemClass = new EntityClass(
			"BinaryEntity"
		);


		/// <summary>
		/// Declared with new, so this key hides any inherited member of the same name. BinaryData
		/// below reads and writes only through this key.
		/// </summary>
		public static readonly new EntityProperty BinaryDataProperty = new EntityProperty( 102, "BinaryData" );

		public byte[] BinaryData
		{
			get
			{
				return GetValue<byte[]>(BinaryDataProperty);
			}
			set
			{
				SetValue( BinaryDataProperty, value, false );
			}
		}
	}
}
