namespace BRASATEC.Data.Cbc.Abstractions
{
    /// <summary>
    /// The none option of a choice file, by its code in the file header. Callers name the codes
    /// differently; each name stands for the same code.
    /// </summary>
    public enum CbcChoiceTaskNoneOption
    {
        NoOption = 0,
        NoNone = NoOption,
        NotPresent = NoOption,
        ImplicitNoOption = 1,
        None = ImplicitNoOption,
        Include = ImplicitNoOption,
        Present = ImplicitNoOption,
        DualResponseNoOption = 2,
        DualResponse = DualResponseNoOption,
        Dual = DualResponseNoOption,
    }

    public enum CbcChoiceTaskResponseType
    {
        Choice = 0,
        Discrete = Choice,
        Cbc = Choice,
        ConstantSum = 1,
        BestWorst = 2,
    }

    /// <summary>
    /// The answer to the dual-response none question; the file codes 0, 1 and 2 in that order.
    /// NotSet marks a task without one.
    /// </summary>
    public enum CbcDualNoneResponse
    {
        NotSet = 0,
        NoWouldBuy = 1,
        NotMyFirstChoice = NoWouldBuy,
        WouldChoose = NoWouldBuy,
        NoWouldNotBuy = 2,
        TieWithMyFirstChoice = NoWouldNotBuy,
        WouldNotChoose = NoWouldNotBuy,
        AlwaysChoose = 3,
        ProhibitedChoice = AlwaysChoose,
        Missing = AlwaysChoose,
    }
}
