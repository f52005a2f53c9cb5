using System;

namespace BRASATEC.Shared.ReportGrid.Abstractions
{
    public enum ReportGridContentType
    {
        Default,
    }

    public enum ReportGridAlignment
    {
        Default,
        Center,
    }

    public enum ReportGridCellStyles
    {
        Default,
        BoldHeader,
    }

    [Flags]
    public enum ReportGridFontStyles
    {
        Default = 0,
    }
}
