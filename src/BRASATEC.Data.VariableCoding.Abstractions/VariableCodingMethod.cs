namespace BRASATEC.Data.VariableCoding.Abstractions
{
    /// <summary>
    /// How the levels of a categorical attribute are coded; Effect and Effects are one method.
    /// </summary>
    public enum VariableCodingMethod
    {
        Effects = 0,
        Effect = Effects,
        Dummy = 1,
    }

    public enum VariableDataType
    {
        Integer,
        Decimal,
    }
}
