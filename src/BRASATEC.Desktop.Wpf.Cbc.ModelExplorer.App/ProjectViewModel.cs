/*
 * Holds every setting of a model search run as bindable properties, each raising change
 * notifications through SetProperty so the window's bindings stay current. The whole object is
 * serialized to XML for the user settings. Public read-write properties are therefore persisted,
 * while the commands are marked XmlIgnore. The three commands fill InputFile and HBFile from
 * dialogs or hand the object to Search.Version6.
 */
namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;

using System.Xml.Serialization;
using Prism.Commands;
using Prism.Mvvm;
using BRASATEC.Desktop.Wpf.Core;
using BRASATEC.Files.Readers.Cbc.LegacyCho;

public class ProjectViewModel : BindableBase
{
    /// <summary>
    /// These defaults apply to a fresh object; a restored object takes saved values wherever the
    /// XML holds them.
    /// </summary>
    private bool _batchMode = false;
    private string _inputFile = string.Empty;

    private bool _sameSampleSize = true;
    private int _sampleSize = 100;

    private bool _replaceRespondents = false;
    private int _holdoutCount = 2;

    private bool _autoReplicationCount = true;
    private int _interactionReplicationCount = 30;

    private string _linearAttributes = string.Empty;
    private string _interactions = string.Empty;

    private bool _runHB = true;

    private string _hbFile = string.Empty;

    private int _burnInIterations = 2000;
    private int _savedDraws = 5000;
    private bool _doHbModelExplorer = true;
    /// <summary>
    /// Prior settings are kept as comma-separated text, exactly as typed; nothing in this class
    /// parses them.
    /// </summary>
    private string _priorVariances = "0.2, 0.5, 1.0, 2.0, 4.0";
    private string _priorDegreesOfFreedom = "2, 5, 50, 100, 300";
    private bool _doHbInteractionSearch = true;
    private string _hbCustomCommands = string.Empty;
    private bool _cleanUpFiles = true;
    private bool _cleanUpSample = false;
    private bool _isMaxDiff = false;
    private int _seed = 1;

    public ProjectViewModel()
    {
        // Commands are built here, and XmlSerializer also runs this parameterless constructor, so
        // a restored object has working commands.
        InputBrowse = new DelegateCommand(InputBrowseHandler);
        HBBrowse = new DelegateCommand(HBBrowseHandler);
        Go = new DelegateCommand(GoHandler);
    }

    public string InputFile
    {
        get => _inputFile;
        set => SetProperty(ref _inputFile, value);
    }

    [XmlIgnore]
    public DelegateCommand InputBrowse { get; private set; }

    private void InputBrowseHandler()
    {
        // In batch mode InputFile holds a folder, otherwise a single choice file; a cancelled
        // dialog leaves it unchanged.
        if (BatchMode)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            if (dlg.ShowDialog() == true)
            {
                InputFile = dlg.SelectedFolder;
            }
        }
        else
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = LegacyChoiceFileReader.FileFilter
            };

            if (dlg.ShowDialog() == true)
            {
                InputFile = dlg.FileName;
            }
        }
    }

    public bool BatchMode
    {
        get => _batchMode;
        set => SetProperty(ref _batchMode, value);
    }

    public bool SameSampleSize
    {
        get => _sameSampleSize;
        set
        {
            SetProperty(ref _sameSampleSize, value);
            // DifferentSampleSize has no field of its own, so its change must be raised by hand
            // whenever SameSampleSize is set.
            RaisePropertyChanged(nameof(DifferentSampleSize));
        }
    }

    /// <summary>
    /// Read-only inverse of SameSampleSize; having no setter, it is not serialized, so only
    /// SameSampleSize is saved.
    /// </summary>
    public bool DifferentSampleSize
    {
        get => !_sameSampleSize;
    }

    public int SampleSize
    {
        get => _sampleSize;
        set => SetProperty(ref _sampleSize, value);
    }

    public bool ReplaceRespondents
    {
        get => _replaceRespondents;
        set => SetProperty(ref _replaceRespondents, value);
    }

    public int HoldoutCount
    {
        get => _holdoutCount;
        set => SetProperty(ref _holdoutCount, value);
    }

    public bool AutoReplicationCount
    {
        get => _autoReplicationCount;
        set
        {
            SetProperty(ref _autoReplicationCount, value);
            // Same pattern as SameSampleSize: the derived inverse property is raised here.
            RaisePropertyChanged(nameof(CustomReplicationCount));
        }
    }

    public bool CustomReplicationCount
    {
        get => !_autoReplicationCount;
    }

    public int InteractionReplicationCount
    {
        get => _interactionReplicationCount;
        set => SetProperty(ref _interactionReplicationCount, value);
    }

    public string LinearAttributes
    {
        get => _linearAttributes;
        set => SetProperty(ref _linearAttributes, value);
    }

    public string Interactions
    {
        get => _interactions;
        set => SetProperty(ref _interactions, value);
    }

    public bool RunHB
    {
        get => _runHB;
        set => SetProperty(ref _runHB, value);
    }

    public string HBFile
    {
        get => _hbFile;
        set => SetProperty(ref _hbFile, value);
    }

    [XmlIgnore]
    public DelegateCommand HBBrowse { get; private set; }

    private void HBBrowseHandler()
    {
        Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog()
        {
            Filter = "Exe files (*.exe)|*.exe"
        };

        if (dlg.ShowDialog() == true)
        {
            HBFile = dlg.FileName;
        }
    }

    public int HBBurnInIterations
    {
        get => _burnInIterations;
        set => SetProperty(ref _burnInIterations, value);
    }

    public int HBSavedDraws
    {
        get => _savedDraws;
        set => SetProperty(ref _savedDraws, value);
    }

    public bool DoHBModelExplorer
    {
        get => _doHbModelExplorer;
        set => SetProperty(ref _doHbModelExplorer, value);
    }

    public string PriorVariances
    {
        get => _priorVariances;
        set => SetProperty(ref _priorVariances, value);
    }

    public string PriorDegreesOfFreedom
    {
        get => _priorDegreesOfFreedom;
        set => SetProperty(ref _priorDegreesOfFreedom, value);
    }

    public bool DoHBInteractionSearch
    {
        get => _doHbInteractionSearch;
        set => SetProperty(ref _doHbInteractionSearch, value);
    }

    public string HBCustomCommands
    {
        get => _hbCustomCommands;
        set => SetProperty(ref _hbCustomCommands, value);
    }

    public bool CleanupHBFiles
    {
        get => _cleanUpFiles;
        set => SetProperty(ref _cleanUpFiles, value);
    }

    public bool CleanupSampleFiles
    {
        get => _cleanUpSample;
        set => SetProperty(ref _cleanUpSample, value);
    }

    public bool IsMaxDiff
    {
        get => _isMaxDiff;
        set => SetProperty(ref _isMaxDiff, value);
    }

    public int Seed
    {
        get => _seed;
        set => SetProperty(ref _seed, value);
    }

    [XmlIgnore]
    public DelegateCommand Go { get; private set; }

    private void GoHandler()
    {
        // Passes the whole view model, so the search reads the settings as they stand when the
        // command runs.
        Search.Version6(this);
    }

}
