/*
 * One grid row: a check flag, its display text, and the object it stands for.
 */
namespace IxtaTix.WindowsClient.Framework
{
    public class MultiSelectionItem
    {
        public bool Checked { get; set; }
        public string? Item { get; set; }
        public object? ItemValue { get; set; }
    }
}
