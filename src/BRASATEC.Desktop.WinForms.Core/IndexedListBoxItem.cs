namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// IndexedListBoxItem
/// Use this data structure to store an item in the non-source Items collection that will allow
/// you to recover the index of the item in the source datatable or set the index in the 
/// datatable easily if user changes the item selection in the listbox.
/// </summary>
public class IndexedListBoxItem
{
	public string Label { get; set; }
	/// <summary>
	/// Index is whatever the caller stores. Nothing here checks it against the source table.
	/// </summary>
	public int Index { get; set; }

	/// <summary>
	/// The list box shows ToString, so Label is the visible text.
	/// </summary>
	public override string ToString()
	{
		return Label;
	}
}
