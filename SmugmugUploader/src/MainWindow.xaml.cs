/*
 * Runs the uploader's main window. At start a background worker reads the local SQLite userInfo
 * table and shows either the login grid or, after a plan and quota check against the remote
 * service, one of three working grids. Which working grid depends on whether a Smugmug account and
 * any folders are stored. Folder rows and the account label are rebuilt from the
 * folderAndAccountInfo table, and FileSystemWatcher instances on each listed folder and its
 * descendants start a new rebuild when something is created. GlobalConstFile holds the state
 * shared with other windows, such as the user email, plan, Smugmug tokens, folder stack panel and
 * reachedMainWorkingGrid flag. Screen changes go through Dispatcher.Invoke because the same
 * methods run on worker threads and on the UI thread, and closing the window only hides it behind
 * the tray icon.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Interop;
using System.Web.Security;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using Awesomium.Core;
using Forms = System.Windows.Forms;
using SmugmugUploader.FacebookLogin;



namespace SmugmugUploader
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Copied from GlobalConstFile when the type is first initialised; httpResponseFun posts
        /// every remote request to this endpoint.
        /// </summary>
        private static string mineraEndpoint = GlobalConstFile.mineraEndpoint;
        /// <summary>
        /// Placed at the very start of each form body that httpResponseFun builds, ahead of the op
        /// field.
        /// </summary>
        private static string mineraKey = GlobalConstFile.mineraKey;
        BackgroundWorker bgw_uploadPhoto;
        /// <summary>
        /// Created anew by each ViewWorkingMainGrid call and started by OnChanged. Until the first
        /// working-grid load it stays null, so watcher events that arrive before then are ignored.
        /// </summary>
        BackgroundWorker bgw_checkModifiedDirectory;
        /// <summary>
        /// Filled with four items by InitializeNotifyIcon and attached to the tray icon as its
        /// right-click menu.
        /// </summary>
        Forms.ContextMenuStrip trayMenu = new Forms.ContextMenuStrip();
        /// <summary>
        /// The tray icon. Window_Closing hides the window from the taskbar, so this icon and its
        /// menu are how the window is brought back or the program quit.
        /// </summary>
        Forms.NotifyIcon notify;
        /// <summary>
        /// Runs CheckLoginStateInCurrentMachine off the UI thread when the window is built.
        /// </summary>
        BackgroundWorker bgw_OnAppStart;
        /// <summary>
        /// Manual update check from the tray menu. It is started without an argument, which is what
        /// makes bgw_forCheckUpdate_DoWork report its outcome to the user.
        /// </summary>
        BackgroundWorker bgw_forCheckUpdate;
        /// <summary>
        /// Automatic update check started from CheckLoginStateInCurrentMachine when a stored user
        /// email is found; it reports nothing unless a newer version exists.
        /// </summary>
        BackgroundWorker bgw_forCheckUpdate_auto;
        /// <summary>
        /// Posts one log line at a time. Every caller checks IsBusy first, so a line requested
        /// while another post is still running is dropped, not queued.
        /// </summary>
        BackgroundWorker bgw_putIntoLogEntries;
        /// <summary>
        /// Refreshes the remote counts through GlobalConstFile.getFlickrSmugmugOrganizerCount;
        /// started after quota checks and on quit, and skipped when a refresh is already running.
        /// </summary>
        BackgroundWorker bgw_updateCountInMain;
        // The watchers of the listed folders, disposed when the list is built again.
        List<System.IO.FileSystemWatcher> folderWatchers = new List<System.IO.FileSystemWatcher>();

        /// <summary>
        /// Wires each worker's handlers before any worker starts, then shows the splash grid and
        /// the tray icon. An exception anywhere in this setup is only shown when ShowCatchException
        /// is set.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            try
            {
                bgw_OnAppStart = new BackgroundWorker();
                bgw_OnAppStart.DoWork += new DoWorkEventHandler(bgw_OnAppStart_DoWork);
                bgw_OnAppStart.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_OnAppStart_RunWorkerCompleted);

                bgw_forCheckUpdate = new BackgroundWorker();
                bgw_forCheckUpdate.DoWork += new DoWorkEventHandler(bgw_forCheckUpdate_DoWork);
                bgw_forCheckUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_forCheckUpdate_RunWorkerCompleted);

                bgw_forCheckUpdate_auto = new BackgroundWorker();
                bgw_forCheckUpdate_auto.DoWork += new DoWorkEventHandler(bgw_forCheckUpdate_auto_DoWork);
                bgw_forCheckUpdate_auto.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_forCheckUpdate_auto_RunWorkerCompleted);

                bgw_putIntoLogEntries = new BackgroundWorker();
                bgw_putIntoLogEntries.DoWork += new DoWorkEventHandler(bgw_putIntoLogEntries_DoWork);
                bgw_putIntoLogEntries.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_putIntoLogEntries_RunWorkerCompleted);

                bgw_updateCountInMain = new BackgroundWorker();
                bgw_updateCountInMain.DoWork += new DoWorkEventHandler(bgw_updateCountInMain_DoWork);
                bgw_updateCountInMain.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_updateCountInMain_RunWorkerCompleted);

                // Started once the workers that the login check uses exist.
                bgw_OnAppStart.RunWorkerAsync();

                // If the start worker has already begun a log post, IsBusy is true here and this
                // launch line is skipped.
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Smugmug Uploader Luanching ");

                // This runs on the UI thread before any Dispatcher.Invoke queued by the start
                // worker can run. The splash grid set here is therefore in place before the login
                // check can collapse it.
                AllNewGridCollapse();
                grid_SplashScreen.Visibility = Visibility.Visible;
                InitializeNotifyIcon();               
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// e.Argument carries the text given to RunWorkerAsync. A null argument would make ToString
        /// throw; that and any failed post are swallowed, so logging never surfaces an error.
        /// </summary>
        private void bgw_putIntoLogEntries_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string data = e.Argument.ToString();
                // The log token comes from GlobalConstFile, and the text is posted as it was built
                // by the caller, with the email and time included.
                GlobalConstFile.postToLogentries(GlobalConstFile.token_log_smugmug, data);
            }
            catch (Exception )
            { }
        }

        /// <summary>
        /// Nothing is done on completion; the outcome of a log post is not checked.
        /// </summary>
        private void bgw_putIntoLogEntries_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #region bgw_OnAppStart

        /// <summary>
        /// Runs on the worker thread, so anything CheckLoginStateInCurrentMachine changes on screen
        /// has to go through the Dispatcher, as it does.
        /// </summary>
        private void bgw_OnAppStart_DoWork(object sender, DoWorkEventArgs e)
        {
            CheckLoginStateInCurrentMachine();
        }

        /// <summary>
        /// No completion step; the login check shows its own screens.
        /// </summary>
        private void bgw_OnAppStart_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion       

        // get added accounts
        public void GetAddedAccounts_exist()
        {
            try
            {
                // Both the query and the panel updates run inside this Invoke on the UI thread.
                // AddNewAccountToList's 'old' branch sets the add-account image directly and needs
                // that thread.
                this.Dispatcher.Invoke(() =>
                {
                    // Any earlier account row in the shared panel is removed before the label is
                    // set again.
                    GlobalConstFile.stkpnl_UC_AddNewAccount.Children.Clear();
                    DataTable tb = new DataTable();
                    string queryGetAddedAccount = "select folderOrUserName,userAccountId,token,token_secret from folderAndAccountInfo where folderOrAccount='account'";
                    tb = mineraSqliteHelper.readerQuery(queryGetAddedAccount);
                    // Only the first stored account row is used. With no row the label reads 'Not
                    // connected.' and the GlobalConstFile credential fields keep whatever they
                    // held before.
                    if (tb.Rows.Count > 0)
                    {
                        AddNewAccountToList(tb.Rows[0][0].ToString(), "old");
                        // These four globals become the session's Smugmug name, ID, token and
                        // secret for the rest of the program. The remove-account handler clears
                        // them again.
                        GlobalConstFile.Smugmug_User_Name = tb.Rows[0]["folderOrUserName"].ToString();
                        GlobalConstFile.Smugmug_User_ID = tb.Rows[0]["userAccountId"].ToString();
                        GlobalConstFile.RespToken_Smg = tb.Rows[0]["token"].ToString();
                        GlobalConstFile.RespSecret_Smg = tb.Rows[0]["token_secret"].ToString();
                    }
                    else
                    {
                        AddNewAccountToList("Not connected.", "old");
                    }
                });
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        // get added folders
        public void GetAddedFolders_exist()
        {
            try
            {
                DataTable tb_existOrNot = new DataTable();
                // Tears down the current list before it is rebuilt. Each row's worker is stopped,
                // the rows removed, and every watcher disposed, so the rebuild below does not
                // leave old watchers firing OnChanged.
                this.Dispatcher.Invoke(() =>
                {
                    // Each child is cast to ucAddFolder, so the panel is expected to hold only
                    // folder rows.
                    foreach (ucAddFolder oldRow in GlobalConstFile.stkpnl_UC_AddNewFolder.Children)
                        oldRow.stopWorker();
                    GlobalConstFile.stkpnl_UC_AddNewFolder.Children.Clear();
                    foreach (System.IO.FileSystemWatcher folderWatcher in folderWatchers)
                        folderWatcher.Dispose();
                    folderWatchers.Clear();
                });
                // order by id desc puts the newest folder first. This read runs on the calling
                // thread, which is the change worker when a watcher fired.
                string queryGetAddedFolder = "select folderOrUserName,folderFullPath,isPaused,token,token_secret from folderAndAccountInfo where folderOrAccount='folder' order by id desc";
                tb_existOrNot = mineraSqliteHelper.readerQuery(queryGetAddedFolder);

                if (tb_existOrNot.Rows.Count > 0)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        // The shared queued-file total is reset to zero on every rebuild, whether
                        // or not any folders are stored.
                        GlobalConstFile.getTotalFilesQueuedForUpload = 0;
                        for (int i = 0; i < tb_existOrNot.Rows.Count; i++)
                        {
                            // Set on each pass of the loop; the result is the same vertical
                            // stacking each time.
                            GlobalConstFile.stkpnl_UC_AddNewFolder.Orientation = Orientation.Vertical;
                            bool IsPausedChecked = false;
                            // Only the text FALSE, in any letter case, counts as running. Any
                            // other value, including an empty column, makes the row start paused.
                            if (tb_existOrNot.Rows[i]["isPaused"].ToString().ToUpper() == "FALSE")
                            {
                                IsPausedChecked = false;
                            }
                            else
                            {
                                IsPausedChecked = true;
                            }
                            // Rows loaded from the database pass false as the fifth argument and
                            // their stored token and secret. Folders added by hand in
                            // AddSelectedFolderIntoList and LoadSubDirs pass true and empty
                            // strings.
                            ucAddFolder UC_NewAddFolder = new ucAddFolder(tb_existOrNot.Rows[i]["folderOrUserName"].ToString(), this, tb_existOrNot.Rows[i]["folderFullPath"].ToString(), IsPausedChecked, false, tb_existOrNot.Rows[i]["token"].ToString(), tb_existOrNot.Rows[i]["token_secret"].ToString());
                            // Leaves a 2-pixel gap below each row.
                            UC_NewAddFolder.Margin = new Thickness(0, 0, 0, 2);
                            GlobalConstFile.stkpnl_UC_AddNewFolder.Children.Add(UC_NewAddFolder);
                            // The scroll viewer is pointed at the shared panel again on each row;
                            // the panel itself is the same object.
                            scroll_OnlineAccountCollection.Content = GlobalConstFile.stkpnl_UC_AddNewFolder;

                            //Creating File Watcher To Know Any Modifications Add/Delete/Rename Etc
                            CreateFileWatcher(tb_existOrNot.Rows[i]["folderFullPath"].ToString());
                        }
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        GlobalConstFile.getTotalFilesQueuedForUpload = 0;
                    });
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the tray icon and its menu; the constructor calls it once.
        /// </summary>
        private void InitializeNotifyIcon()
        {
            notify = new Forms.NotifyIcon();
            // The icon and the menu images come from the project's embedded resources.
            notify.Icon = SmugmugUploader.Properties.Resources.logo16x161;
            notify.Text = "Smugmug Uploader";
            notify.Visible = true;
            // Double-clicking the icon restores the window only if it is minimized, which is the
            // state Window_Closing leaves it in.
            notify.MouseDoubleClick += new Forms.MouseEventHandler(Notify_MouseDoubleClick);

            System.Drawing.Image imgQuite = SmugmugUploader.Properties.Resources.quite;
            System.Drawing.Image imgMenuLogo = SmugmugUploader.Properties.Resources.logo16x16;
            System.Drawing.Image imgCheckUpdate = SmugmugUploader.Properties.Resources.updates;
            System.Drawing.Image imgAbout = SmugmugUploader.Properties.Resources.backupinfo;

            // The menu order follows these Add calls. Each handler has the (object, EventArgs)
            // signature that WinForms menu items raise.
            trayMenu.Items.Add("Open Smugmug Uploader", imgMenuLogo).Click += showMainWindow;
            trayMenu.Items.Add("Check Update", imgCheckUpdate).Click += CheckUpdate;
            trayMenu.Items.Add("About Us", imgAbout).Click += this.AboutUs;
            trayMenu.Items.Add("Quit", imgQuite).Click += shutDownApplication;


            // Attaching the strip to the icon is what makes it open on right-click.
            notify.ContextMenuStrip = trayMenu;


        }
        /// <summary>
        /// Logs the click, then opens the About window modally. Any exception, including one thrown
        /// by the dialog, is swallowed.
        /// </summary>
        private void AboutUs(object sender, EventArgs e)
        {
            try
            {
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " About us clicked " + DateTime.Now);

                AboutUs aboutUsWindow = new AboutUs();
                // ShowDialog blocks the tray handler until the About window closes.
                aboutUsWindow.ShowDialog();

            }
            catch (Exception )
            { }

        }
        /// <summary>
        /// Logs the click and starts the manual update check.
        /// </summary>
        private void CheckUpdate(object sender, EventArgs e)
        {
            try
            {
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Check update clicked " + DateTime.Now);

                // A click while a check is still running is ignored. RunWorkerAsync with no
                // argument leaves e.Argument null, which tells the worker to report 'latest
                // version' and failure messages.
                if (!bgw_forCheckUpdate.IsBusy)
                    bgw_forCheckUpdate.RunWorkerAsync();
            }
            catch (Exception )
            {
            }
        }

        private void bgw_forCheckUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                try
                {
                    // The file name is added to the updateFolder setting by plain concatenation,
                    // so that setting has to end with a path separator.
                    System.Net.HttpWebRequest request_forCheckUpdate = (System.Net.HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["updateFolder"] + "SmugmugUploader_new_version.txt");
                    HttpWebResponse response_forCheckUpdate = (HttpWebResponse)request_forCheckUpdate.GetResponse();
                    // The whole response body is read as the version text, including any trailing
                    // line break. Convert.ToInt32 allows surrounding white space, so that does not
                    // matter.
                    System.IO.StreamReader sr_forCheckUpdate = new System.IO.StreamReader(response_forCheckUpdate.GetResponseStream());
                    string newestVersion = sr_forCheckUpdate.ReadToEnd();
                    String actualNewestVersion = newestVersion;
                    // The unmodified text is kept in actualNewestVersion for the prompt; only the
                    // dot-free copy is compared.
                    newestVersion = newestVersion.Replace(".", "");
                    sr_forCheckUpdate.Close();
                    // A missing installVersion or buildVersion setting makes ToString throw. That
                    // goes to the inner catch and, for a manual check, shows the could-not-check
                    // message.
                    string currentVersion = ConfigurationManager.AppSettings["installVersion"].ToString();
                    string actualCurrentVersion = currentVersion;
                    currentVersion = currentVersion.Replace(".", "");
                    String buildVersion = ConfigurationManager.AppSettings["buildVersion"].ToString();
                    // buildVersion is added to the end of the dot-free text, not summed, so 1.0
                    // with build 5 gives 105.
                    currentVersion = currentVersion + buildVersion;

                    // Convert.ToInt32 throws on text that is not an integer or is beyond the Int32
                    // range. Both cases go to the inner catch.
                    if (Convert.ToInt32(newestVersion) > Convert.ToInt32(currentVersion))
                    {
                        // Shown from the worker thread with no owner window; only Yes continues to
                        // the download.
                        MessageBoxResult rsltUpdate_forCheckUpdate = MessageBox.Show("A new version of Smugmug Uploader (" + actualNewestVersion + ") is available. Do you want to proceed with the update? Smugmug Uploader will Exit and Restart in the process.", "Smugmug Uploader Update", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (rsltUpdate_forCheckUpdate == MessageBoxResult.Yes)
                        {
                            try
                            {
                                WebClient webclient_forCheckUpdate = new WebClient();
                                // The installer is saved into the user's temp folder, replacing
                                // any earlier file of the same name, and started from there.
                                webclient_forCheckUpdate.DownloadFile(ConfigurationManager.AppSettings["updateFolder"] + "downloadDll.exe", Path.GetTempPath() + "downloadDll.exe");

                                // GetOSName returns 'Windows Vista' for every NT version with
                                // major number 6, so all of those take the elevated branch. Other
                                // versions start the file without the runas verb.
                                String osVersion = GetOSName();
                                if (osVersion == "Windows Vista")
                                {
                                    ProcessStartInfo procInfo = new ProcessStartInfo();
                                    procInfo.UseShellExecute = true;
                                    // The runas verb with UseShellExecute asks Windows to start
                                    // the installer elevated. If the user refuses the prompt,
                                    // Process.Start throws and the could-not-update message is
                                    // shown.
                                    procInfo.Verb = "runas";

                                    // Same temp path as the download target, so the program that
                                    // is started is the file just written.
                                    procInfo.FileName = Path.GetTempPath() + "downloadDll.exe";
                                    Process p = Process.Start(procInfo);
                                    // Window_Closing cancels Close and only minimizes, so it is
                                    // Shutdown that ends the program once the installer is
                                    // running.
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.Close();
                                        Application.Current.Shutdown();
                                    });
                                }
                                else
                                {
                                        // Started without elevation, then the same
                                        // close-and-shutdown step follows.
                                        Process.Start(Path.GetTempPath() + "downloadDll.exe"); 
                                        this.Dispatcher.Invoke(() =>
                                        {
                                            this.Close();
                                            Application.Current.Shutdown();
                                        });                                   
                                }

                            }
                            catch (Exception )
                            {
                                // Download and launch failures both end here, and the program
                                // keeps running at its current version.
                                MessageBox.Show("Sorry, Smugmug Uploader could not be updated. Please contact us at team@vendor.example for help.");
                            }
                        }
                    }
                    else
                    {
                        // Only a manual check, started without an argument, confirms that no newer
                        // version exists.
                        if (e.Argument == null)
                        {
                            this.Dispatcher.Invoke(() =>
                                MessageBox.Show(this, "You are running latest version of Smugmug Uploader")
                             );
                        }
                    }
                }
                catch (Exception )
                {
                    // Offline, or the server's answer is not a version.
                    if (e.Argument == null)
                    {
                        // Silent unless manual. The message is sent to the UI thread with this
                        // window as owner, unlike the update prompt above.
                        this.Dispatcher.Invoke(() =>
                            MessageBox.Show(this, "Sorry, Smugmug Uploader could not check for updates. Please try again later.")
                         );
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Same download, compare and install steps as bgw_forCheckUpdate_DoWork. Every outcome
        /// other than a newer version is silent, so a failed or up-to-date automatic check shows
        /// nothing.
        /// </summary>
        private void bgw_forCheckUpdate_auto_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                try
                {
                    // The same file and settings are read as in the manual check, so both checks
                    // reach the same verdict.
                    System.Net.HttpWebRequest request_forCheckUpdate = (System.Net.HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["updateFolder"] + "SmugmugUploader_new_version.txt");
                    HttpWebResponse response_forCheckUpdate = (HttpWebResponse)request_forCheckUpdate.GetResponse();
                    System.IO.StreamReader sr_forCheckUpdate = new System.IO.StreamReader(response_forCheckUpdate.GetResponseStream());
                    string newestVersion = sr_forCheckUpdate.ReadToEnd();
                    String actualNewestVersion = newestVersion;
                    newestVersion = newestVersion.Replace(".", "");
                    sr_forCheckUpdate.Close();
                    string currentVersion = ConfigurationManager.AppSettings["installVersion"].ToString();
                    string actualCurrentVersion = currentVersion;
                    currentVersion = currentVersion.Replace(".", "");
                    String buildVersion = ConfigurationManager.AppSettings["buildVersion"].ToString();
                    currentVersion = currentVersion + buildVersion;

                    // Example: remote '3.1' gives 31, local '3.0' with build '0' gives 30, and 31
                    // > 30 shows the prompt even at start.
                    if (Convert.ToInt32(newestVersion) > Convert.ToInt32(currentVersion))
                    {
                        MessageBoxResult rsltUpdate_forCheckUpdate = MessageBox.Show("A new version of Smugmug Uploader (" + actualNewestVersion + ") is available. Do you want to proceed with the update? Smugmug Uploader will Exit and Restart in the process.", "Smugmug Uploader Update", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (rsltUpdate_forCheckUpdate == MessageBoxResult.Yes)
                        {
                            try
                            {
                                WebClient webclient_forCheckUpdate = new WebClient();
                                // Same temp file name as the manual path; a manual check running
                                // at the same moment would write to the same file.
                                webclient_forCheckUpdate.DownloadFile(ConfigurationManager.AppSettings["updateFolder"] + "downloadDll.exe", Path.GetTempPath() + "downloadDll.exe");

                                String osVersion = GetOSName();
                                // Same major-6 rule as the manual path decides whether elevation
                                // is requested.
                                if (osVersion == "Windows Vista")
                                {
                                    ProcessStartInfo procInfo = new ProcessStartInfo();
                                    procInfo.UseShellExecute = true;
                                    procInfo.Verb = "runas";

                                    procInfo.FileName = Path.GetTempPath() + "downloadDll.exe";
                                    Process p = Process.Start(procInfo);
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.Close();
                                        Application.Current.Shutdown();
                                    });
                                }
                                else
                                {
                                    // Plain start for versions other than 'Windows Vista',
                                    // followed by the same shutdown.
                                    Process.Start(Path.GetTempPath() + "downloadDll.exe"); 

                                    this.Dispatcher.Invoke(() =>
                                    {
                                        this.Close();
                                        Application.Current.Shutdown();
                                    });                                    
                                }

                            }
                            catch (Exception )
                            {
                                // The only message the automatic check can show apart from the
                                // update prompt.
                                MessageBox.Show("Sorry, Smugmug Uploader could not be updated. Please contact us at team@vendor.example for help.");
                            }
                        }
                    }
                    else
                    {
                    }
                }
                catch (Exception )
                {
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Maps Environment.OSVersion to a display name, first by platform and then by major or
        /// minor number. Any combination not listed returns 'UNKNOWN', and only the result 'Windows
        /// Vista' is acted on in this class.
        /// </summary>
        public String GetOSName()
        {
            OperatingSystem os = Environment.OSVersion;
            // Returned as is for platforms other than Win32Windows and Win32NT, and for version
            // numbers not matched below.
            String osName = "UNKNOWN";

            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    {
                        // The 9x family is told apart by minor number: 0, 10 or 90.
                        switch (os.Version.Minor)
                        {
                            case 0:
                                osName =
                                        "Windows 95";
                                break;
                            case 10:
                                if (os.Version.Revision.ToString() == "2222A")
                                    osName =
                                        "Windows 98 Second Edition";
                                else
                                    osName =
                                        "Windows 98";
                                break;
                            case 90:
                                osName =
                                        "Windows Me";
                                break;
                        }
                        break;
                    }
                case PlatformID.Win32NT:
                    {
                        // The NT family is told apart by major number, with major 5 split again by
                        // minor number.
                        switch (os.Version.Major)
                        {
                            case 3:
                                osName =
                                        "Windows NT 3.51";
                                break;
                            case 4:
                                osName =
                                        "Windows NT 4.0";
                                break;
                            // Major 5 with a minor number above 2 keeps 'UNKNOWN'.
                            case 5:
                                if (os.Version.Minor == 0)
                                    osName =
                                        "Windows 2000";
                                else if (os.Version.Minor == 1)
                                    osName =
                                        "Windows XP";
                                else if (os.Version.Minor == 2)
                                    osName =
                                        "Windows Server 2003";
                                break;
                            // Every major-6 version gets this name.
                            case 6:
                                osName =
                                        "Windows Vista";
                                break;
                        }
                        break;
                    }
            }
            // The name is only compared with 'Windows Vista' in the update paths.
            return osName;
        }


        private void bgw_forCheckUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void bgw_forCheckUpdate_auto_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        /// <summary>
        /// Tray menu handler. It restores only a minimized window, so a window that is open but
        /// behind others stays where it is.
        /// </summary>
        private void showMainWindow(object sender, EventArgs e)
        {
            try
            {
                // Normal state plus ShowInTaskbar reverses both steps Window_Closing takes.
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                    this.ShowInTaskbar = true;
                }
                else
                {
                }
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// The quit confirmation from the tray menu.
        /// </summary>
        protected void shutDownApplication(object sender, EventArgs e)
        {   
            try
            {
                // No stops the quit and nothing else changes.
                MessageBoxResult rslt = MessageBox.Show("Sure you want to quit Smugmug Uploader?", "Quit Smugmug Uploader?", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (rslt == MessageBoxResult.Yes)
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " App is quiting " + DateTime.Now);

                    // The count refresh is started just before Shutdown, on a background worker.
                    if (!bgw_updateCountInMain.IsBusy)
                        bgw_updateCountInMain.RunWorkerAsync();

                    // Ends the application directly instead of closing the window, which
                    // Window_Closing would turn into a minimize.
                    Application.Current.Shutdown();
                }
                else
                {
                    // Returning here leaves the application running and the window as it was.
                    return;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Shares its logic with the tray menu handler through the parameterless overload below.
        /// </summary>
        private void Notify_MouseDoubleClick(object sender, Forms.MouseEventArgs e)
        {
            showMainWindow();

        }
        /// <summary>
        /// Returns the window from the minimized, taskbar-hidden state that Window_Closing leaves;
        /// any other state is left alone.
        /// </summary>
        private void showMainWindow()
        {
            try
            {
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                    this.ShowInTaskbar = true;
                }
                else
                {
                }
            }
            catch (Exception )
            {
            }
        }

        //connect a new account
        private void btn_AddNewSmugmugAccount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only one Smugmug account may be stored. The browser opens only when
                // CheckAlreadyOneAccountConnected finds none.
                if (!CheckAlreadyOneAccountConnected())
                {
                    SmugmugBrowser objSmugmugBrowser = new SmugmugBrowser(this, "old");
                    objSmugmugBrowser.AuthenticateSmugmug();
                    // Opened modally here, whereas the main grid's add-account image opens the
                    // same browser without blocking.
                    objSmugmugBrowser.ShowDialog();
                }
                else
                {
                    // Shown when an account row exists; the user has to remove it first with the
                    // cross icon.
                    MessageBox.Show("You have already connected a Smugmug account.To Connect other one please remove previous connceted account.", "Connect account", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Looks for any folderAndAccountInfo row with a non-null userAccountId. A null or
        /// empty-string result means no account, and a query error also returns false, which
        /// callers read as free to connect.
        /// </summary>
        public bool CheckAlreadyOneAccountConnected()
        {
            try
            {
                // Folder rows are stored in the same table, so this check relies on their
                // userAccountId being null.
                string checkIsAlreadyOneAccountConnected = "select userAccountId from folderAndAccountInfo where userAccountId is not null";
                object number;
                number = mineraSqliteHelper.scalarQuery(checkIsAlreadyOneAccountConnected);
                if (number != null)
                {
                    // An account row whose ID is an empty string counts as no account.
                    if (number.ToString() != "")
                    {
                        //"YES ACCOUNT IS CONNECTED";
                        return true;
                    }
                    return false;

                }
                else
                {
                    //"NO ACCOUNT IS CONNECTED"; 
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
                // An error counts as no account, so the connect screens stay reachable when the
                // database cannot be read.
                return false;
            }
        }

        /// <summary>
        /// Decides the opening screen from the local userInfo table. A stored login email leads to
        /// logging, an automatic update check, a remote user check, a plan lookup, a quota check
        /// and the working grid; no email leads to the login grid. Called from the start worker
        /// and, through the close and logo handlers, from the UI thread.
        /// </summary>
        public void CheckLoginStateInCurrentMachine()
        {
            try
            {
                // Only the first row matters, since scalarQuery's single value is all that is
                // read.
                string checkUserEmail_alreadyExist = "select loginEmail from userInfo";
                object userEmail;
                userEmail = mineraSqliteHelper.scalarQuery(checkUserEmail_alreadyExist);
                if (userEmail != null)
                {
                    // The stored email becomes the session email used in all later log lines and
                    // remote calls.
                    GlobalConstFile.SmugmugUploader_UserEmail = userEmail.ToString();

                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Uploader launched " + DateTime.Now);

                    // The automatic update check starts here, once per login check, and only for a
                    // stored user.
                    if (!bgw_forCheckUpdate_auto.IsBusy)
                        bgw_forCheckUpdate_auto.RunWorkerAsync();

                    GlobalConstFile.verifyUserAndFix(userEmail.ToString(), "Smugmug Uploader", "Windows", "Free");
                    // verifyUserAndFix is given 'Free' as the plan argument; the answer from
                    // getUserPaidOrFree then decides the plan applied below.
                    string planUserChoose = GlobalConstFile.getUserPaidOrFree(userEmail.ToString());

                    // Any answer other than FREE or PAID, in any letter case, leaves
                    // userCurrentPlan and the title as they were.
                    if (planUserChoose.ToUpper() == "FREE")
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            GlobalConstFile.userCurrentPlan = "free";
                            this.Title = "Smugmug Uploader (Free)";
                        });
                    }
                    else if (planUserChoose.ToUpper() == "PAID")
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            GlobalConstFile.userCurrentPlan = "premium";
                            this.Title = "Smugmug Uploader (Premium)";
                        });
                    }

                    // Runs after the plan is set, because the quota check applies only to the free
                    // plan. With 'upload' as source it also refreshes the remote count when the
                    // limit is reached.
                    performQuotaFunc("upload");

                    // Picks and shows the working grid, then loads folders, account and counts.
                    // The splash is hidden only after all of that returns.
                    ViewWorkingMainGrid(userEmail.ToString());
                    this.Dispatcher.Invoke(() =>
                    {
                        grid_SplashScreen.Visibility = Visibility.Collapsed;
                    });
                }
                else
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " New Entry " + DateTime.Now);

                    // No stored user: the Google and Facebook login grid is shown, with every
                    // other grid hidden.
                    ViewLoginGrid();
                }
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Picks one of three screens in order: the connect-account grid when no account is stored,
        /// the add-folder grid when an account exists but no folder, and otherwise the main working
        /// grid. Whatever the screen, it then rebuilds the folder and account lists, replaces the
        /// change worker and shows the backed-up count.
        /// </summary>
        public void ViewWorkingMainGrid(string userName)
        {
            try
            {
                // Each check is a separate local query, so the account is checked before the
                // folders.
                if (!CheckAlreadyOneAccountConnected())
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " User account not connect at start " + DateTime.Now);

                    this.Dispatcher.Invoke(() =>
                    {
                        AllNewGridCollapse();
                        grid_ConnectSmugmugAccount.Visibility = Visibility.Visible;
                        grid_TopMost.Visibility = Visibility.Visible;
                        // userName is the login email passed by the caller.
                        lbl_UserName.Content = "Welcome, " + userName;
                    });
                }
                else if (!isFolderAssociated())
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " folder not connected at start " + DateTime.Now);

                    this.Dispatcher.Invoke(() =>
                    {
                        AllNewGridCollapse();
                        grid_accountSuccessAndAddFolder.Visibility = Visibility.Visible;
                        grid_TopMost.Visibility = Visibility.Visible;
                        lbl_UserName.Content = "Welcome, " + userName;
                    });
                }
                else
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " under account and folder connected " + DateTime.Now);

                    this.Dispatcher.Invoke(() =>
                    {
                        AllNewGridCollapse();
                        grid_MainWorking.Visibility = Visibility.Visible;
                        grid_TopMost.Visibility = Visibility.Visible;
                        lbl_UserName.Content = "Welcome, " + userName;
                        img_AddSmugmugAccount.Visibility = Visibility.Collapsed;
                        // Marks that the main grid has been reached. The close and logo handlers
                        // use this flag to return here instead of rerunning the login check.
                        GlobalConstFile.reachedMainWorkingGrid = true;
                    });
                }
                // Folders are rebuilt first, which creates the watchers, and only then is a new
                // change worker made. OnChanged reaches the worker through the field, so events in
                // between are dropped or go to the previous worker.
                GetAddedFolders_exist();
                GetAddedAccounts_exist();

                // Each call replaces the field with a new worker, and handlers are attached to
                // that new instance only.
                bgw_checkModifiedDirectory = new BackgroundWorker();
                bgw_checkModifiedDirectory.DoWork += new DoWorkEventHandler(bgw_checkModifiedDirectory_DoWork);
                bgw_checkModifiedDirectory.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_checkModifiedDirectory_RunWorkerCompleted);

                //start getting backed-up count
                GetTotalBackedUpFiles_atStart();
            }
            catch (Exception )
            {
            }
        }



        /// <summary>
        /// Started by OnChanged after a watcher event. Rebuilding the whole folder list also
        /// disposes and recreates every watcher, including the one that fired.
        /// </summary>
        void bgw_checkModifiedDirectory_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // A full reload from the database; no change to the database is made here.
                GetAddedFolders_exist();
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        void bgw_checkModifiedDirectory_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// True when the first folder row's name comes back non-null. An error counts as no folder,
        /// which sends ViewWorkingMainGrid and GoToaccountSuccessAndAddFolderGrid to the add-folder
        /// grid.
        /// </summary>
        public bool isFolderAssociated()
        {
            try
            {
                // Any folder row is enough; the name value itself is not checked.
                string checkFolderIsAssociated = "select folderOrUserName from folderAndAccountInfo where folderOrAccount='folder'";
                object associated;
                associated = mineraSqliteHelper.scalarQuery(checkFolderIsAssociated);
                if (associated != null)
                {
                    return true; //"YES FOLDER IS CONNECTED";
                }
                else
                {
                    return false; //"NO FOLDER IS CONNECTED"; 
                }
            }
            catch (Exception )
            {
                // A read error is treated the same as no folder.
                return false;
            }
        }

        /// <summary>
        /// Can be called from the start worker because both steps go through the Dispatcher.
        /// </summary>
        public void ViewLoginGrid()
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    AllNewGridCollapse();
                    // AllNewGridCollapse has already hidden the splash grid, so only the login
                    // grid stays visible.
                    grid_LoginWithGoogleFB.Visibility = Visibility.Visible;
                });
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Shows the account name on the label, then branches on source without regard to letter
        /// case. NEW moves on to the add-folder or main grid, OLD hides the add-account image, and
        /// any other source only updates the label.
        /// </summary>
        public void AddNewAccountToList(string UserName, string source)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Set through the Dispatcher, so this part runs correctly from any thread.
                    lbl_SmugmugUserName.Content = UserName;
                });
                // The 'new' branch leaves the image alone; the grid switch in
                // GoToaccountSuccessAndAddFolderGrid hides it when folders exist.
                if (source.ToUpper() == "NEW")
                {
                    GoToaccountSuccessAndAddFolderGrid();
                }
                else if (source.ToUpper() == "OLD")
                {
                    // Set directly, not through the Dispatcher, so an OLD call has to come from
                    // the UI thread.
                    img_AddSmugmugAccount.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Moves on after an account is connected. With no folder stored it shows the add-folder
        /// grid; otherwise it shows the main grid and marks reachedMainWorkingGrid.
        /// </summary>
        public void GoToaccountSuccessAndAddFolderGrid()
        {
            try
            {
                // Runs the database check before the Invoke, on the calling thread.
                if (!isFolderAssociated())
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        AllNewGridCollapse();
                        grid_accountSuccessAndAddFolder.Visibility = Visibility.Visible;
                        grid_TopMost.Visibility = Visibility.Visible;
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        AllNewGridCollapse();
                        grid_MainWorking.Visibility = Visibility.Visible;
                        grid_TopMost.Visibility = Visibility.Visible;
                        img_AddSmugmugAccount.Visibility = Visibility.Collapsed;
                        // Same flag as ViewWorkingMainGrid sets, so the close handlers return to
                        // the main grid afterwards.
                        GlobalConstFile.reachedMainWorkingGrid = true;
                    });
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Adds one row for a folder already written to the database, without rebuilding the list,
        /// and watches it. The row goes to the end of the panel, while a later rebuild from the
        /// database puts the newest folder first. Touches the panel directly, so it needs the UI
        /// thread, as btn_ChooseAndFolder_Click provides.
        /// </summary>
        public void AddSelectedFolderIntoList(string folderPath)
        {
            try
            {
                // Only the last path segment becomes the row's name; for a drive root such as C:\
                // DirectoryInfo.Name is the root itself.
                System.IO.DirectoryInfo user = new System.IO.DirectoryInfo(folderPath);

                GlobalConstFile.stkpnl_UC_AddNewFolder.Orientation = Orientation.Vertical;
                // Not paused, true as the fifth argument, and no token or secret, like the rows
                // LoadSubDirs adds.
                ucAddFolder UC_NewAddFolder = new ucAddFolder(user.Name, this, folderPath, false, true, "", "");
                UC_NewAddFolder.Margin = new Thickness(0, 0, 0, 2);
                GlobalConstFile.stkpnl_UC_AddNewFolder.Children.Add(UC_NewAddFolder);
                // Points the scroll viewer at the shared panel in case it was not yet set by an
                // earlier rebuild.
                scroll_OnlineAccountCollection.Content = GlobalConstFile.stkpnl_UC_AddNewFolder;

                //Creating File Watcher To Know Any Modifications Add/Delete/Rename Etc
                CreateFileWatcher(folderPath);
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Puts one non-recursive watcher on path and one on each descendant directory found now,
        /// each raising OnChanged on creation, and records them in folderWatchers so the next
        /// rebuild disposes them. Folders created later get their watcher at the rebuild that their
        /// own creation event starts.
        /// </summary>
        public void CreateFileWatcher(string path)
        {
            // Listed before any watcher exists. An unreadable descendant makes GetDirectories
            // throw, so no watcher is made for this path at all, and the callers' catch blocks
            // carry on.
            string[] dirs = System.IO.Directory.GetDirectories(path, "*", System.IO.SearchOption.AllDirectories);
            // Create a new FileSystemWatcher and set its properties.
            System.IO.FileSystemWatcher watcher = new System.IO.FileSystemWatcher();
            // IncludeSubdirectories keeps its default of false, which is why each descendant gets
            // its own watcher below.
            watcher.Path = path;
            // Only the Created event is subscribed, so writes, renames and deletions raise nothing
            // here.
            watcher.NotifyFilter = System.IO.NotifyFilters.LastAccess | System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName;
            watcher.Created += new FileSystemEventHandler(OnChanged);
            watcher.EnableRaisingEvents = true;
            // Stored so GetAddedFolders_exist can dispose it on the next rebuild.
            folderWatchers.Add(watcher);

            for (int i = 0; i < dirs.Length; i++)
            {
                // A directory that vanished after listing, or cannot be watched, is skipped
                // without stopping the others.
                try
                {
                    System.IO.FileSystemWatcher watcher_inner = new System.IO.FileSystemWatcher();
                    // Each descendant path comes from the AllDirectories listing above, so every
                    // depth gets its own watcher.
                    watcher_inner.Path = dirs[i];
                    watcher_inner.NotifyFilter = System.IO.NotifyFilters.LastAccess | System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName;
                    watcher_inner.Created += new FileSystemEventHandler(OnChanged);
                    watcher_inner.EnableRaisingEvents = true;
                    folderWatchers.Add(watcher_inner);
                }
                catch (Exception )
                {
                }
            }
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // Runs on a watcher thread. A burst of creations starts one rebuild; events arriving
            // while it runs are dropped, and so are all events before ViewWorkingMainGrid first
            // creates the worker.
            if (bgw_checkModifiedDirectory != null && !bgw_checkModifiedDirectory.IsBusy)
                bgw_checkModifiedDirectory.RunWorkerAsync();
        }

        // get total backed up file count
        public void GetTotalBackedUpFiles()
        {
            DataTable tb = new DataTable();
            try
            {
                // The number shown is the remote monthly_quota_smugmug_windows figure returned by
                // checkIfFreeQuotaExceeds, and 0 when the request fails.
                int totalFilesBackedUp = checkIfFreeQuotaExceeds();
                // userCurrentPlan is set by the login check to 'free' or 'premium'; only 'free',
                // in any case, shows the limit and the Go Premium link.
                if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        linkLbl_GoPremium.Visibility = Visibility.Visible;
                        // The format '0,0' keeps at least two digits and groups thousands with
                        // commas: 5 shows as '05' and 1234 as '1,234'. The free plan adds the /500
                        // limit to the text.
                        lbl_TotalBackedUp.Content = totalFilesBackedUp.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture) + "/500  photos & videos backed up.";
                    });
                }
                else
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        linkLbl_GoPremium.Visibility = Visibility.Collapsed;
                        lbl_TotalBackedUp.Content = totalFilesBackedUp.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture) + " photos & videos backed up.";
                    });
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        public void GetTotalBackedUpFiles_atStart()
        {
            DataTable tb = new DataTable();
            try
            {
                // Read for both plans, but for a non-free plan the value is replaced below.
                int totalFilesBackedUp = checkIfFreeQuotaExceeds();
                if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE")
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        linkLbl_GoPremium.Visibility = Visibility.Visible;
                        lbl_TotalBackedUp.Content = totalFilesBackedUp.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture) + "/500  photos & videos backed up.";
                    });
                }
                else
                {
                    // For non-free plans the quota figure is replaced by uploaded counts. Example:
                    // 120 pictures and 30 videos give '150 photos & videos backed up.'
                    totalFilesBackedUp = getTotalPhVdCountAtStart();
                    this.Dispatcher.Invoke(() =>
                    {
                        linkLbl_GoPremium.Visibility = Visibility.Collapsed;
                        lbl_TotalBackedUp.Content = totalFilesBackedUp.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture) + " photos & videos backed up.";
                    });
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        // get total photo & video uploaded
        public int getTotalPhVdCountAtStart()
        {
            int phCount = 0;
            int vdCount = 0;
            int totalCount = 0;
            try
            {
                // Builds the same request as checkIfFreeQuotaExceeds; only the two count fields
                // are read from the answer.
                Dictionary<string, string> dataForSelectUserDetails = new Dictionary<string, string>();
                Dictionary<string, string> whereForSelectUserDetails = new Dictionary<string, string>();
                dataForSelectUserDetails.Add("user_id", GlobalConstFile.user_id_mineraTUser);
                // The values are empty strings; only the keys name the fields requested.
                whereForSelectUserDetails.Add("smugmug_pic_count_windows", "");
                whereForSelectUserDetails.Add("smugmug_vid_count_windows", "");
                whereForSelectUserDetails.Add("monthly_quota_smugmug_windows", "");
                // Indented formatting only adds white space; httpResponseFun URL-encodes both
                // texts before sending.
                string forData_SelectuserDetails = Newtonsoft.Json.JsonConvert.SerializeObject(dataForSelectUserDetails, Newtonsoft.Json.Formatting.Indented);
                string forWhere_SelectuserDetails = Newtonsoft.Json.JsonConvert.SerializeObject(whereForSelectUserDetails, Newtonsoft.Json.Formatting.Indented);
                // The argument order puts the user_id JSON into httpResponseFun's whereData, sent
                // as wh, and the field list into selectData, sent as data.
                string result_fr_SelectuserDetails = httpResponseFun("select", "0", "singleUploader_accountDetails", forData_SelectuserDetails, forWhere_SelectuserDetails);
                // The answer is unwrapped as text: the success prefix is removed and the last
                // character dropped. Example: '{"status":"success","data":[{...}]}' becomes
                // '[{...}]', which deserializes into a DataTable. An empty answer makes Remove
                // throw and ends in the catch.
                string getData_SelectuserDetails = result_fr_SelectuserDetails.Replace("{\"status\":\"success\",\"data\":", string.Empty);
                string replacedResult_SelectuserDetails = getData_SelectuserDetails.Remove(getData_SelectuserDetails.Length - 1, 1);
                // Each JSON object becomes one row, with columns named after its keys.
                DataTable tb_SelectuserDetails = JsonConvert.DeserializeObject<DataTable>(replacedResult_SelectuserDetails);
                if (tb_SelectuserDetails.Rows.Count > 0)
                {
                    // totalCount is set only after both counts parse, so a failure in either
                    // returns 0. Empty or non-numeric text makes Convert.ToInt32 throw.
                    phCount = Convert.ToInt32(tb_SelectuserDetails.Rows[0]["smugmug_pic_count_windows"].ToString());
                    vdCount = Convert.ToInt32(tb_SelectuserDetails.Rows[0]["smugmug_vid_count_windows"].ToString());
                    totalCount = phCount + vdCount;
                }
                // No row gives 0.
                return totalCount;
            }
            catch (Exception)
            {
                return totalCount;
            }
        }

        /// <summary>
        /// Adds one chosen folder without asking about sub-folders.
        /// </summary>
        private void btn_ChooseAndFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Forms.FolderBrowserDialog folderBrowserDialog = new Forms.FolderBrowserDialog();
                // Cancelling the dialog does nothing.
                if (folderBrowserDialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    System.IO.DirectoryInfo user = new System.IO.DirectoryInfo(folderBrowserDialog.SelectedPath);
                    // A false return is reported as already added; otherwise the row is appended
                    // without a full rebuild.
                    if (GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", user.Name, folderBrowserDialog.SelectedPath, "", "", ""))
                    {
                        AddSelectedFolderIntoList(folderBrowserDialog.SelectedPath);
                    }
                    else
                    {
                        MessageBox.Show("Folder already added.");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }


        /// <summary>
        /// Removes the stored Smugmug account after confirmation.
        /// </summary>
        private void img_RemoveConnectedSmugmugAccount_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Remove account clicked " + DateTime.Now);

                // Removal is allowed only while ShouldEnable is set; otherwise the user is told an
                // upload is running.
                if (GlobalConstFile.ShouldEnable)
                {
                    // The prompt shows the name held in GlobalConstFile, which
                    // GetAddedAccounts_exist loaded from the first account row.
                    MessageBoxResult rslt = MessageBox.Show("Do you want to remove Smugmug account <" + GlobalConstFile.Smugmug_User_Name + ">", "Remove", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (rslt == MessageBoxResult.Yes)
                    {
                        // Single quotes in the stored name and ID are doubled before being put
                        // into the SQL text, so O'Neil becomes O''Neil and stays inside its
                        // literal; a null value becomes an empty string.
                        string deleteUserAccount = "delete from folderAndAccountInfo where folderOrUserName='" + (GlobalConstFile.Smugmug_User_Name ?? "").Replace("'", "''") + "' and userAccountId='" + (GlobalConstFile.Smugmug_User_ID ?? "").Replace("'", "''") + "' and folderOrAccount='account'";
                        int result_fromdelete = mineraSqliteHelper.insertDeleteUpdateQuery(deleteUserAccount);
                        // Only a delete of exactly one row counts as success. Zero rows, when
                        // nothing matches, or more than one leave the UI and globals untouched.
                        if (result_fromdelete == 1)
                        {
                            // 'old' keeps the screen and hides the add-account image; it is shown
                            // again two steps below.
                            AddNewAccountToList("Not connected.", "old");
                            GlobalConstFile.Smugmug_User_ID = "";
                            GlobalConstFile.Smugmug_User_Name = "";
                            GlobalConstFile.RespToken_Smg = "";
                            GlobalConstFile.RespSecret_Smg = "";

                            // Set directly, which works because a mouse handler runs on the UI
                            // thread.
                            img_AddSmugmugAccount.Visibility = Visibility.Visible;

                            // The name and ID were already set to empty strings above, so those
                            // empty values are what this call receives, along with the user email.
                            GlobalConstFile.updateAccountInfoInMainDB_OnRemove(GlobalConstFile.SmugmugUploader_UserEmail, GlobalConstFile.Smugmug_User_Name, GlobalConstFile.Smugmug_User_ID);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    MessageBox.Show("Upload is in progress. Kindly pause upload and then remove", "Uploading", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Can be called from a worker thread. Disabling does not check ShouldEnable, while
        /// EnableCrossIconOfAccount only re-enables when ShouldEnable is true.
        /// </summary>
        public void DisableCrossIconOfAccount()
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    img_RemoveConnectedSmugmugAccount.IsEnabled = false;
                });
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        public void EnableCrossIconOfAccount()
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // If ShouldEnable is false the icon stays in whatever state it is in.
                    if (GlobalConstFile.ShouldEnable)
                    {
                        img_RemoveConnectedSmugmugAccount.IsEnabled = true;
                    }
                });
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Acts only on the first login on this machine: if a userInfo row already exists, nothing
        /// happens.
        /// </summary>
        public void GetCallFromGoogleFacebookBrowser(string emailAddress)
        {
            try
            {
                // Any row at all counts as an earlier login; the id value is not checked.
                string checkFirstTimeUse = "select id from userInfo";
                object first;
                first = mineraSqliteHelper.scalarQuery(checkFirstTimeUse);
                if (first == null)
                {
                    String macAddress = GetMACAddress();
                    // Stores MAC, platform and email in one row.
                    int rowUpdated = MAC_AddressExistOrNot(macAddress, "Windows", emailAddress);
                    // The rest runs only when exactly one row was inserted, so a failed insert
                    // leaves the login screen in place.
                    if (rowUpdated == 1)
                    {
                        GlobalConstFile.SmugmugUploader_UserEmail = emailAddress;
                        if (!bgw_putIntoLogEntries.IsBusy)
                            bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " New user login success " + DateTime.Now);

                        // The connect-account grid is shown before the remote plan calls, so the
                        // screen changes even if they are slow.
                        GoToConnectSmugmugGrid(emailAddress);
                        GlobalConstFile.SmugmugUploader_UserEmail = emailAddress;
                        // Same remote check and plan handling as CheckLoginStateInCurrentMachine,
                        // for the new user.
                        GlobalConstFile.verifyUserAndFix(emailAddress, "Smugmug Uploader", "Windows", "Free");
                        string result = GlobalConstFile.getUserPaidOrFree(emailAddress);
                        if (result.ToUpper() == "FREE")
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                GlobalConstFile.userCurrentPlan = "free";
                                this.Title = "Smugmug Uploader (Free)";
                            });
                        }
                        else if (result.ToUpper() == "PAID")
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                GlobalConstFile.userCurrentPlan = "premium";
                                this.Title = "Smugmug Uploader (Premium)";
                            });
                        }
                        // 'upload' lets the quota check refresh the remote count when the limit is
                        // reached.
                        performQuotaFunc("upload");
                    }
                }
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Greets the user with the given text, which GetCallFromGoogleFacebookBrowser passes as
        /// the email address.
        /// </summary>
        public void GoToConnectSmugmugGrid(string name)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    AllNewGridCollapse();
                    grid_TopMost.Visibility = Visibility.Visible;
                    grid_ConnectSmugmugAccount.Visibility = Visibility.Visible;
                    lbl_UserName.Content = "Welcome, " + name;
                });
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Hides all nine screen grids, the splash grid included. Each screen switch calls this
        /// first and then shows its own grids. It goes through the Dispatcher, so workers can call
        /// it.
        /// </summary>
        private void AllNewGridCollapse()
        {
            this.Dispatcher.Invoke(() =>
                        {
                            grid_LoginWithGoogleFB.Visibility = Visibility.Collapsed;
                            grid_ConnectSmugmugAccount.Visibility = Visibility.Collapsed;
                            grid_accountSuccessAndAddFolder.Visibility = Visibility.Collapsed;
                            grid_MainWorking.Visibility = Visibility.Collapsed;
                            grid_TopMost.Visibility = Visibility.Collapsed;
                            grid_Help.Visibility = Visibility.Collapsed;
                            grid_MyAccount.Visibility = Visibility.Collapsed;
                            grid_SplashScreen.Visibility = Visibility.Collapsed;
                            grid_showQuotaExpireInfo.Visibility = Visibility.Collapsed;
                        });
        }
        /// <summary>
        /// Inserts a userInfo row for this machine and returns the affected-row count, which is 1
        /// on success; any error returns 0.
        /// </summary>
        public int MAC_AddressExistOrNot(string macAddress, string platform, string loginEmail)
        {
            int rowsUpdated = 0;
            try
            {
                // Each value has its single quotes doubled and a null turned into an empty string,
                // so a quote cannot end its literal.
                string insertNewMachine = "INSERT INTO userInfo (mac_id, platform,loginEmail) VALUES ('" + (macAddress ?? "").Replace("'", "''") + "','" + (platform ?? "").Replace("'", "''") + "','" + (loginEmail ?? "").Replace("'", "''") + "')";
                rowsUpdated = mineraSqliteHelper.insertDeleteUpdateQuery(insertNewMachine);
                return rowsUpdated;
            }
            catch (Exception)
            {
                return rowsUpdated;
            }
        }

        /// <summary>
        /// Keeps the first non-empty PhysicalAddress text in the order the system lists the
        /// adapters.
        /// </summary>
        public String GetMACAddress()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            // Stays empty when there are no adapters or none report an address.
            String sMacAddress = string.Empty;
            foreach (NetworkInterface adapter in nics)
            {
                // Adapters with an empty address, such as loopback, leave the string empty, so the
                // next adapter is tried.
                if (sMacAddress == string.Empty)// only return MAC Address from first card  
                {
                    IPInterfaceProperties properties = adapter.GetIPProperties();
                    sMacAddress = adapter.GetPhysicalAddress().ToString();
                }
            }
            // The text is hex digits with no separators.
            return sMacAddress;
        }

        /// <summary>
        /// Opens the account browser from the main grid without blocking, with source 'old', when
        /// no account is stored yet.
        /// </summary>
        private void img_AddSmugmugAccount_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Add account clicked at mainPage " + DateTime.Now);

                //checkis account dded exist
                if (!CheckAlreadyOneAccountConnected())
                {
                    SmugmugBrowser objSmugmugBrowser = new SmugmugBrowser(this, "old");
                    objSmugmugBrowser.AuthenticateSmugmug();
                    objSmugmugBrowser.Show();
                }
                else
                {
                    MessageBox.Show("You have already connected a Smugmug account.To Connect other one please remove previous connceted account.", "Connect account", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }
        //get sub folder function
        private void LoadSubDirs(string dir, List<string> listOfSubFolders)
        {
            // Depth first: each directory is added to the list, stored in the database, given a
            // panel row and watchers, and only then are its children visited.
            listOfSubFolders.Add(dir);
            System.IO.DirectoryInfo folderName = new System.IO.DirectoryInfo(dir);
            //adding folder items in db
            GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", folderName.Name, dir, "", "", "");
            // Only the panel row goes through the Dispatcher; the database write and the watcher
            // setup run on the calling thread.
            this.Dispatcher.Invoke(() =>
            {
                // The fifth argument is true, as for any folder added by hand.
                ucAddFolder UC_NewAddFolder = new ucAddFolder(folderName.Name, this, dir, false, true, "", "");
                UC_NewAddFolder.Margin = new Thickness(0, 0, 0, 2);
                GlobalConstFile.stkpnl_UC_AddNewFolder.Children.Add(UC_NewAddFolder);
                scroll_OnlineAccountCollection.Content = GlobalConstFile.stkpnl_UC_AddNewFolder;
            });


            //Creating File Watcher To Know Any Modifications Add/Delete/Rename Etc
            CreateFileWatcher(dir);


            // Only direct children are listed here; the recursion reaches deeper levels. An
            // unreadable child makes GetDirectories throw, which ends the whole walk and is caught
            // by the click handler that started it.
            string[] dirs = System.IO.Directory.GetDirectories(dir);
            foreach (string subDir in dirs)
            {
                // Each level adds its own rows before going deeper, so a deep tree means deep
                // recursion.
                LoadSubDirs(subDir, listOfSubFolders);
            }
        }

        /// <summary>
        /// Adds a folder from the main grid, optionally with all its sub-folders.
        /// </summary>
        private void img_ChooseYourFolderMAIN_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Forms.FolderBrowserDialog folderBrowserDialog = new Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " selected folder for upload " + DateTime.Now);

                    // Only the folder name is taken from this; the full path is stored next to it.
                    System.IO.DirectoryInfo user = new System.IO.DirectoryInfo(folderBrowserDialog.SelectedPath);

                    //getting subfolder list
                    List<string> list_TreeViewList = new List<string>();
                    list_TreeViewList.Add(folderBrowserDialog.SelectedPath);
                    // Yes stores every descendant as its own folder row; No stores only the chosen
                    // folder.
                    MessageBoxResult msgBoxResultToBackupSubFolder = MessageBox.Show("Would you like to add sub-folders too for the upload?", "Add sub-folders", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (msgBoxResultToBackupSubFolder == MessageBoxResult.Yes)
                    {
                        if (!GlobalConstFile.checkFolderOrAccountExist(folderBrowserDialog.SelectedPath, "folder", ""))
                        {
                            // The duplicate check covers only the chosen folder. Descendants are
                            // stored through LoadSubDirs, which ignores
                            // addFolderOrAccountDetailsIntoDB's return value. The chosen folder is
                            // stored last, and GetAddedFolders_exist then rebuilds the panel and
                            // watchers from the database, replacing the rows and watchers
                            // LoadSubDirs made.
                            string[] dirs = System.IO.Directory.GetDirectories(folderBrowserDialog.SelectedPath);
                            foreach (string subDir in dirs)
                            {
                                LoadSubDirs(subDir, list_TreeViewList);
                            }
                            //Adding Main folder in DB
                            GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", user.Name, folderBrowserDialog.SelectedPath, "", "", "");
                            GetAddedFolders_exist();
                        }
                        else
                        {
                            MessageBox.Show("Folder already added.");
                            return;
                        }
                    }
                    else
                    {
                        // A false return is reported as already added and the list is left as it
                        // is.
                        if (GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", user.Name, folderBrowserDialog.SelectedPath, "", "", ""))
                        {
                            GetAddedFolders_exist();
                        }
                        else
                        {
                            MessageBox.Show("Folder already added.");
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }
        private void hyperlink_emailUs_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                // Marking the event handled stops the window from navigating itself.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        private void img_LoginWithGoogle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " login with google clicked " + DateTime.Now);

                // Authentication is started before the modal browser is shown.
                SmugmugUploader.GoogleLogin.GoogleBrowser objGoogleBrowser = new SmugmugUploader.GoogleLogin.GoogleBrowser(this);
                objGoogleBrowser.GoogleAuthentication();
                objGoogleBrowser.ShowDialog();
            }
            catch (Exception )
            {

            }
        }


        private void img_LoginWithFacebook_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {

                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " login with facebook clicked " + DateTime.Now);

                // Same steps as the Google login, through the Facebook browser.
                SmugmugUploader.FacebookLogin.FacebookBrowser objFacebookBrowser = new SmugmugUploader.FacebookLogin.FacebookBrowser(this);
                objFacebookBrowser.AuthenticateFacebook();
                objFacebookBrowser.ShowDialog();
            }
            catch (Exception )
            {
            }
        }

        #region connect a new account here at start
        private void img_ConnectSmugmugAccountStart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Connect smugmgu account at start cliked " + DateTime.Now);

                //checkis account dded exist
                if (!CheckAlreadyOneAccountConnected())
                {
                    // This start-screen entry passes 'new', where the main-grid entries pass
                    // 'old'. Like them, it opens only when no account is stored.
                    SmugmugBrowser objSmugmugBrowser = new SmugmugBrowser(this, "new");
                    objSmugmugBrowser.AuthenticateSmugmug();
                    objSmugmugBrowser.Show();
                }
                else
                {
                    MessageBox.Show("You have already connected a Smugmug account.To Connect other one please remove previous connceted account.", "Connect account", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }
        #endregion

        #region free plan quota
        /// <summary>
        /// Prompting form of the quota check. For a free user whose quota figure has reached or
        /// passed GlobalConstFile.freeUserQuota, a modal prompt offers the upgrade page; either
        /// answer sets informedUser and starts a count refresh. Returns true in that case, and
        /// false otherwise or on error.
        /// </summary>
        public bool performQuotaFunc()
        {
            // Stays false for non-free plans and for figures below the limit.
            bool isExceeds = false;
            try
            {
                int quotaExceeds = checkIfFreeQuotaExceeds();
                // The == branch and the > branch together make a 'reached or over' test. & on two
                // bools evaluates both sides and gives the same result as &&. Example: a figure
                // one above freeUserQuota takes the second branch.
                if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & quotaExceeds == GlobalConstFile.freeUserQuota)
                {
                    isExceeds = true;
                    // The limit in the text is fixed at 500 and is not read from freeUserQuota.
                    MessageBoxResult rslt = MessageBox.Show("You have exhausted the free plan limit of 500 photos & videos uploads. Please Upgrade to Premium for Unlimited uploads. Would you like to Upgrade?", "Smugmug Uploader Premium", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (rslt == MessageBoxResult.Yes)
                    {
                        GlobalConstFile.informedUser = true;
                        Process.Start("http://www.vendor.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
                        if (!bgw_updateCountInMain.IsBusy)
                            bgw_updateCountInMain.RunWorkerAsync();
                    }
                    else
                    {
                        // No opens no page, but the user still counts as informed and the count is
                        // still refreshed.
                        GlobalConstFile.informedUser = true;
                        if (!bgw_updateCountInMain.IsBusy)
                            bgw_updateCountInMain.RunWorkerAsync();
                    }
                }
                else if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & quotaExceeds > GlobalConstFile.freeUserQuota)
                {
                    isExceeds = true;
                    MessageBoxResult rslt = MessageBox.Show("You have exhausted the free plan limit of 500 photos & videos uploads. Please Upgrade to Premium for Unlimited uploads. Would you like to Upgrade?", "Smugmug Uploader Premium", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (rslt == MessageBoxResult.Yes)
                    {
                        GlobalConstFile.informedUser = true;
                        Process.Start("http://www.vendor.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
                        if (!bgw_updateCountInMain.IsBusy)
                            bgw_updateCountInMain.RunWorkerAsync();
                    }
                    else
                    {
                        GlobalConstFile.informedUser = true;
                        if (!bgw_updateCountInMain.IsBusy)
                            bgw_updateCountInMain.RunWorkerAsync();
                    }
                }
                // True only when one of the two branches ran, whatever the answer to the prompt.
                return isExceeds;
            }
            catch (Exception )
            {
                return isExceeds;
            }
        }

        private void bgw_updateCountInMain_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Exceptions from the refresh are swallowed, so a failed count update is silent.
                GlobalConstFile.getFlickrSmugmugOrganizerCount();
            }
            catch (Exception )
            { }
        }

        private void bgw_updateCountInMain_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Returns a number, not a flag: the monthly_quota_smugmug_windows field for
        /// GlobalConstFile.user_id_mineraTUser from the remote account details table. It is 0 when
        /// there is no row or anything fails, including an empty answer from httpResponseFun.
        /// </summary>
        public int checkIfFreeQuotaExceeds()
        {
            // Stays 0 when the answer has no rows.
            int freeUserTotalAllowedCount = 0;
            try
            {
                Dictionary<string, string> dataForSelectUserDetails = new Dictionary<string, string>();
                Dictionary<string, string> whereForSelectUserDetails = new Dictionary<string, string>();
                // The user id must already be set in GlobalConstFile; this request is keyed on it
                // alone.
                dataForSelectUserDetails.Add("user_id", GlobalConstFile.user_id_mineraTUser);
                whereForSelectUserDetails.Add("smugmug_pic_count_windows", "");
                whereForSelectUserDetails.Add("smugmug_vid_count_windows", "");
                whereForSelectUserDetails.Add("monthly_quota_smugmug_windows", "");
                string forData_SelectuserDetails = Newtonsoft.Json.JsonConvert.SerializeObject(dataForSelectUserDetails, Newtonsoft.Json.Formatting.Indented);
                string forWhere_SelectuserDetails = Newtonsoft.Json.JsonConvert.SerializeObject(whereForSelectUserDetails, Newtonsoft.Json.Formatting.Indented);
                // Same request as getTotalPhVdCountAtStart, so both make one network call each
                // when used together.
                string result_fr_SelectuserDetails = httpResponseFun("select", "0", "singleUploader_accountDetails", forData_SelectuserDetails, forWhere_SelectuserDetails);
                // Same text unwrapping as getTotalPhVdCountAtStart: prefix removed, last character
                // dropped.
                string getData_SelectuserDetails = result_fr_SelectuserDetails.Replace("{\"status\":\"success\",\"data\":", string.Empty);
                string replacedResult_SelectuserDetails = getData_SelectuserDetails.Remove(getData_SelectuserDetails.Length - 1, 1);
                // An answer that is not a JSON array of objects throws here and returns 0.
                DataTable tb_SelectuserDetails = JsonConvert.DeserializeObject<DataTable>(replacedResult_SelectuserDetails);
                if (tb_SelectuserDetails.Rows.Count > 0)
                {
                    freeUserTotalAllowedCount = Convert.ToInt32(tb_SelectuserDetails.Rows[0]["monthly_quota_smugmug_windows"].ToString());
                }
                return freeUserTotalAllowedCount;
            }
            catch (Exception )
            {
                // 0 on failure is compared with freeUserQuota by the quota checks like any other
                // figure.
                return 0;
            }
        }
        #endregion

        #region SendHTTPResponses 
        /// <summary>
        /// Posts one form-encoded request to mineraEndpoint and returns the raw body text. Any
        /// failure, from connecting to reading, returns an empty string instead of throwing, and
        /// the finally block closes the reader, stream and response either way.
        /// </summary>
        public static string httpResponseFun(String op, String ml, String tb, String whereData, String selectData)
        {
            // Declared outside the try so the finally block can close whichever of them were
            // opened.
            System.IO.StreamReader readStream = null;
            System.IO.Stream dataStream = null;
            WebResponse response = null;
            // The field order is key, op, ml, tb, data, wh. Only data and wh are URL-encoded, so
            // op, ml and tb must not contain & or =.
            String data = mineraKey + "&op=" + op + "&ml=" + ml + "&tb=" + tb + "&data=" + System.Web.HttpUtility.UrlEncode(selectData) + "&wh=" + System.Web.HttpUtility.UrlEncode(whereData); ;
            // Adds an empty mineraVersion field at the end of the body.
            data += "&mineraVersion=";
            String responseFromServer = "";
            try
            {
                // Create a request using a URL that can receive a post.
                WebRequest request = WebRequest.Create(mineraEndpoint);
                // Set the Method property of the request to POST.
                request.Method = "POST";
                // Create POST data and convert it to a byte array.
                byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(data);
                // Set the ContentType property of the WebRequest.
                request.ContentType = "application/x-www-form-urlencoded";
                // Set the ContentLength property of the WebRequest.
                request.ContentLength = byteArray.Length;
                // Get the request stream.
                dataStream = request.GetRequestStream();
                // Write the data to the request stream.
                dataStream.Write(byteArray, 0, byteArray.Length);
                // Close the Stream object.
                dataStream.Close();
                // Get the response.
                response = request.GetResponse();
                // The status line and later the body are also written to standard output.
                Console.WriteLine(((HttpWebResponse)response).StatusDescription);
                // Get the stream containing content returned by the server.
                dataStream = response.GetResponseStream();
                // Open the stream using a StreamReader for easy access.
                readStream = new System.IO.StreamReader(dataStream);
                // Read the content.
                responseFromServer = readStream.ReadToEnd();
                Console.WriteLine(responseFromServer);
                // Clean up the streams.
                return responseFromServer;
            }
            catch (Exception)
            {
                // Callers that strip a prefix and the last character from the result will then
                // throw on this empty string and end in their own catch.
                return "";
            }
            finally
            {
                // Closing in this order is harmless for an already-closed stream, so the close in
                // the try above and this one can both run.
                if (readStream != null) readStream.Close();
                if (dataStream != null) dataStream.Close();
                if (response != null) response.Close();
            }
        }

        #endregion


        #region show Expire Quota Message

        /// <summary>
        /// Screen form of the quota check. For a free user at or over freeUserQuota it shows the
        /// quota-expired grid and, unless source is 'close' in any letter case, refreshes the
        /// remote count. The close and logo handlers pass 'close'; the login paths pass 'upload'.
        /// </summary>
        public bool performQuotaFunc(String source)
        {
            bool isExceeds = false;
            try
            {
                // One remote request per call, so each return from My Account or Help makes one.
                int quotaExceeds = checkIfFreeQuotaExceeds();

                if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & quotaExceeds == GlobalConstFile.freeUserQuota)
                {
                    isExceeds = true;

                    // The grid is shown without AllNewGridCollapse, so it appears alongside
                    // whatever grid is already visible.
                    this.Dispatcher.Invoke(() =>
                    {
                        grid_showQuotaExpireInfo.Visibility = Visibility.Visible;
                    });
                    // 'close' skips the refresh, so returning to the main grid does not start a
                    // new remote count update.
                    if (source.ToUpper() != "CLOSE")
                    {
                        //updating count in main
                        if (!bgw_updateCountInMain.IsBusy)
                            bgw_updateCountInMain.RunWorkerAsync();
                    }
                }
                else if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & quotaExceeds > GlobalConstFile.freeUserQuota)
                {
                    isExceeds = true;
                    this.Dispatcher.Invoke(() =>
                    {
                        grid_showQuotaExpireInfo.Visibility = Visibility.Visible;
                    });
                    if (source.ToUpper() != "CLOSE")
                    {
                        //updating count in main
                        if (!bgw_updateCountInMain.IsBusy)
                            bgw_updateCountInMain.RunWorkerAsync();
                    }
                }
                // Same true or false result as the prompting form, for the same figures.
                return isExceeds;
            }
            catch (Exception )
            {
                return isExceeds;
            }
        }

        #endregion
        /// <summary>
        /// Counts local uploadStatus rows marked uploaded='1' for photos; a null result or an error
        /// gives 0. Unlike the My Account counts, rows without photoId or photosetId are included.
        /// </summary>
        public int GetPhotosUploadedCount()
        {
            try
            {
                string checkUploadSuccessCount = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo'";
                object number;
                number = mineraSqliteHelper.scalarQuery(checkUploadSuccessCount);
                // A count query normally returns a number, so the null branch covers a helper that
                // returns nothing.
                if (number != null)
                {
                    return Convert.ToInt32(number);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception )
            {
                return 0;
            }
        }

        /// <summary>
        /// Same as GetPhotosUploadedCount, for rows marked video.
        /// </summary>
        public int GetVideosUploadedCount()
        {
            try
            {
                string checkUploadSuccessCount = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video'";
                object number;
                number = mineraSqliteHelper.scalarQuery(checkUploadSuccessCount);
                if (number != null)
                {
                    return Convert.ToInt32(number);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception )
            {
                return 0;
            }
        }

        /// <summary>
        /// Start-screen version of img_ChooseYourFolderMAIN_MouseLeftButtonDown with the same
        /// sub-folder flow. Afterwards it switches to the main working grid and sets
        /// reachedMainWorkingGrid.
        /// </summary>
        private void img_ChooseFolderStart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Forms.FolderBrowserDialog folderBrowserDialog = new Forms.FolderBrowserDialog();
                if (folderBrowserDialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " folder selected " + DateTime.Now);

                    System.IO.DirectoryInfo user = new System.IO.DirectoryInfo(folderBrowserDialog.SelectedPath);

                    //getting subfolder list
                    List<string> list_TreeViewList = new List<string>();
                    // The list collects every added path, starting with the chosen folder.
                    list_TreeViewList.Add(folderBrowserDialog.SelectedPath);
                    MessageBoxResult msgBoxResultToBackupSubFolder = MessageBox.Show("Would you like to add sub-folders too for the upload?", "Add sub-folders", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (msgBoxResultToBackupSubFolder == MessageBoxResult.Yes)
                    {
                        // Only the chosen folder is checked for a duplicate; LoadSubDirs stores
                        // its descendants regardless.
                        if (!GlobalConstFile.checkFolderOrAccountExist(folderBrowserDialog.SelectedPath, "folder", ""))
                        {
                            string[] dirs = System.IO.Directory.GetDirectories(folderBrowserDialog.SelectedPath);
                            foreach (string subDir in dirs)
                            {
                                LoadSubDirs(subDir, list_TreeViewList);
                            }
                            //Adding Main folder in DB
                            GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", user.Name, folderBrowserDialog.SelectedPath, "", "", "");
                            GetAddedFolders_exist();
                        }
                        else
                        {
                            MessageBox.Show("Folder already added.");
                            return;
                        }
                    }
                    else
                    {
                        // An already-added folder returns early, so the screen stays on the
                        // add-folder grid.
                        if (GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", user.Name, folderBrowserDialog.SelectedPath, "", "", ""))
                        {
                            GetAddedFolders_exist();
                        }
                        else
                        {
                            MessageBox.Show("Folder already added.");
                            return;
                        }
                    }

                    // These direct property sets work because a mouse handler runs on the UI
                    // thread.
                    AllNewGridCollapse();
                    grid_MainWorking.Visibility = Visibility.Visible;
                    grid_TopMost.Visibility = Visibility.Visible;
                    img_AddSmugmugAccount.Visibility = Visibility.Collapsed;
                    GlobalConstFile.reachedMainWorkingGrid = true;
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// Cancels every close request and minimizes the window out of the taskbar, leaving the
        /// tray icon as the way back. Quit in the tray menu and the update path end the program
        /// through Application.Current.Shutdown.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                e.Cancel = true;
                // Minimizing first lets showMainWindow's minimized check restore the window later.
                WindowState = WindowState.Minimized;
                this.ShowInTaskbar = false;
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Returns from My Account. If the main grid was ever reached, it shows that grid again and
        /// reruns the quota check with 'close', so no count refresh starts. Otherwise it reruns the
        /// whole login check.
        /// </summary>
        private void img_CloseMyAccount_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Everything inside runs on the UI thread, including the login check's database
                // reads and remote calls in the else branch.
                this.Dispatcher.Invoke(() =>
                {
                    if (GlobalConstFile.reachedMainWorkingGrid)
                    {
                        AllNewGridCollapse();
                        grid_TopMost.Visibility = Visibility.Visible;
                        grid_MainWorking.Visibility = Visibility.Visible;
                        performQuotaFunc("close");
                        GlobalConstFile.reachedMainWorkingGrid = true;
                    }
                    else
                    {
                        // Without the main grid reached, the login check decides again which
                        // screen to show.
                        AllNewGridCollapse();
                        CheckLoginStateInCurrentMachine();
                    }
                });
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Same return logic as img_CloseMyAccount_MouseLeftButtonDown, for the help grid.
        /// </summary>
        private void img_CloseHelp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (GlobalConstFile.reachedMainWorkingGrid)
                    {
                        AllNewGridCollapse();
                        grid_TopMost.Visibility = Visibility.Visible;
                        grid_MainWorking.Visibility = Visibility.Visible;
                        performQuotaFunc("close");
                        GlobalConstFile.reachedMainWorkingGrid = true;
                    }
                    else
                    {
                        AllNewGridCollapse();
                        CheckLoginStateInCurrentMachine();
                    }
                });
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Opens the account page in the default browser, then logs the click.
        /// </summary>
        private void HyperLink_MyAccount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
                if (!bgw_putIntoLogEntries.IsBusy)
                    bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " My account clicked " + DateTime.Now);
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Fills the My Account fields from the first userInfo row and from local upload counts.
        /// </summary>
        private void loadMYaccountTab()
        {
            string query = "";
            try
            {                
                // userInfo_Ts is shown as the join date exactly as stored, with no date
                // formatting.
                query = "select loginEmail,userInfo_Ts from userInfo";
                DataTable tb = new DataTable();
                tb = mineraSqliteHelper.readerQuery(query);
                // With no userInfo row the text fields keep their previous content, but the counts
                // below are still filled.
                if (tb.Rows.Count > 0)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        txb_DateJoined.Text = tb.Rows[0]["userInfo_Ts"].ToString();
                        txb_EmailAddress.Text = tb.Rows[0]["loginEmail"].ToString();
                        txb_AccountType.Text = GlobalConstFile.userCurrentPlan;
                    });
                }

                //photo count
                string checkPhotoCount = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>''";
                object number_photo;
                // These counts require non-empty photoId and photosetId. In SQL a NULL compared
                // with <> '' is not true, so rows where either is NULL are left out as well.
                number_photo = mineraSqliteHelper.scalarQuery(checkPhotoCount);

                string checkVideoCount = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>''";
                object number_video;
                number_video = mineraSqliteHelper.scalarQuery(checkVideoCount);

                int totalPhotosBackedUp = 0;
                int totalVideosBackedUp = 0;

                // The conversion and formatting run inside the Invoke on the UI thread. With '0,0'
                // a count of 7 shows as '07' and 2500 as '2,500'.
                if (number_photo != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        totalPhotosBackedUp = Convert.ToInt32(number_photo);
                        txb_totalPhotoBacked.Text = totalPhotosBackedUp.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture);
                    });
                }
                if (number_video != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        totalVideosBackedUp = Convert.ToInt32(number_video);
                        txb_totalVideoBacked.Text = totalVideosBackedUp.ToString("0,0", System.Globalization.CultureInfo.InvariantCulture);
                    });
                }

            }
            catch (Exception )
            {
            }

        }

        private void img_SmugmugMainLogo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Clicking the logo uses the same return logic as the My Account and Help close
                // buttons.
                this.Dispatcher.Invoke(() =>
                {
                    if (GlobalConstFile.reachedMainWorkingGrid)
                    {
                        AllNewGridCollapse();
                        grid_TopMost.Visibility = Visibility.Visible;
                        grid_MainWorking.Visibility = Visibility.Visible;
                        performQuotaFunc("close");
                        GlobalConstFile.reachedMainWorkingGrid = true;
                    }
                    else
                    {
                        AllNewGridCollapse();
                        CheckLoginStateInCurrentMachine();
                    }
                });
            }
            catch (Exception )
            { }
        }

        private void HyperLink_HelpCenter_Click(object sender, RoutedEventArgs e)
        {
            if (!bgw_putIntoLogEntries.IsBusy)
                bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Help clicked " + DateTime.Now);

            // Logs the click, then swaps to the help grid with the top bar; the close button on
            // that grid uses reachedMainWorkingGrid to decide where to return.
            this.Dispatcher.Invoke(() =>
            {
                AllNewGridCollapse();
                grid_Help.Visibility = Visibility.Visible;
                grid_TopMost.Visibility = Visibility.Visible;
            });
        }

        private void HyperLink_GoPremium_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start("http://www.vendor.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
            }
            catch (Exception )
            { }
        }

        private void HyperLink_GoPremium_grid_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both Go Premium links open the same page; a failure to start the browser is
                // swallowed.
                Process.Start("http://www.vendor.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
            }
            catch (Exception )
            { }
        }


    }
}
