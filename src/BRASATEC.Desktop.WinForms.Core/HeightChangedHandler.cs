namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// Raised by a control whose height changed, with the signed change in pixels, so that the
/// controls below it can move.
/// </summary>
public delegate void HeightChangedHandler(object sender, int heightChange);
