using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// An item of a combo box that shows a text for a value, so that the combo's SelectedValue is
/// the value itself (an enum value shows its description).
/// </summary>
public class ComboBoxHelper<T>
{
    public T Value { get; }

    public string Text { get; }

    public ComboBoxHelper(T value)
    {
        Value = value;
        Text = value is Enum e ? e.ToDescription() : value?.ToString();
    }

    public override string ToString() => Text;

    /// <summary>
    /// Fills the combo with one item per value, bound so that SelectedValue gets and sets the value.
    /// </summary>
    public static void CreateHelpers(ref ComboBox combo, IEnumerable<T> values)
    {
        combo.DisplayMember = nameof(Text);
        combo.ValueMember = nameof(Value);
        combo.DataSource = values.Select(v => new ComboBoxHelper<T>(v)).ToList();
    }
}
