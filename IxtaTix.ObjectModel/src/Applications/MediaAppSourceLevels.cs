/*
 * Holds the audio levels for one media source: a source index, a normal mixer level and a ducked
 * fade level, all as keyed entity properties. When the source property is edited, its dropdown is
 * built from the media application found in the current configuration, so the choices follow that
 * application's source list at edit time.
 */
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using System.Linq;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Describes a zonal audio source, which can have an alternate
    /// audio stream active (such as traffic) with volume decreased
    /// </summary>
    public class MediaAppSourceLevels : ApplicationDataBase
    {
        public static readonly EntityClass MediaAppSourceLevelsClass = new("MediaAppSourceLevels");

        public static readonly EntityProperty MediaSourceProperty = new(100, "MediaSource")
        {
            DisplayOrdinal = 0,
            Label = "Media Source",
            Group = "Source Levels",
        };
        /// <summary>
        /// Stored as a plain int. The dropdown offers -1, and every other value is a position among
        /// available sources rather than among all sources.
        /// </summary>
        public int MediaSource
        {
            get { return GetValue<int>(MediaSourceProperty); }
            set { SetValue(MediaSourceProperty, value); }
        }

        public static readonly EntityProperty MixerLevelProperty = new(101, "MixerLevel")
        {
            DisplayOrdinal = 1,
            Label = "Mixer Level",
            Group = "Source Levels",
            MinValue = 0,
            MaxValue = 100,
            HelpText = "Normal level."
        };
        public int MixerLevel
        {
            get { return GetValue<int>(MixerLevelProperty); }
            set { SetValue(MixerLevelProperty, value); }
        }

        public static readonly EntityProperty FadeLevelProperty = new(102, "FadeLevel")
        {
            DisplayOrdinal = 2,
            Label = "Fade Level",
            Group = "Source Levels",
            MinValue = 0,
            MaxValue = 100,
            HelpText = "Ducked level."
        };
        public int FadeLevel
        {
            get { return GetValue<int>(FadeLevelProperty); }
            set { SetValue(FadeLevelProperty, value); }
        }

        /// <summary>
        /// The source property is flagged with RefreshGridOnChange. If no application named after
        /// ApplicationTypes.MediaApp exists, the dropdown is left untouched and the base result is
        /// still returned.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info.PropertyName == MediaSourceProperty.PropertyName)
            {
                info.RefreshGridOnChange = true;

                var mediaApp = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.Name == ApplicationTypes.MediaApp.ToString());
                if (mediaApp is not null)
                {
                    // The "(SelectCurrentRow)" entry with value -1 always comes first, ahead of
                    // the source names.
                    ConfigListItemCollection options = new ConfigListItemCollection()
                    {
                        new ConfigListItem("(SelectCurrentRow)", -1),
                    };

                    var mediaAppData = mediaApp.ApplicationDataEntity as MediaAppData;
                    // sourceIndex advances only for available sources, so skipped sources leave no
                    // gaps. With A available, B unavailable and C available, A gets 0 and C gets
                    // 1.
                    var sourceIndex = 0;
                    foreach (var s in mediaAppData.MediaSources)
                    {
                        if (s.IsAvailable)
                        {
                            options.Add(new ConfigListItem(s.Name, sourceIndex++));
                        }
                    }

                    info.UpdateDropDownValues(options);
                }

            }

            return base.OnAddEditableProperty(info);
        }

        public MediaAppSourceLevels() : base()
        {

        }
    }
}
