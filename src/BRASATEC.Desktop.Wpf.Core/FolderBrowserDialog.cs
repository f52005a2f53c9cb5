namespace BRASATEC.Desktop.Wpf.Core
{
    /// <summary>
    /// Picks a folder, in the shape of the WPF file dialogs: ShowDialog returns true when a folder
    /// was chosen, and SelectedFolder holds it.
    /// </summary>
    public class FolderBrowserDialog
    {
        public string SelectedFolder { get; set; } = string.Empty;

        public bool? ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = SelectedFolder })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                SelectedFolder = dialog.SelectedPath;
                return true;
            }
        }
    }
}
