using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// Handles an operation on a file, e.g. a file name that changed or a file that was picked.
/// </summary>
public delegate void FileOperationHandler(string fileName);

/// <summary>
/// A file name box with a Browse button. A name with invalid characters, an extension that the
/// filter does not list, or (with FileMustExist) a missing file shows in ErrorColor, with the
/// matching text as its tooltip.
/// </summary>
public class FileBrowser : UserControl
{
    /// <summary>
    /// Characters no file name may hold: the platform's, and those that Windows reserves.
    /// </summary>
    private static readonly char[] InvalidCharacters = Path.GetInvalidPathChars().Concat("\"<>|*?").Distinct().ToArray();

    private readonly TextBox _txtFileName = new TextBox { Dock = DockStyle.Fill };
    private readonly Button _btBrowse = new Button { Dock = DockStyle.Right, Text = "Browse...", Width = 75 };
    private readonly ToolTip _toolTip = new ToolTip();
    private Color _textColor = SystemColors.WindowText;

    /// <summary>
    /// Raised with the new name whenever the name changes, typed or browsed.
    /// </summary>
    public event FileOperationHandler FileNameChanged;

    public string BrowseButtonText { get => _btBrowse.Text; set => _btBrowse.Text = value; }
    public string BrowseDialogTitle { get; set; } = "";
    public string DefaultFolder { get; set; } = "";
    /// <summary>
    /// An open-file dialog filter, e.g. "Comma-separated values (*.csv)|*.csv"; its patterns are
    /// the extensions a name may have. Empty allows any.
    /// </summary>
    public string FileFilter { get; set; } = "";
    public string FileName { get => _txtFileName.Text; set => _txtFileName.Text = value ?? ""; }
    public bool FileMustExist { get; set; }
    public Color ErrorColor { get; set; } = Color.Red;
    public Color TextColor
    {
        get => _textColor;
        set
        {
            _textColor = value;
            ShowCheck();
        }
    }
    public string FileNotFoundText { get; set; } = "The file does not exist.";
    public string InvalidCharactersText { get; set; } = "The filename has invalid characters.";
    public string InvalidExtensionText { get; set; } = "The file does not have a correct extension.";

    /// <summary>
    /// True when a name is given and passes every check.
    /// </summary>
    public bool IsValid => FileName.Length > 0 && Check(FileName) == null;

    public FileBrowser()
    {
        Height = 24;
        Controls.Add(_txtFileName);
        Controls.Add(_btBrowse);
        _txtFileName.TextChanged += FileName_TextChanged;
        _btBrowse.Click += Browse_Click;
    }

    /// <summary>
    /// Returns the text that tells what is wrong with the name, or null when nothing is.
    /// </summary>
    private string Check(string name)
    {
        if (name.Length == 0)
            return null;
        if (name.IndexOfAny(InvalidCharacters) >= 0 || Path.GetFileName(name).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            return InvalidCharactersText;
        if (!MatchesFilter(Path.GetFileName(name)))
            return InvalidExtensionText;
        if (FileMustExist && !File.Exists(name))
            return FileNotFoundText;
        return null;
    }

    /// <summary>
    /// Whether the name matches one of the filter's patterns (every second part, split by ';').
    /// </summary>
    private bool MatchesFilter(string name)
    {
        string[] parts = (FileFilter ?? "").Split('|');
        if (parts.Length < 2)
            return true;
        return parts.Where((part, i) => i % 2 == 1)
            .SelectMany(patterns => patterns.Split(';'))
            .Select(pattern => pattern.Trim())
            .Any(pattern => pattern == "*.*" || Regex.IsMatch(name, "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
    }

    private void FileName_TextChanged(object sender, EventArgs e)
    {
        ShowCheck();
        FileNameChanged?.Invoke(FileName);
    }

    /// <summary>
    /// Colours the name and sets its tooltip by the result of the checks.
    /// </summary>
    private void ShowCheck()
    {
        string problem = Check(FileName);
        _txtFileName.ForeColor = problem == null ? TextColor : ErrorColor;
        _toolTip.SetToolTip(_txtFileName, problem ?? "");
    }

    private void Browse_Click(object sender, EventArgs e)
    {
        using (var dialog = new OpenFileDialog { Filter = FileFilter, Title = BrowseDialogTitle, CheckFileExists = FileMustExist })
        {
            string folder = FileName.Length > 0 && Check(FileName) != InvalidCharactersText ? Path.GetDirectoryName(FileName) : null;
            dialog.InitialDirectory = Directory.Exists(folder) ? folder : DefaultFolder;
            if (dialog.ShowDialog(this) == DialogResult.OK)
                FileName = dialog.FileName;
        }
    }
}
