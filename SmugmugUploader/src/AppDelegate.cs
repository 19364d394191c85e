/*
 * Runs the app as a menu-bar item: at launch it empties the shared cookie store, builds the
 * status-bar menu, copies the bundled SQLite database into the container directory on first run,
 * starts a quiet update check and shows the main window. Update checks run on BackgroundWorker
 * threads; each reads a version string over HTTP, compares it with GlobalConstFile.versionno and,
 * if the user agrees, downloads an installer package into the temp folder. Dialogs are raised
 * through InvokeOnMainThread, which waits for the block to finish, so a worker can read answers
 * the block set. When the download completes, the package is opened and the app quits.
 */
using System;
using CoreGraphics;

using Foundation;
using AppKit;
using System.IO;
using System.Net;
using Facebook;
using System.ComponentModel;
using Mono.Data.Sqlite;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
namespace SmugmugUploader
{
    [Register ("AppDelegate")]
    public partial class AppDelegate : NSApplicationDelegate
	{
		/// <summary>
		/// Built once at launch from the status menu and item; the "Open" menu entry reshows this
		/// same instance instead of making a new one.
		/// </summary>
		MainWindowController mainWindowController;

        #region Instance Variables
        /// <summary>
        /// Refreshes counts through GlobalConstFile after the quit prompt closes; its completion
        /// handler does nothing.
        /// </summary>
        BackgroundWorker bgw_updateCountInMain;
        #endregion

        /// <summary>
        /// Manual and automatic checks use separate workers, so each has its own IsBusy guard and
        /// both may run at the same time.
        /// </summary>
        BackgroundWorker bgwCheckUpdate = new BackgroundWorker();
        BackgroundWorker bgwCheckUpdateAuto = new BackgroundWorker();

        /// <summary>
        /// Binds the native NSHomeDirectory function; it returns a raw native pointer, not a
        /// managed string.
        /// </summary>
        [DllImport("/System/Library/Frameworks/Foundation.framework/Foundation", EntryPoint = "NSHomeDirectory")]
        public static extern IntPtr NSHomeDirectory();

        public AppDelegate()
		{
		}
		/// <summary>
		/// Deletes every cookie from the process-wide shared store; Cookies is returned as a
		/// managed array, so deleting inside the loop doesn't disturb the iteration.
		/// </summary>
		public void clearCookie()
		{
			NSHttpCookieStorage cookies=NSHttpCookieStorage.SharedStorage;
			NSHttpCookie[] arrCookies=cookies.Cookies;
			foreach(NSHttpCookie cookie in arrCookies)
			{
				cookies.DeleteCookie(cookie);
			}

		}

        public override void DidFinishLaunching(NSNotification notification)
        {
            // Runs before any window exists, so every launch starts with an empty cookie store.
            clearCookie();
            // Handlers are attached only here; CheckUpdate and shutDownApplication start these
            // workers and depend on this wiring having run.
            bgwCheckUpdate.DoWork += new DoWorkEventHandler(bgwCheckUpdate_DoWork);
            bgwCheckUpdateAuto.DoWork += new DoWorkEventHandler(bgwCheckUpdateAuto_DoWork);

            bgw_updateCountInMain = new BackgroundWorker();
            bgw_updateCountInMain.DoWork += new DoWorkEventHandler(bgw_updateCountInMain_DoWork);
            bgw_updateCountInMain.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_updateCountInMain_RunWorkerCompleted);
            NSMenu submenu = new NSMenu();


            NSMenuItem item1 = new NSMenuItem("Open Smugmug Uploader");
            item1.Image = NSImage.ImageNamed("uplogo.png");
            // Scales each icon to 16 points so it fits a menu row.
            item1.Image.Size = new CGSize(16, 16);
            item1.Activated += showMainWindow;
            submenu.AddItem(item1);

            submenu.AddItem(NSMenuItem.SeparatorItem);

            NSMenuItem item2 = new NSMenuItem("About Us");
            item2.Image = NSImage.ImageNamed("backupinfo.png");
            item2.Image.Size = new CGSize(16, 16);
            item2.Activated += AboutUs;
            submenu.AddItem(item2);

            submenu.AddItem(NSMenuItem.SeparatorItem);

            NSMenuItem item3 = new NSMenuItem("Check Update");
            item3.Image = NSImage.ImageNamed("updates.png");
            item3.Image.Size = new CGSize(16, 16);
            item3.Activated += CheckUpdate;
            submenu.AddItem(item3);

            submenu.AddItem(NSMenuItem.SeparatorItem);

            NSMenuItem menuItemOut = new NSMenuItem("Quit");
            menuItemOut.Image = NSImage.ImageNamed("quite.png");
            menuItemOut.Image.Size = new CGSize(16, 16);
            menuItemOut.Activated += shutDownApplication;
            submenu.AddItem(menuItemOut);

            // A 30-point-wide status-bar item; the same submenu and item are handed to
            // MainWindowController.
            NSStatusItem statusItem = NSStatusBar.SystemStatusBar.CreateStatusItem(30);
            statusItem.Menu = submenu;
            statusItem.Image = NSImage.ImageNamed("uplogo.png");
            statusItem.HighlightMode = true;

            // The writable database lives in the container directory; the copy in the bundle's
            // Resources folder is only the template for first run.
            string strpath = System.IO.Path.Combine(ContainerDirectory, "smugmugUploader.sqlite");
            string strsourcepath = System.IO.Path.Combine(NSBundle.MainBundle.ResourcePath, "smugmugUploader.sqlite");

            string connectionString = "URI=file:" + strpath;

            // GlobalConstFile.conForInsert points at the container copy, so writes go there and
            // not into the app bundle.
            GlobalConstFile.conForInsert = new SqliteConnection(connectionString);

            byte[] data = File.ReadAllBytes(strsourcepath);

            FileInfo fi = new FileInfo(strpath);
            Console.WriteLine( fi.FullName);
            // Copies only when the file is absent, so an existing database and its data are kept
            // and later changes to the template don't reach it.
            if (!File.Exists(strpath))
            {
                File.WriteAllBytes(strpath,data);
            }

            // The automatic check starts without an argument, so its e.Argument is null.
            if (!bgwCheckUpdateAuto.IsBusy)
            {
                bgwCheckUpdateAuto.RunWorkerAsync();
            }

            mainWindowController = new MainWindowController(submenu, statusItem);
            mainWindowController.Window.MakeKeyAndOrderFront(this);

        }

        /// <summary>
        /// Raised by the WebClient started in either update worker once the package download ends.
        /// </summary>
        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // A failed or cancelled download leaves no whole package to open.
                if (e.Error != null || e.Cancelled)
                {
                    InvokeOnMainThread(delegate
                        {
                            NSAlert.WithMessage("Sorry, Smugmug Uploader could not be updated. Please contact us at team@updates.example for help.", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                        });
                    return;
                }
                InvokeOnMainThread(delegate
                    {

                        NSAlert.WithMessage("Smugmug Uploader latest Update download complete. Click 'OK' to install the update", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                        // GetTempPath ends with a directory separator, so plain concatenation
                        // gives the same path passed to DownloadFileAsync; OpenFile hands the
                        // package to its default app before Terminate quits.
                        NSWorkspace.SharedWorkspace.OpenFile(System.IO.Path.GetTempPath() + "SmugmugUploader.pkg");
                        NSApplication.SharedApplication.Terminate(this);
                    });

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Progress is only logged to the console; the user sees nothing while the download runs.
        /// </summary>
        void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Console.WriteLine("Download Percentage"+e.ProgressPercentage);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs on the worker thread; a failure in the count refresh is caught and not reported.
        /// </summary>
        void bgw_updateCountInMain_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                GlobalConstFile.getFlickrSmugmugOrganizerCount();
            }
            catch (Exception ex)
            {
            }

        }
        void bgw_updateCountInMain_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        /// <summary>
        /// Handler for the "Quit" menu item; asks for confirmation before terminating.
        /// </summary>
        void shutDownApplication(object sender, System.EventArgs e)
        {
            try
            {
                bool res = false;
                InvokeOnMainThread(delegate
                {


                    NSAlert alert = new NSAlert();
                    alert.AddButton("OK");
                    alert.AddButton("Cancel");
                    alert.MessageText = "Do you want to Exit Smugmug Uploader ?";
                    int r = (int)alert.RunModal();
                    Console.WriteLine(r);
                    // RunModal returns 1000 for the first added button, here "OK"; any other value
                    // counts as cancel.
                    if (r == 1000)
                    {
                        Console.WriteLine("YES");
                        res = true;
                    }
                    else
                    {
                        Console.WriteLine("No");
                        res = false;
                    }
                    // The count refresh starts whether the user chose OK or Cancel; the IsBusy
                    // guard avoids the InvalidOperationException that starting a running worker
                    // throws.
                    if (!bgw_updateCountInMain.IsBusy)
                    {
                        bgw_updateCountInMain.RunWorkerAsync();
                    }
                    if (res)
                    {
                        NSApplication.SharedApplication.Terminate(this);
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());

            }


        }
        /// <summary>
        /// Builds a new about window controller on each click.
        /// </summary>
        void AboutUs(object sender, System.EventArgs e)
        {
            AboutUSController aboutUs = new AboutUSController();
            aboutUs.ShowWindow(this);
         }

        void showMainWindow(object sender, System.EventArgs e)
        {
            try
            {
                mainWindowController.ShowWindow(this);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());

            }
        }

        /// <summary>
        /// Automatic check started at launch: it prompts only when a newer version exists and stays
        /// silent when current or on failure.
        /// </summary>
        void bgwCheckUpdateAuto_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                var myWebRequest = (HttpWebRequest)WebRequest.Create("https://www.updates.example/setupfiles/SmugmugUploader/update/mac/SmugmugUploader_new_version.txt");

                string str;
                using (HttpWebResponse myWebResponse = (HttpWebResponse)myWebRequest.GetResponse())
                using (var receiveStream = new StreamReader(myWebResponse.GetResponseStream()))
                    str = receiveStream.ReadToEnd();

                string updateVersionAct = str;
                // Dots are stripped so versions compare as integers; updateVersionAct keeps the
                // dotted text for the prompt.
                str = str.Replace(".", "");

                string strversion = "";
                strversion = GlobalConstFile.versionno;

                strversion = strversion.Replace(".", "");
                // Example: local versionno "1.2.3" becomes "123" + "03" = 12303; server text
                // "1.2.303" gives 12303, not greater, so no prompt; "1.2.304" gives 12304 and
                // prompts.
                String strdot = "03";
                strversion = strversion + strdot;
                // Convert.ToInt32 accepts surrounding whitespace such as a trailing newline;
                // non-numeric text or a value past int.MaxValue throws into the outer catch.
                if (Convert.ToInt32(str) > Convert.ToInt32(strversion))
                {

                    int r=0;
                    bool res = false;
                    // InvokeOnMainThread blocks until the alert closes, so res is set before the
                    // worker tests it below.
                    InvokeOnMainThread(delegate
                    {

                        NSAlert alert = new NSAlert();
                        alert.AddButton("YES");
                        alert.AddButton("NO");
                        alert.MessageText = "A new version of Smugmug Uploader (" + updateVersionAct + ") is available. It may take around 10 mins for update to get downloaded on your machine. After Installing, you will need to Exit and Start Smugmug Uploader again. Would you like to proceed with the update?";
                        r = (int)alert.RunModal();
                        // Zero means the first button, "YES", was chosen.
                        int i=r-1000;
                        if (i==0)
                        {
                            res = true;
                        }
                    });

                    if(res)
                    {
                        try
                        {
                            // This modal alert also blocks the worker, so the download begins only
                            // after the user dismisses it.
                            InvokeOnMainThread(delegate
                                {

                                    NSAlert.WithMessage("Smugmug Uploader latest Update downloading,please wait....", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                                });


                            WebClient client = new WebClient();

                            client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
                            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
                            // DownloadFileAsync returns at once and the worker finishes while the
                            // download continues; this catch covers only starting the request, and
                            // later failures arrive in client_DownloadFileCompleted.
                            client.DownloadFileAsync(new System.Uri("https://www.updates.example/setupfiles/SmugmugUploader/update/mac/SmugmugUploader.pkg"), System.IO.Path.GetTempPath() + "SmugmugUploader.pkg");
                        }
                        catch (Exception ex)
                        {
                            InvokeOnMainThread(delegate
                                {
                                    NSAlert.WithMessage("Sorry, Smugmug Uploader could not be updated. Please contact us at team@updates.example for help.", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                                });
                        }
                    }

                }
                else
                {
                    if (e.Argument == null)
                    {
                        InvokeOnMainThread(delegate
                        {
                        });
                    }
                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Manual check from the menu: same steps as the automatic check, but it also reports when
        /// the app is current and when the check fails.
        /// </summary>
        void bgwCheckUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                var myWebRequest = (HttpWebRequest)WebRequest.Create("https://www.updates.example/setupfiles/SmugmugUploader/update/mac/SmugmugUploader_new_version.txt");

                string str;
                using (HttpWebResponse myWebResponse = (HttpWebResponse)myWebRequest.GetResponse())
                using (var receiveStream = new StreamReader(myWebResponse.GetResponseStream()))
                    str = receiveStream.ReadToEnd();

                string updateVersionAct = str;
                str = str.Replace(".", "");

                string strversion = "";
                strversion = GlobalConstFile.versionno;

                strversion = strversion.Replace(".", "");
                String strdot = "03";
                strversion = strversion + strdot;
                // Same integer comparison as the automatic check: dots removed and "03" appended
                // to the local version.
                if (Convert.ToInt32(str) > Convert.ToInt32(strversion))
                {

                    int r=0;
                    bool res = false;
                    // Waits on the main thread for the answer; res stays false unless "YES" was
                    // clicked.
                    InvokeOnMainThread(delegate
                    {

                        NSAlert alert = new NSAlert();
                        alert.AddButton("YES");
                        alert.AddButton("NO");
                        alert.MessageText = "A new version of Smugmug Uploader (" + updateVersionAct + ") is available. It may take around 10 mins for update to get downloaded on your machine. After Installing, you will need to Exit and Start Smugmug Uploader again. Would you like to proceed with the update?";
                        r = (int)alert.RunModal();
                        int i=r-1000;
                        if (i==0)
                        {
                            res = true;
                        }
                    });

                    if(res)
                    {
                        try
                        {
                            InvokeOnMainThread(delegate
                                {

                                    NSAlert.WithMessage("Smugmug Uploader latest Update downloading,please wait....", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                                });


                            WebClient client = new WebClient();

                            client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
                            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadProgressCallback);
                            client.DownloadFileAsync(new System.Uri("https://www.updates.example/setupfiles/SmugmugUploader/update/mac/SmugmugUploader.pkg"), System.IO.Path.GetTempPath() + "SmugmugUploader.pkg");
                        }
                        catch (Exception ex)
                        {
                            InvokeOnMainThread(delegate
                                {
                                    NSAlert.WithMessage("Sorry, Smugmug Uploader could not be updated. Please contact us at team@updates.example for help.", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                                });
                        }
                    }

                }
                else
                {
                    // CheckUpdate starts this worker without an argument, so this message is shown
                    // on a manual check.
                    if (e.Argument == null)
                    {
                        InvokeOnMainThread(delegate
                        {

                            NSAlert.WithMessage("You are running latest version of Smugmug Uploader", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                        });
                    }
                }

            }
            catch (Exception ex)
            {
                // Offline, or the server's answer is not a version.
                if (e.Argument == null)
                {
                    // Shown only for failures before the download starts, such as no connection or
                    // a server answer that isn't a number.
                    InvokeOnMainThread(delegate
                    {
                        NSAlert.WithMessage("Sorry, Smugmug Uploader could not check for updates. Please try again later.", "OK", string.Empty, string.Empty, string.Empty).RunModal();
                    });
                }
            }
        }

        /// <summary>
        /// Menu handler; a click while a manual check is still running is ignored.
        /// </summary>
        void CheckUpdate(object sender, System.EventArgs e)
        {
            if (!bgwCheckUpdate.IsBusy)
            {
                bgwCheckUpdate.RunWorkerAsync();
            }

        }

        public override void WillTerminate(NSNotification notification)
        {
        }
        #region Private Variables   
        void ReleaseDesignerOutlets()
        {
        }
        #endregion

    }
}
