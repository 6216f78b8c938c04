/*
 * Protobuf-net contracts for the install service: the message id enum plus the request, progress,
 * completion and log payloads. Each class implements IExtensible, so fields it doesn't declare
 * survive a round trip. Its strings default to empty, so a missing field reads as an empty string
 * rather than null. The ProtoMember numbers and names form the wire contract, and changing them
 * breaks compatibility with peers built from the matching proto definition.
 */
using System.ComponentModel;
using Ahsoka.Installer;
using ProtoBuf;

namespace Ahsoka.Services.Install
{
	// Messages that the Install Service sends to the client

	[ProtoContract()]
	public class InstallMessageTypes : IExtensible
    {
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		[ProtoContract()]
		public enum Ids
		{
			[ProtoEnum(Name = @"NONE")]
			None = 0,
			/// <summary>
			/// Request id; InstallServiceMessages pairs it with InstallPackageRequest and an
			/// InstallCompleteInfo reply.
			/// </summary>
			[ProtoEnum(Name = @"INSTALL_PACKAGE")]
			InstallPackage = 1,
			/// <summary>
			/// Notification id whose payload is InstallProgressInfo.
			/// </summary>
			[ProtoEnum(Name = @"INSTALL_PROGRESS")]
			InstallProgress = 2,
			/// <summary>
			/// Notification id whose payload is InstallLogInfo.
			/// </summary>
			[ProtoEnum(Name = @"INSTALL_LOG")]
			InstallLog = 4,
		}
	}

	[ProtoContract()]
	public class InstallPackageRequest : IExtensible
	{
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
	
		/// <summary>
		/// Because DefaultValue matches the initializer, protobuf-net leaves an empty path off the
		/// wire and it reads back as empty.
		/// </summary>
		[ProtoMember(1, Name = @"install_package_path")]
		[DefaultValue("")]
		public string InstallPackagePath { get; set; } = "";

		[ProtoMember(2, Name = @"install_pass_key")]
		[DefaultValue("")]
		public string InstallPassKey { get; set; } = "";

	}
	[ProtoContract()]
	public class PackageProgressInfo : IExtensible
	{
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		
		[ProtoMember(2, Name = @"message")]
		[DefaultValue("")]
		public string Message { get; set; } = "";

	}

	[ProtoContract()]
	public class PackageCompleteInfo : IExtensible
	{
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		
		[ProtoMember(2, Name = @"message")]
		[DefaultValue("")]
		public string Message { get; set; } = "";

	}

	[ProtoContract()]
	public class InstallProgressInfo : IExtensible
	{
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

		/// <summary>
		/// Int and bool members carry no DefaultValue attribute; protobuf-net treats 0 and false as
		/// their implicit defaults.
		/// </summary>
		[ProtoMember(1, Name = @"percent_complete")]
		public int PercentComplete { get; set; }

		[ProtoMember(2, Name = @"message")]
		[DefaultValue("")]
		public string Message { get; set; } = "";

		[ProtoMember(3, Name = @"update_percent_only")]
		public bool UpdatePercentOnly { get; set; }

	}
	[ProtoContract()]
	public class InstallCompleteInfo : IExtensible
    {
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

		/// <summary>
		/// The InstallResult enum travels as its numeric value under field 1.
		/// </summary>
		[ProtoMember(1, Name = @"result")]
		public InstallResult Result { get; set; }

		[ProtoMember(2, Name = @"message")]
		[DefaultValue("")]
		public string Message { get; set; } = "";
	}
	[ProtoContract()]
	public class InstallLogInfo : IExtensible
	{
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

		[ProtoMember(1, Name = @"log_message_type")]
		public LogMessageType LogMessageType { get; set; }

		/// <summary>
		/// This Name lacks the verbatim prefix used elsewhere, which yields the same string because
		/// it contains no escapes.
		/// </summary>
		[ProtoMember(2, Name = "log_message")]
		[DefaultValue("")]
		public string LogMessage { get; set; } = "";
	}
}
