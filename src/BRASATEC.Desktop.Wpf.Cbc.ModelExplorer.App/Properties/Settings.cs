namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App.Properties;

using System.Configuration;

/// <summary>
/// The user's settings: the main window keeps the whole view model in ViewModel, as XML.
/// </summary>
public sealed class Settings : ApplicationSettingsBase
{
    public static Settings Default { get; } = (Settings)Synchronized(new Settings());

    [UserScopedSetting]
    [DefaultSettingValue("")]
    public string ViewModel
    {
        get => (string)this[nameof(ViewModel)];
        set => this[nameof(ViewModel)] = value;
    }
}
