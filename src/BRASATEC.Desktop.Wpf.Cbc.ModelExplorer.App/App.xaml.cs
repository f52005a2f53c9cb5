namespace BRASATEC.Desktop.Wpf.Cbc.ModelExplorer.App;


public partial class App : System.Windows.Application
{
}
