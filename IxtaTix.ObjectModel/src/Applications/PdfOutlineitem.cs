/*
 * Describes one entry of a PDF outline as an entity with six properties: a level, three integer
 * ids, a page number and a title. Each CLR property reads and writes its value through the base
 * GetValue and SetValue with its matching EntityProperty. The class name is the PdfOutlineItem
 * type string that PdfApplication registers.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class PdfOutlineItem : EntityBase
    {
        public static readonly EntityClass PdfOutlineItemClass = new(PdfApplication.PdfOutlineItemType);

        /// <summary>
        /// These accessors can sit above the static property fields because static fields are
        /// initialised with the type, before any getter runs.
        /// </summary>
        public int Level { get => GetValue<int>(LevelProperty); set => SetValue(LevelProperty, value); }
        public int Id { get => GetValue<int>(IdProperty); set => SetValue(IdProperty, value); }
        public int ParentId { get => GetValue<int>(ParentIdProperty); set => SetValue(ParentIdProperty, value); }
        public int FirstChildId { get => GetValue<int>(FirstChildIdProperty); set => SetValue(FirstChildIdProperty, value); }
        public int Page { get => GetValue<int>(PageProperty); set => SetValue(PageProperty, value); }
        public string Title { get => GetValue<string>(TitleProperty); set => SetValue(TitleProperty, value); }

        // Define entity properties here using the ID range 100 .. 199, max 255 props
        public static readonly EntityProperty LevelProperty = new(100, "Level");
        public static readonly EntityProperty IdProperty = new(101, "Id");
        public static readonly EntityProperty ParentIdProperty = new(102, "ParentId");
        public static readonly EntityProperty FirstChildIdProperty = new(103, "FirstChildId");
        public static readonly EntityProperty PageProperty = new(104, "Page");
        /// <summary>
        /// Title is the only property given a FixedSizeProperty, set to 64.
        /// </summary>
        public static readonly EntityProperty TitleProperty = new(105, "Title"){ FixedSizeProperty = 64 };

        /// <summary>
        /// Constructor
        /// </summary>
        public PdfOutlineItem() : base()
        {
        }

    }
}
