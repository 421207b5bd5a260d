/*
 * Shuts the application down after LicenseGuard.ReportExpiry when LicenseGuard.IsValid fails;
 * otherwise it opens MainWindow with the command-line arguments.
 */
using System.Windows;

namespace belreren
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (!LicenseGuard.IsValid())
            {
                LicenseGuard.ReportExpiry();
                Shutdown();
                return;
            }
            new MainWindow(e.Args).Show();
        }
    }
}
