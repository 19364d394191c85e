/*
 * Partial application class completed by App.xaml, whose StartupUri opens MainWindow.xaml at
 * launch.
 */
namespace SmugmugUploader {
    public partial class App : System.Windows.Application {
        public App() {
        }
    }
}
