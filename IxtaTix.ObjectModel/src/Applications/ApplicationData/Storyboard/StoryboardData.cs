/*
 * Holds an application's Storyboard settings: the project and executable paths, the startup
 * argument string and a collection of StoryboardEvent entities, each stored through the entity
 * property system under ids 100 to 103. The constructor seeds an empty event collection and the
 * default arguments, which RestoreDefaultStartupArguments can reapply later. Validation checks the
 * paths and arguments only when a project location is set, and always passes the same item
 * collection to every event's own validation.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard
{
	public class StoryboardData : ApplicationDataBase
	{
		#region Entity Class Descriptors

		public static readonly EntityClass StoryboardDataClass = new EntityClass("StoryboardData");

		/// <summary>
		/// The numeric ids identify each property within this entity class; the two path properties
		/// name their serializer formats explicitly, while the events and arguments use the
		/// EntityProperty default.
		/// </summary>
		public static readonly EntityProperty StoryboardEventsProperty =
			new EntityProperty(100, "StoryboardEvents");

		public static readonly EntityProperty StoryboardProjectLocationProperty =
			new EntityProperty(101, "StoryboardProjectLocation", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		public static readonly EntityProperty StoryboardExeLocationProperty =
			new EntityProperty(102, "StoryboardExeLocation", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		public static readonly EntityProperty StoryboardStartupArgumentsProperty =
			new EntityProperty(103, "StoryboardStartupArguments");   
	   
		#endregion

		#region Default Values

		/// <summary>
		/// Applied by the constructor and by RestoreDefaultStartupArguments; it holds no channel
		/// setting, which OnValidate would reject.
		/// </summary>
		private static readonly string DefaultStartupArguments = "-orender_mgr,clipmode=scissor,zorder=2 -ogreio,queue";

		#endregion

		#region Public Properties

		public EntityCollection<StoryboardEvent> StoryboardEvents
		{
			get { return this.GetValue<EntityCollection<StoryboardEvent>>(StoryboardEventsProperty); }
			// The collection is created once in the constructor, so callers change its contents
			// rather than replace it.
			private set { this.SetValue(StoryboardEventsProperty, value); }
		}

		public String StoryboardProjectLocation
		{
			get { return this.GetValue<string>(StoryboardProjectLocationProperty); }
			set { this.SetValue(StoryboardProjectLocationProperty, value); }
		}

		public String StoryboardExeLocation
		{
			get { return this.GetValue<string>(StoryboardExeLocationProperty); }
			set { this.SetValue(StoryboardExeLocationProperty, value); }
		}

		public String StoryboardStartupArguments
		{
			get { return this.GetValue<String>(StoryboardStartupArgumentsProperty); }
			set { this.SetValue(StoryboardStartupArgumentsProperty, value); }
		}
	   
		#endregion

		public StoryboardData()
		{
			this.StoryboardEvents = new EntityCollection<StoryboardEvent>();
			this.StoryboardStartupArguments = DefaultStartupArguments;
		}

		/// <summary>
		/// The new StoryboardSync receives the project location as it is at the moment of this
		/// call, together with this object.
		/// </summary>
		public StoryboardSync StartStoryboardSync()
		{
			return new StoryboardSync(this.StoryboardProjectLocation, this);
		}

		protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
		{
			Framework.Utility.Arg.ValidateNotNull("ValidationItemCollection", validationItems);

			base.OnValidate(validationItems);

			// Path and argument rules apply only once a project location is set; with none, an
			// empty executable path is accepted and only the events are checked.
			if (!string.IsNullOrEmpty(this.StoryboardProjectLocation))
			{
				if (string.IsNullOrEmpty(this.StoryboardExeLocation))
				{
					validationItems.Add(new ValidationError("Storyboard executable cannot be null.", "Storyboard",
															ErrorLevel.Error, this));
				}
				else if (!this.StoryboardExeLocation.Contains("Crank Storyboard") || !this.StoryboardExeLocation.EndsWith("exe"))
				{
					// Reached only for a non-empty path that lacks the fixed marker text or does
					// not end in "exe"; both string checks are case-sensitive.
					validationItems.Add(new ValidationError("Storyboard executable has not been found.  Invalid path is " + this.StoryboardExeLocation + ". ", "Storyboard",
															ErrorLevel.Error, this));                    
				}

				// Checked independently of the executable errors, so an executable error and a
				// project error can both be reported in one pass.
				if (!this.StoryboardProjectLocation.EndsWith("gde"))
				{
					validationItems.Add(new ValidationError("Storyboard project " + this.StoryboardProjectLocation + " is not valid.", "Storyboard",
															ErrorLevel.Error, this)); 
				}

				// Lower-casing first makes the match case-insensitive, so "Channel=" or "CHANNEL="
				// is rejected just like "channel=".
				if (this.StoryboardStartupArguments.ToLowerInvariant().Contains("channel="))
				{
					validationItems.Add(new ValidationError("Default SBIO channel of \"IxtaTixToStoryboard\" cannot be changed.", "Storyboard",
															ErrorLevel.Error, this));   
				}
			}

			// Events add their errors to the same collection even when no project location is set.
			foreach (StoryboardEvent storyboardEvent in this.StoryboardEvents)
			{
				storyboardEvent.Validate(validationItems);
			}
		}

		public void RestoreDefaultStartupArguments()
		{
			this.StoryboardStartupArguments = DefaultStartupArguments;
		}
	}
}
