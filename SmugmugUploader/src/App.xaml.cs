/*
 * Partial application class completed by App.xaml, whose StartupUri opens MainWindow.xaml at
 * launch. The local database is created first when it is missing.
 */
namespace SmugmugUploader {
    public partial class App : System.Windows.Application {
        public App() {
            mineraSqliteHelper.createDatabaseIfMissing(GlobalConstFile.smugmugUploaderAppDataFolderFileNameDb());
        }
    }
}
