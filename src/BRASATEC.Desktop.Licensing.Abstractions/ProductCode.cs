/*
 * Product identifiers for licensing. Each member's Description attribute holds a short code that
 * differs from its name, for example Cbc has CBCWEBS. Code that compares against these codes must
 * read the attribute, because ToString returns the member name. Renaming a member leaves its code
 * unchanged, but editing a Description changes the code.
 */
using System.ComponentModel;

namespace BRASATEC.Desktop.Licensing.Abstractions
{
    public enum ProductCode
    {
        [Description("ACAWEBS")]
        Aca,
        [Description("ACAHBS")]
        AcaHb,
        [Description("ACBCWEBS")]
        Acbc,
        [Description("CBCWEBS")]
        Cbc,
        [Description("CBCEBS")]
        CbcEb,
        [Description("CBCHBS")]
        CbcHb,
        [Description("LCLS")]
        CbcLatentClass,
        [Description("CCEAS")]
        Ccea,
        /// <summary>
        /// ChoiceSimulator and ChoiceSimulatorClientSimBuilder are separate products with codes of
        /// their own. All sixteen codes differ, so a code maps back to a single member.
        /// </summary>
        [Description("SIMS")]
        ChoiceSimulator,
        [Description("CLIENTSIMBLDRS")]
        ChoiceSimulatorClientSimBuilder,
        [Description("CIWWEBS")]
        Ciw,
        [Description("CVAWEBS")]
        Cva,
        [Description("CVAHBS")]
        CvaHb,
        [Description("HBREGS")]
        HbReg,
        [Description("MXDWEBS")]
        MaxDiff,
        [Description("MBCS")]
        Mbc
    }
}
