namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// The suite's data grid: the WinForms grid under the suite's namespace, where its designers
/// look for it.
/// </summary>
public class DataGridView : System.Windows.Forms.DataGridView
{
}
