/*
 * Hosts the main window and keeps its ProjectViewModel between sessions. On load, the view model
 * is read back from an XML string in the user settings. On close, the current DataContext is
 * written back and saved. When no saved state can be read, a fresh view model is made and the HB
 * command-line executable is looked for at its default install path.
 */
namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using BRASATEC.Files.Readers.Cbc.LegacyCho;

public partial class MainWindow : System.Windows.Window
{
    [SuppressMessage("BrasatecAotCompatibility", "IL2026", Justification = "XML Serialization is only used for app preferences.")]
    [SuppressMessage("BrasatecAotCompatibility", "IL3050", Justification = "XML Serialization is only used for app preferences.")]
    [SuppressMessage("BrasatecAotCompatibility", "SSIAOT0002", Justification = "XML Serialization is only used for app preferences.")]
    public MainWindow()
    {
        InitializeComponent();
        // Sets the current thread's culture to invariant, so numbers format and parse with a dot
        // whatever the machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    [SuppressMessage("BrasatecAotCompatibility", "IL2026", Justification = "XML Serialization is only used for app preferences.")]
    [SuppressMessage("BrasatecAotCompatibility", "IL3050", Justification = "XML Serialization is only used for app preferences.")]
    [SuppressMessage("BrasatecAotCompatibility", "SSIAOT0002", Justification = "XML Serialization is only used for app preferences.")]
    private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        try
        {
            string viewmodelstring = Properties.Settings.Default.ViewModel;
            if (string.IsNullOrEmpty(viewmodelstring))
            {
                // An empty setting takes the same fallback as a failed read; the bare catch below
                // turns any failure into defaults.
                throw new Exception();
            }

            ProjectViewModel? viewmodel = Data.XmlSerializers.Core.XmlSerializer<ProjectViewModel>.ReadFromString(viewmodelstring);
            DataContext = viewmodel;
        }
        catch
        {
            var viewmodel = new ProjectViewModel();
            // A fixed path under this process's Program Files folder; when the file is missing,
            // the user must pick it through HBBrowse.
            string defaultcbchbconpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Fabrikam Research\\CBCHB\\CBCHBCon.exe");
            if (File.Exists(defaultcbchbconpath))
            {
                viewmodel.HBFile = defaultcbchbconpath;
            }
            else
            {
                System.Windows.MessageBox.Show("We couldn't find the CBC/HB command interpreter in it's default location.  You will need to locate the CBCHBCon.exe file in the CBC/HB installation folder.");
            }

            DataContext = viewmodel;
        }
    }

    [SuppressMessage("BrasatecAotCompatibility", "IL2026", Justification = "XML Serialization is only used for app preferences.")]
    [SuppressMessage("BrasatecAotCompatibility", "IL3050", Justification = "XML Serialization is only used for app preferences.")]
    [SuppressMessage("BrasatecAotCompatibility", "SSIAOT0002", Justification = "XML Serialization is only used for app preferences.")]
    private void Window_Closed(object sender, System.EventArgs e)
    {
        try
        {
            // If DataContext is not a ProjectViewModel this is null; any serializer or save
            // failure is shown to the user instead of escaping the closed handler.
            ProjectViewModel viewmodel = DataContext as ProjectViewModel;
            Properties.Settings.Default.ViewModel = Data.XmlSerializers.Core.XmlSerializer<ProjectViewModel>.WriteToString(viewmodel);
            Properties.Settings.Default.Save();
        }
        catch (Exception ex)
        {
            System.Windows.MessageBox.Show(ex.Message);
        }
    }
}
