using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Defines a search result in the pdf document
    /// </summary>
    public class PdfSearchResult : EntityBase
    {
        /// <summary>
        /// This is one row of PdfSearchResults. It holds one page and the number of hits on it.
        /// </summary>
        public static readonly EntityClass PdfSearchResultClass = new(PdfApplication.PdfSearchResultType);

        public int Page { get => GetValue<int>(PageProperty); set => SetValue(PageProperty, value); }
        public int HitCount { get => GetValue<int>(HitCountProperty); set => SetValue(HitCountProperty, value); }

        // Define entity properties here using the ID range 100 .. 199, max 255 props
        public static readonly EntityProperty PageProperty = new(100, "Page");
        /// <summary>
        /// The property IDs have to stay within 100 to 199 and must not collide. They identify the
        /// stored values.
        /// </summary>
        public static readonly EntityProperty HitCountProperty = new(101, "HitCount");

        /// <summary>
        /// Constructor
        /// </summary>
        public PdfSearchResult() : base()
        {
        }

    }
}
