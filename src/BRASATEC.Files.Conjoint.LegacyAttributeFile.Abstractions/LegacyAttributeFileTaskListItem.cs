/*
 * Pairs a task's display label with whether that task is random or fixed.
 */
namespace BRASATEC.Files.Conjoint.LegacyAttributeFile.Abstractions
{
    public class LegacyAttributeFileTaskListItem
    {
        public string TaskLabel { get; set; }
        public LegacyAttributeFileTaskListItemType TaskType { get; set; }
    }
}
