namespace IxtaTix.ObjectModel.Framework
{

	/// <summary>
	/// This class represents an empty entity in the system that cannot be deserialized. The purpose for creating
	/// the entity is that it can be returned to the outside user and they can then use it as a place holder for
	/// data and other objects. So, in essence it's an Entity just for storing data... not being deserialized.
	/// </summary>
	/// <remarks>
	/// The parenting system is very tricky to use when messages are deserialized. When a message is being
	/// deserialized the messages are created and then the associations are recorded after the fact. This causes
	/// issues with the Message.Parent property and how it works. The parent property does not relate to the message/set
	/// hierarchy that exists. Instead it is a way to relate a property or nested message to a containing message. I would suggest
	/// always using the messages to store associations during deserialization and the parent property should only be used when
	/// you have to get a parent item due to part of the code not knowing about it's relation to the container other than through
	/// the parent property.
	/// </remarks>
	public class EmptyEntity:EntityBase
	{
		/// <summary>
		/// EmptyEntity ObjectClass
		/// This string is used to identify the type of the message initially
		/// This is returned in the PropertyBase.ObjectClass;
		/// </summary>
		/// <remarks>
		/// 
		/// WARNING: 
		/// This string should NEVER EVER change. If it does you WILL break deserialization!!!
		/// </remarks>
		public static readonly EntityClass EmptyEntityClass = new EntityClass( "EmptyEntity" );
	}
}
