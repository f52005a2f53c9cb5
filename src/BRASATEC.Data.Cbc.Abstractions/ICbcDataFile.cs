namespace BRASATEC.Data.Cbc.Abstractions
{
    /// <summary>
    /// A source of choice data read one respondent at a time.
    /// </summary>
    public interface ICbcDataFile
    {
        CbcChoiceTaskNoneOption NoneOption { get; }

        CbcRespondent ReadNextRespondent();

        void SeekToBegin();

        void Close();
    }

    public interface ICbcChoiceTaskListItem
    {
        bool IncludeTask { get; }
    }

    /// <summary>
    /// The tasks of a study by position, each saying whether it is included.
    /// </summary>
    public interface ICbcChoiceTaskListItemList
    {
        ICbcChoiceTaskListItem this[int index] { get; }
    }
}
