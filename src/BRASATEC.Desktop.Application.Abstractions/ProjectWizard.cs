using System.ComponentModel;
using System.Windows.Forms;

namespace BRASATEC.Desktop.Application.Abstractions
{
    /// <summary>
    /// What the program does when it starts; the descriptions follow the wizard's "On startup,".
    /// </summary>
    public enum StartupOption
    {
        [Description("show this wizard")]
        ShowWizard,
        [Description("open the last project")]
        OpenLastProject,
        [Description("start without a project")]
        DoNothing,
    }

    /// <summary>
    /// How a project wizard was left; the parts name the values differently.
    /// </summary>
    public enum ProjectWizardOpenType
    {
        None = 0,
        New = 1,
        CreateNew = New,
        Open = 2,
        OpenExisting = Open,
    }

    /// <summary>
    /// A start-up dialog that creates a new project from data files or opens an existing one.
    /// </summary>
    public interface IProjectWizard
    {
        string ProjectFilter { get; set; }

        string HeaderText { get; set; }

        ProjectWizardOpenType OpenType { get; }

        string CreateNewText { get; set; }

        string OpenExistingText { get; set; }

        StartupOption StartupOption { get; set; }

        string[] RecentFiles { set; }

        string ProjectToOpen { get; }

        string DefaultFolder { set; }
    }

    public interface IWinFormsProjectWizard : IProjectWizard
    {
        DialogResult ShowDialog(IWin32Window owner);
    }
}
