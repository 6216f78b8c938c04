/*
 * DigitalVideoAppResolution holds a video resolution as two integers in the entity store, with a
 * default of 1920 by 1080. Its descriptors give each value a label, a group, help text and a range
 * for editing.
 */
namespace IxtaTix.ObjectModel.Applications
{
    #region Using Directives
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Programming;
    #endregion

    /// <summary>
    /// The Digital Video Application resolution.
    /// </summary>
    public class DigitalVideoAppResolution: ApplicationDataBase
    {

        #region Properties

        /// <summary>
        /// Gets or sets the resolution width
        /// </summary>
        public int Width
        {
            get
            {
                return GetValue<int>(WidthProperty);
            }
            set
            {
                SetValue(WidthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the resolution height
        /// </summary>
        public int Height
        {
            get
            {
                return GetValue<int>(HeightProperty);
            }
            set
            {
                SetValue(HeightProperty, value);
            }
        }

        /// <summary>
        /// Default constructor; inits properties.
        /// </summary>
        public DigitalVideoAppResolution()
        {
            // Both defaults fall inside the descriptor ranges, since 1920 ≤ 2304 and 1080 ≤ 1296.
            // The constructor assigns through the setters, so the defaults go into the entity
            // store the same way as any later edit.
            this.Width = 1920;
            this.Height = 1080;
        }

        /// <summary>
        /// The digital video resolution class.
        /// </summary>
        public static readonly EntityClass DigitalVideoAppResolutionClass
            = new EntityClass(nameof(DigitalVideoAppResolution));
        /// <summary>
        /// The range 0 to 2304 is metadata on the descriptor. The Width setter passes the value
        /// straight to SetValue and makes no comparison of its own.
        /// </summary>
        public static readonly EntityProperty WidthProperty = new EntityProperty(
            100,
             nameof(Width))
        {
            DisplayOrdinal = 0,
            Label = "Width",
            Group = "Resolution Data",
            MinValue = 0,
            MaxValue = 2304,
            HelpText = "Resolution Width in Pixels"
        };
        /// <summary>
        /// Height ranges from 0 to 1296. The maximum of 2304 by 1296 has the same 16:9 shape as the
        /// 1920 by 1080 default.
        /// </summary>
        public static readonly EntityProperty HeightProperty = new EntityProperty(
            101,
             nameof(Height))
        {
            DisplayOrdinal = 1,
            Label = "Height",
            Group = "Resolution Data",
            MinValue = 0,
            MaxValue = 1296,
            HelpText = "Resolution Height in Pixels"
        };

        #endregion
    }
}
