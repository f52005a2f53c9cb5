using System;
using System.Linq;
using System.Windows.Forms;

namespace BRASATEC.Desktop.WinForms.Core;

/// <summary>
/// Picks a file: a header, a file browser, and a list of recent files. Selecting a recent file
/// puts it into the browser; double-clicking it (or Enter) raises RecentFileSelected.
/// </summary>
public class RecentFileView : UserControl
{
    private readonly Label _lblHeader = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
    private readonly FileBrowser _browser = new FileBrowser { Dock = DockStyle.Top, FileMustExist = true };
    private readonly ListBox _lstRecentFiles = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

    /// <summary>
    /// Raised with the path of the recent file the user activated.
    /// </summary>
    public event FileOperationHandler RecentFileSelected;

    public string HeaderText { get => _lblHeader.Text; set => _lblHeader.Text = value; }
    public string FileFilter { get => _browser.FileFilter; set => _browser.FileFilter = value; }
    public string FileName { get => _browser.FileName; set => _browser.FileName = value; }
    public string BrowseDialogTitle { get => _browser.BrowseDialogTitle; set => _browser.BrowseDialogTitle = value; }
    public string BrowseDefaultFolder { get => _browser.DefaultFolder; set => _browser.DefaultFolder = value; }

    public string[] RecentFiles
    {
        set
        {
            _lstRecentFiles.Items.Clear();
            _lstRecentFiles.Items.AddRange((value ?? new string[0]).Cast<object>().ToArray());
        }
    }

    public RecentFileView()
    {
        Controls.Add(_lstRecentFiles);
        Controls.Add(_browser);
        Controls.Add(_lblHeader);
        _lstRecentFiles.SelectedIndexChanged += (sender, e) =>
        {
            if (_lstRecentFiles.SelectedItem != null)
                FileName = (string)_lstRecentFiles.SelectedItem;
        };
        _lstRecentFiles.DoubleClick += (sender, e) => RaiseRecentFileSelected();
        _lstRecentFiles.KeyDown += (sender, e) =>
        {
            if (e.KeyCode == Keys.Enter)
                RaiseRecentFileSelected();
        };
    }

    private void RaiseRecentFileSelected()
    {
        if (_lstRecentFiles.SelectedItem != null)
            RecentFileSelected?.Invoke((string)_lstRecentFiles.SelectedItem);
    }
}
