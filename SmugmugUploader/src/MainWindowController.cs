/*
 * Runs the main window of a macOS uploader that sends photos and videos from watched local folders
 * to a SmugMug account. At construction it starts background workers: one reads the stored login
 * and plan, and one posts a launch log line. It then picks one of four panels: login, connect
 * account, choose folder or the folder list. It decides from rows in the local
 * folderAndAccountInfo and userInfo tables, read through mineraSqliteHelper. The `check` field
 * remembers which panel is current so the help, accounts and home buttons can restore it. Each
 * stored folder gets a FolderTableViewUIController row and a FileSystemWatcher, and a created file
 * or folder rebuilds the whole list on a worker. Plan quota and backed-up counts come from a form
 * POST made by httpResponseFun, whose JSON reply is unwrapped into a DataTable. Work done on
 * workers touches the UI only through InvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SmugmugUploader;
using System.Text;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.Net;
using System.Web;
using System.Globalization;
using System.Web.Services;
namespace SmugmugUploader
{
    [Register("MainWindowController")]
    public class MainWindowController : NSWindowController
    {
		/// <summary>
		/// Holds "conectSmug", "chooseFolder" or "FolderDetails" once a panel has been chosen; it
		/// stays null before that, and the close and home buttons then restore no panel.
		/// </summary>
		string check;
		NSView docView;
		/// <summary>
		/// The row most recently built by either addNewFolderUI overload; its view height is used
		/// to grow the document view.
		/// </summary>
		FolderTableViewUIController folderObj;
		/// <summary>
		/// Created in ViewWorkingMainGrid and null until then; OnChanged checks for null because
		/// watchers may fire before it exists.
		/// </summary>
		BackgroundWorker bgw_checkModifiedDirectory;
		// The watchers of the listed folders, disposed when the list is built again.
		List<FileSystemWatcher> folderWatchers = new List<FileSystemWatcher>();
		// The listed folder rows, whose uploads stop when the list is built again.
		List<FolderTableViewUIController> folderRows = new List<FolderTableViewUIController>();

		/// <summary>
		/// Runs CheckLoginStateInCurrentMachine off the main thread at construction.
		/// </summary>
		BackgroundWorker bgw_OnAppStart;
        /// <summary>
        /// Posts one log message at a time; callers skip sending while it is busy, so such a
        /// message is dropped rather than queued.
        /// </summary>
        BackgroundWorker bgw_putIntoLogEntries;
        /// <summary>
        /// Refreshes a count through GlobalConstFile once the free quota is reached; started only
        /// from performQuotaFunc(string).
        /// </summary>
        BackgroundWorker bgw_updateCountInMain;

        NSMenu nsMenuTemp;
        NSStatusItem statusItmTemp;
        /// <summary>
        /// Endpoint and key prefix put at the front of every form post built in httpResponseFun.
        /// </summary>
        private static string mineraEndpoint = "https://api.uploader.example/json_api.php";
        private static string mineraKey = "key=YOUR_API_KEY";
        /// <summary>
        /// Shared by every button that opens a login or connect web window; it holds that window's
        /// modal session while its loop runs.
        /// </summary>
        IntPtr modalSession;
        /// <summary>
        /// Set inside LoadSubDirs' main-thread block and read right after it to create the watcher
        /// for the same folder.
        /// </summary>
        string fullPath;




        #region These methods are used to construct a Window

        // Called when created from unmanaged code
        public MainWindowController(IntPtr handle) : base(handle)
        {

        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public MainWindowController(NSCoder coder) : base(coder)
        {

        }

        /// <summary>
        /// Stores the menu and status item, then wires three workers. The login-state worker is
        /// started at once, and the log worker is given the launch message. Any exception during
        /// this setup is dropped silently.
        /// </summary>
        public MainWindowController(NSMenu menu, NSStatusItem statusItm) : base("MainWindow")
        {
            try
            {
                nsMenuTemp = menu;
                statusItmTemp = statusItm;

                bgw_OnAppStart = new BackgroundWorker();
				// The login check runs on this worker and again from LoadXib through AwakeFromNib,
				// so it can happen twice at startup.
				bgw_OnAppStart.DoWork +=
					new DoWorkEventHandler(bgw_OnAppStart_DoWork);
				bgw_OnAppStart.RunWorkerCompleted +=
					new RunWorkerCompletedEventHandler(bgw_OnAppStart_RunWorkerCompleted);
				bgw_OnAppStart.RunWorkerAsync();


                bgw_putIntoLogEntries = new BackgroundWorker();
                bgw_putIntoLogEntries.DoWork +=
                    new DoWorkEventHandler(bgw_putIntoLogEntries_DoWork);
                bgw_putIntoLogEntries.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(bgw_putIntoLogEntries_RunWorkerCompleted);



                bgw_updateCountInMain = new BackgroundWorker();
                bgw_updateCountInMain.DoWork +=
                    new DoWorkEventHandler(bgw_updateCountInMain_DoWork);
                bgw_updateCountInMain.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(bgw_updateCountInMain_RunWorkerCompleted);

               

                if (!bgw_putIntoLogEntries.IsBusy)
                {

                    bgw_putIntoLogEntries.RunWorkerAsync(" Smugmug Uploader Luanching ");
                }


            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Fetches the count through GlobalConstFile; failures are swallowed, and the empty
        /// completion handler means nothing is shown when it finishes.
        /// </summary>
        private void bgw_updateCountInMain_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                GlobalConstFile.getFlickrSmugmugOrganizerCount();
            }
            catch (Exception ex)
            {
            }
        }
        private void bgw_updateCountInMain_RunWorkerCompleted(object sender,
                     RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// Appends the current time to the message passed as the worker argument and posts it under
        /// the log token; a null argument throws, and that exception is dropped.
        /// </summary>
        private void bgw_putIntoLogEntries_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string message = e.Argument.ToString();
                GlobalConstFile.postToLogentries(GlobalConstFile.token_log_smugmug, message + DateTime.Now);
            }
            catch (Exception ex)
            {
            }
        }
        private void bgw_putIntoLogEntries_RunWorkerCompleted(object sender,
                   RunWorkerCompletedEventArgs e)
        {
        }
        private void bgw_OnAppStart_RunWorkerCompleted(object sender,
                      RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Sets the button tooltips and hooks window closing, then builds the first screen through
        /// LoadXib.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();


            removeAccountLabel.ToolTip = "Click to remove Smugmug account.";
            helpCloseLabel.ToolTip = "Close";
            accountCloseLabel.ToolTip = "Close";

            // Delegate.Combine keeps any earlier predicate. A multicast delegate returns the value
            // of its last target, so the added lambda decides, and closing is always allowed after
            // Close is called.
            Window.WindowShouldClose = Delegate.Combine(Window.WindowShouldClose, new NSObjectPredicate((NSObject sender) => { this.Close(); return true; })) as NSObjectPredicate;
            LoadXib();
        }

        /// <summary>
        /// Clears mainView and shows the splash view. It hides the quota banner, runs the quota
        /// check that may show the banner again, then swaps the splash for the login view and
        /// checks the stored login. The banner must be hidden before performQuotaFunc so that only
        /// a reached quota leaves it visible.
        /// </summary>
        public void LoadXib()
        {
            NSView[] views = mainView.Subviews;

            foreach (NSView subView in views)
            {
                subView.RemoveFromSuperview();

            }
            mainView.AddSubview(splashScreen);
		
            base.InvokeOnMainThread(new Action(() =>
            {
				bluescroll.Hidden = true;
			}));

			performQuotaFunc("upload");
			

			base.InvokeOnMainThread(new Action(() =>
            {
				
                mainView.AddSubview(loginView);
                splashScreen.RemoveFromSuperview();

            }));
            CheckLoginStateInCurrentMachine();
        }
        /// <summary>
        /// Hides the base Window property with a cast to MainWindow, which throws if the loaded
        /// window is of another type.
        /// </summary>
        public new MainWindow Window
        {
            get { return (MainWindow)base.Window; }
        }
        /// <summary>
        /// Chooses the panel for a logged-in user. With no account it shows the connect panel; with
        /// an account but no folder it shows choose-folder; with both it shows the folder list and
        /// hides the add-account button. It then loads the account and folder list and creates the
        /// rebuild worker. It shows the backed-up total last.
        /// </summary>
        public void ViewWorkingMainGrid(string userName)
        {
            try
            {
                if (!CheckAlreadyOneAccountConnected())
                {
                    base.InvokeOnMainThread(new Action(() =>
                    {
                        NSView[] views = mainView.Subviews;

                        foreach (NSView subView in views)
                        {
                            subView.RemoveFromSuperview();

                        }
                        check = "conectSmug";
                        connectTopView.AddSubview(ucAddFolder);
                        mainView.AddSubview(connectSmugmugCustomView);
                        welcomeLabel.StringValue = "Welcome, " + userName;
                    }));
                }
                else
                {
                    if (!isFolderAssociated())
                    {
                        base.InvokeOnMainThread(new Action(() =>
                        {
                            check = "chooseFolder";
                            NSView[] views = mainView.Subviews;

                            foreach (NSView subView in views)
                            {
                                subView.RemoveFromSuperview();

                            }
                            chooseTopView.AddSubview(ucAddFolder);
                            mainView.AddSubview(chooseFolderCustomView);
                            welcomeLabel.StringValue = "Welcome, " + userName;
                        }));

                    }
                    else
                    {
                        base.InvokeOnMainThread(new Action(() =>
                        {
                            check = "FolderDetails";
                            NSView[] views = mainView.Subviews;

                            foreach (NSView subView in views)
                            {
                                subView.RemoveFromSuperview();

                            }

                            img_AddSmugAccount.Hidden = true;
                            folderTopView.AddSubview(ucAddFolder);
                            mainView.AddSubview(folderCustomView);
                            welcomeLabel.StringValue = "Welcome, " + userName;
                            GlobalConstFile.reachedMainWorkingGrid = true;
                        }));
                    }

                }

                // Both calls run after the panel switch is queued. The folder list is rebuilt from
                // the database and its watchers are created here.
                GetAddedAccounts_exist();
                GetAddedFolders_exist();

                // Made after the first folder list, and replaced on each call of this method;
                // until then OnChanged ignores watcher events.
                bgw_checkModifiedDirectory = new BackgroundWorker();
                bgw_checkModifiedDirectory.DoWork +=
                    new DoWorkEventHandler(bgw_checkModifiedDirectory_DoWork);
                bgw_checkModifiedDirectory.RunWorkerCompleted +=
                    new RunWorkerCompletedEventHandler(bgw_checkModifiedDirectory_RunWorkerCompleted);



                GetTotalBackedUpFiles_atStart();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Rebuilds the folder list and watchers on the worker thread; GetAddedFolders_exist
        /// marshals its own UI work to the main thread.
        /// </summary>
        private void bgw_checkModifiedDirectory_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                GetAddedFolders_exist();
            }
            catch (Exception ex)
            {
                // Exceptions are shown as alerts only when GlobalConstFile.ShowCatchException is
                // set; otherwise they vanish.
                if (GlobalConstFile.ShowCatchException)
                {
                    NSAlert alert = new NSAlert() { AlertStyle = NSAlertStyle.Informational, InformativeText = ex.ToString(), MessageText = string.Empty };
                    alert.RunModal();
                }

            }
        }

        private void bgw_checkModifiedDirectory_RunWorkerCompleted(object sender,
                     RunWorkerCompletedEventArgs e)
        {
        }

        #endregion
        #region Method to perform DB operation

        /// <summary>
        /// Reads account rows on the main thread and uses only the first one. It shows its name and
        /// copies name, id, token and secret into GlobalConstFile. With no rows the label reads
        /// "Not connected.".
        /// </summary>
        public void GetAddedAccounts_exist()
        {
            try
            {
                base.InvokeOnMainThread(new Action(() =>
                {


                    DataTable tb_existUserOrNot = new DataTable();

                    string checkTBexistUserOrNot_cmdText = "select folderOrUserName,userAccountId,token,token_secret from folderAndAccountInfo where folderOrAccount='account'";

                    tb_existUserOrNot = mineraSqliteHelper.readerQuery(
                       checkTBexistUserOrNot_cmdText);

                    if (tb_existUserOrNot.Rows.Count > 0)
                    {


                        // Column 0 is folderOrUserName, the first column in the select list.
                        AddNewAccountToList(tb_existUserOrNot.Rows[0][0].ToString(), "old");
                        GlobalConstFile.Smugmug_User_Name = tb_existUserOrNot.Rows[0]["folderOrUserName"].ToString();
                        GlobalConstFile.Smugmug_User_ID = tb_existUserOrNot.Rows[0]["userAccountId"].ToString();
                        GlobalConstFile.RespToken_Smg = tb_existUserOrNot.Rows[0]["token"].ToString();
                        GlobalConstFile.RespSecret_Smg = tb_existUserOrNot.Rows[0]["token_secret"].ToString();
                    }
                    else
                    {
                        AddNewAccountToList("Not connected.", "old");

                    }

                }));
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Shows the backed-up count in the bottom label. On the free plan it shows the monthly
        /// count from the server over 500 and shows the upgrade link. Otherwise it shows
        /// GlobalConstFile.totalbackedUpCount and hides the link. The "0,0" format pads to two
        /// digits and groups thousands: 5 gives "05", 1234 gives "1,234".
        /// </summary>
        public void GetTotalBackedUpFiles()
        {
            DataTable tb_uploadData = new DataTable();
            try
            {
                int totalFilesBackedUp = checkIfFreeQuotaExceeds();
                // The server count is fetched on every plan but kept only on the free branch; the
                // premium branch replaces it.
                if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE")
                {

                    base.InvokeOnMainThread(new Action(() =>
                    {
                        goPremiumLabel.Hidden = false;
                        h1.Hidden = false;
                        bottomTotalUploadCount.StringValue = totalFilesBackedUp.ToString("0,0", CultureInfo.InvariantCulture) + "/500  photos & videos backed up.";

                    }));
                }
                else
                {
                    totalFilesBackedUp = GlobalConstFile.totalbackedUpCount;


                    base.InvokeOnMainThread(new Action(() =>
                    {
                        goPremiumLabel.Hidden = true;
                        h1.Hidden = true;
                        bottomTotalUploadCount.StringValue = totalFilesBackedUp.ToString("0,0", CultureInfo.InvariantCulture) + " photos & videos backed up.";

                    }));
                }
            }
            catch (Exception ex)
            {

            }

        }


        /// <summary>
        /// Same as GetTotalBackedUpFiles, except the premium count comes from the server's picture
        /// and video counts through getTotalPhVdCountAtStart.
        /// </summary>
        public void GetTotalBackedUpFiles_atStart()
        {
            DataTable tb_uploadData = new DataTable();
            try
            {
                int totalFilesBackedUp = checkIfFreeQuotaExceeds();
                if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE")
                {

                    base.InvokeOnMainThread(new Action(() =>
                    {
                        goPremiumLabel.Hidden = false;
                        h1.Hidden = false;
                        bottomTotalUploadCount.StringValue = totalFilesBackedUp.ToString("0,0", CultureInfo.InvariantCulture) + "/500  photos & videos backed up.";

                    }));
                }
                else
                {

                    totalFilesBackedUp = getTotalPhVdCountAtStart();

                    base.InvokeOnMainThread(new Action(() =>
                    {
                        goPremiumLabel.Hidden = true;
                        h1.Hidden = true;
                        bottomTotalUploadCount.StringValue = totalFilesBackedUp.ToString("0,0", CultureInfo.InvariantCulture) + " photos & videos backed up.";

                    }));
                }
            }
            catch (Exception ex)
            {

            }
        }
      

		/// <summary>
		/// Asks the server for this user's account details and returns pictures plus videos, for
		/// example 120 + 30 = 150. It returns 0 when no row comes back or any step fails, including
		/// an empty reply, where Remove at index -1 throws.
		/// </summary>
		public int getTotalPhVdCountAtStart()
		{
			int pic_count = 0;
			int vid_count = 0;
			int total_PhVid_count = 0;
			try
			{
				Dictionary<string, string> userdatawhere = new Dictionary<string, string>();
				Dictionary<string, string> userdataselect = new Dictionary<string, string>();

				userdatawhere.Add("user_id", GlobalConstFile.user_id_mineraTUser);
				userdataselect.Add("smugmug_pic_count_mac", "");
				userdataselect.Add("smugmug_vid_count_mac", "");
				userdataselect.Add("monthly_quota_smugmug_mac", "");

				var json_userdatawhere = JsonConvert.SerializeObject(userdatawhere, Newtonsoft.Json.Formatting.Indented);
				var json_userdataselect = JsonConvert.SerializeObject(userdataselect, Newtonsoft.Json.Formatting.Indented);
				// The where and select dictionaries become JSON objects. The select values are
				// empty strings, so only the keys name the wanted columns.
				string res = httpResponseFun("select", "0", "singleUploader_accountDetails", json_userdatawhere, json_userdataselect);
				// Cuts the success wrapper down to its data array:
				// `{"status":"success","data":[...]}` becomes `[...]` once the last character, the
				// closing brace, is removed. Any other reply shape is left to the deserializer,
				// and a failure there returns 0.
				string res1 = res.Replace("{\"status\":\"success\",\"data\":", "");
				string res2 = (res1).Remove((res1).Length - 1, 1);
				DataTable tb_uploadData = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(res2);

				if (tb_uploadData.Rows.Count > 0)
				{
					pic_count = Convert.ToInt32(tb_uploadData.Rows[0]["smugmug_pic_count_mac"].ToString());
					vid_count = Convert.ToInt32(tb_uploadData.Rows[0]["smugmug_vid_count_mac"].ToString());
					total_PhVid_count = pic_count + vid_count;
				}

				return total_PhVid_count;
			}
			catch (Exception ex)
			{
				return total_PhVid_count;
			}
		}
		#endregion
		#region Button Events
		//loginGoogle
		[Action("loginGoogleButton:")]
		void loginGoogleButton(NSObject sender)
		{
			// Marks the connect panel as current before the login window opens, so a later close
			// or home press returns there.
			check = "conectSmug";
			GmailWebViewController webcnt = new GmailWebViewController(this);
			webcnt.ShowWindow(webcnt.Window);

			// Runs the login window as a modal session. Each pass processes the session once and
			// then the current run loop, until the controller reports Running as false.
			modalSession = NSApplication.SharedApplication.BeginModalSession(webcnt.Window);
			NSRunResponse runResp = NSRunResponse.Continues;
			while (webcnt.Running && runResp == NSRunResponse.Continues)
			{
				NSApplication.SharedApplication.RunModalSession(modalSession);
				NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
			}
			NSApplication.SharedApplication.EndModalSession(modalSession);
		}
		//loginFacebook
		[Action("loginFacebookButton:")]
		void loginFacebookButton(NSObject sender)
		{
			// Same flow as the Google login, but an exception here is shown as an alert with its
			// message.
			check = "conectSmug";
			try
			{


				FacebookWebViewController webcnt = new FacebookWebViewController(this);
				webcnt.ShowWindow(webcnt.Window);

				modalSession = NSApplication.SharedApplication.BeginModalSession(webcnt.Window);
				NSRunResponse runResp = NSRunResponse.Continues;
				while (webcnt.Running && runResp == NSRunResponse.Continues)
				{
					NSApplication.SharedApplication.RunModalSession(modalSession);
					NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
				}
				NSApplication.SharedApplication.EndModalSession(modalSession);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				NSAlert.WithMessage(ex.Message, "Ok", string.Empty, string.Empty, string.Empty).RunModal();
			}
		}

		//connectSmugmug

		[Action("connectSmugmugButton:")]
		void connectSmugmugButton(NSObject sender)
		{
			// Only one account may be linked: the web window opens only when no non-empty
			// userAccountId is stored; otherwise an alert explains and the method returns.
			try
			{
				if (!CheckAlreadyOneAccountConnected())
				{
					SmugmugWebViewController webcnt = new SmugmugWebViewController(this, "new");
					webcnt.ShowWindow(webcnt.Window);

					modalSession = NSApplication.SharedApplication.BeginModalSession(webcnt.Window);
					NSRunResponse runResp = NSRunResponse.Continues;
					while (webcnt.Running && runResp == NSRunResponse.Continues)
					{
						NSApplication.SharedApplication.RunModalSession(modalSession);
						NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
					}
					NSApplication.SharedApplication.EndModalSession(modalSession);
				}
				else
				{
					NSAlert alert = new NSAlert { AlertStyle = NSAlertStyle.Informational, InformativeText = "You have already connected a Smugmug account.To Connect other one please remove previous connceted account.", MessageText = "Connect account" };
					alert.RunModal();
					return;
				}

			}
			catch (Exception ex)
			{
				if (GlobalConstFile.ShowCatchException)
				{
					NSAlert alert = new NSAlert() { AlertStyle = NSAlertStyle.Informational, InformativeText = ex.ToString(), MessageText = string.Empty };
					alert.RunModal();
				}
			}
		}

		/// <summary>
		/// Runs on the startup worker; the method itself marshals its UI changes to the main
		/// thread.
		/// </summary>
		void bgw_OnAppStart_DoWork(object sender, DoWorkEventArgs e)
		{
			CheckLoginStateInCurrentMachine();
		}

		#endregion

		#region This method is used for checking if the user is already connected with google or not.

		/// <summary>
		/// Reads the stored login email. With none, it shows the login view. With one, it records
		/// the email, verifies the user and fetches the plan. It sets the window title to Free or
		/// Premium, then builds the working panel, with the email shown in the welcome label.
		/// </summary>
		public void CheckLoginStateInCurrentMachine()
		{
			try
			{

				string checkLoginCmdText = "select loginEmail from userInfo";
				object obj = mineraSqliteHelper.scalarQuery(checkLoginCmdText);
				if (obj != null)
				{
					GlobalConstFile.SmugmugUploader_UserEmail = obj.ToString();
					GlobalConstFile.verifyUserAndFix(obj.ToString(), "Smugmug Uploader", "Mac", "Free");

					var Plan = GlobalConstFile.getUserPaidOrFree(obj.ToString());

					// The raw plan string is stored first. The main-thread block below overwrites
					// it with "free" or "premium", and other code compares it upper-cased with
					// "FREE". A plan that is neither FREE nor PAID keeps its raw value and leaves
					// the title unchanged.
					GlobalConstFile.userCurrentPlan = Plan;

					if (Plan.ToUpper() == "FREE")
					{
						base.InvokeOnMainThread(new Action(() =>
						{
							GlobalConstFile.userCurrentPlan = "free";
							Window.Title = "Smugmug Uploader (Free)";
						}));
					}
					else if (Plan.ToUpper() == "PAID")
					{
						base.InvokeOnMainThread(new Action(() =>
						{
							GlobalConstFile.userCurrentPlan = "premium";
							Window.Title = "Smugmug Uploader (Premium)";

						}));
					}


					ViewWorkingMainGrid(obj.ToString());
				}
				else
				{
					ViewLoginGrid();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Adds the login view on top of whatever mainView already holds; nothing is removed first.
		/// </summary>
		public void ViewLoginGrid()
		{
			try
			{
				base.InvokeOnMainThread(new Action(() =>
				{

					mainView.AddSubview(loginView);

				}));
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// True only when the first non-null userAccountId is a non-empty string. A null result, an
		/// empty string or any exception gives false, which lets the connect window open.
		/// </summary>
		public bool CheckAlreadyOneAccountConnected()
		{
			try
			{
				string checkConnectedCmdText = "select userAccountId from folderAndAccountInfo where userAccountId is not null";
				object obj = mineraSqliteHelper.scalarQuery(checkConnectedCmdText);

				if (obj != null)
				{
					if (obj.ToString() != string.Empty)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}

			}
			catch (Exception ex)
			{
				return false;
			}
		}


		//chooseFolder
		[Action("chooseFolderButton:")]
		void chooseFolderButton(NSObject sender)
		{
			// Create a Open Panel
			var panel = NSOpenPanel.OpenPanel;
			// Only directories can be picked; the panel floats above other windows.
			panel.FloatingPanel = true;


			panel.CanChooseDirectories = true;
			panel.CanChooseFiles = false;

			// 1 is the OK response; anything else, such as Cancel, ends the handler.
			var result = (int)panel.RunModal();

			// Check result of selection
			if (result != 1) return;

			// Grab a copy of all the selected file urls
			if (panel.Urls == null) return;
			// Each picked folder is handled in turn. An "already added" alert returns from the
			// whole method, so folders after it are skipped.
			foreach (var url in panel.Urls)
			{
				Console.WriteLine(url);

				string dirName = url.ToString();
				DirectoryInfo folderName = new DirectoryInfo(dirName);
				List<string> listOfSubFolders = new List<string>();
				listOfSubFolders.Add(url.ToString());

				string message = "Would you like to add sub-folders too for the upload?";
				var alert = new NSAlert();
				alert.AlertStyle = NSAlertStyle.Critical;
				alert.InformativeText = message;
				alert.MessageText = "Add sub-folders";
				alert.AddButton("Yes");
				alert.AddButton("No");
				nint returnValue = alert.RunModal();
				Console.WriteLine(returnValue);


				// 1000 is the first added button, "Yes"; any other answer adds only the picked
				// folder.
				if (returnValue == 1000)
				{
					if (!GlobalConstFile.checkFolderOrAccountExist(url.ToString(), "folder", ""))
					{
						string actualdir = url.ToString().Replace("file:///", "/");
						actualdir = actualdir.Replace("%20", " ");
						string[] subdirectoryEntries = Directory.GetDirectories(actualdir);
						foreach (string subdirectory in subdirectoryEntries)
						{
							// Each subfolder is added depth-first to the database, the list and a
							// watcher before the root is stored.
							LoadSubDirs(subdirectory, listOfSubFolders);
						}
						GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", folderName.Name.ToString(), actualdir, "", "", "");
						// Rebuilds the list from the database, which replaces the rows and
						// watchers LoadSubDirs just made.
						GetAddedFolders_exist();
					}
					else
					{
						alert = new NSAlert();
						alert.AlertStyle = NSAlertStyle.Informational;
						alert.InformativeText = "Folder already added.";
						alert.MessageText = string.Empty;
						NSAlert alert1 = alert;
						alert1.RunModal();
						return;
					}
				}
				else
				{
					if (GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", folderName.Name.ToString(), url.ToString(), "", "", ""))
					{
						GetAddedFolders_exist();

						// The log line names the Google email when one is set, otherwise the
						// Facebook email.
						if (GlobalConstFile.GoogleEmail != "")
						{
							if (!bgw_putIntoLogEntries.IsBusy)
							{
								bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.GoogleEmail + "Folder added" + DateTime.Now);
							}
						}
						else
						{
							if (!bgw_putIntoLogEntries.IsBusy)
							{
								bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.FacebookEmail + "Folder added" + DateTime.Now);
							}
						}

					}
					else
					{
						alert = new NSAlert();
						alert.AlertStyle = NSAlertStyle.Informational;
						alert.InformativeText = "Folder already added.";
						alert.MessageText = string.Empty;
						NSAlert alert1 = alert;
						alert1.RunModal();
						return;
					}
				}

				// After any added folder the folder list panel replaces whatever mainView showed.
				base.InvokeOnMainThread(new Action(() =>
				{
					check = "FolderDetails";
					NSView[] views = mainView.Subviews;

					foreach (NSView subView in views)
					{
						subView.RemoveFromSuperview();

					}
					folderTopView.AddSubview(ucAddFolder);
					mainView.AddSubview(folderCustomView);
					GlobalConstFile.reachedMainWorkingGrid = true;
				}));
				GlobalConstFile.reachedMainWorkingGrid = true;
			}
		}

		//BuyLicense
		[Action("goPremiumButton:")]
		void goPremiumButton(NSObject sender)
		{
			// Opens the account page in the default browser, with the affiliate code and the "-S"
			// suffix in the path.
			Process.Start("http://www.uploader.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
		}

		[Action("exhaustedButton:")]
		void exhaustedButton(NSObject sender)
		{
			Process.Start("http://www.uploader.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
		}

		/// <summary>
		/// Blocks account removal on the main thread; EnableCrossIconOfAccount turns it back on
		/// only when GlobalConstFile.ShouldEnable is set.
		/// </summary>
		public void DisableCrossIconOfAccount()
		{
			try
			{
				base.InvokeOnMainThread(new Action(() =>
				{
					img_RemoveConnectedSmugAccountButton.Enabled = false;
				}));
			}
			catch (Exception ex)
			{
				if (GlobalConstFile.ShowCatchException)
				{
					NSAlert alert = new NSAlert() { AlertStyle = NSAlertStyle.Informational, InformativeText = ex.ToString(), MessageText = string.Empty };
					alert.RunModal();
				}
			}
		}

		public void EnableCrossIconOfAccount()
		{
			try
			{
				base.InvokeOnMainThread(new Action(() =>
				{
					if (GlobalConstFile.ShouldEnable)
					{
						img_RemoveConnectedSmugAccountButton.Enabled = true;
					}
				}));
			}
			catch (Exception ex)
			{
				if (GlobalConstFile.ShowCatchException)
				{
					NSAlert alert = new NSAlert() { AlertStyle = NSAlertStyle.Informational, InformativeText = ex.ToString(), MessageText = string.Empty };
					alert.RunModal();
				}
			}
		}

		/// <summary>
		/// Interactive quota check. On the free plan with the server count at or above
		/// freeUserQuota, it returns true and asks whether to upgrade. Both answers set
		/// informedUser; "Yes" also opens the account page. With a quota of 500, counts 500 and 501
		/// both stop uploads and 499 does not. Any exception returns false.
		/// </summary>
		public bool performQuotaFunc()
		{
			bool stopUpload = false;

			try
			{
				int totalFilesBackedUp = checkIfFreeQuotaExceeds();



				// The non-short-circuit & evaluates both sides; both branches do the same thing
				// for equal and greater counts.
				if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & totalFilesBackedUp == GlobalConstFile.freeUserQuota)
				{
					stopUpload = true;
					NSAlert alert = new NSAlert { AlertStyle = NSAlertStyle.Informational, InformativeText = "You have exhausted the free plan limit of 500 photos & videos uploads. Please Upgrade to Premium for Unlimited uploads. Would you like to Upgrade?", MessageText = "Smugmug Uploader Premium" };
					alert.AddButton("Yes");
					alert.AddButton("No");
					nint returnValue = alert.RunModal();
					Console.WriteLine(returnValue);


					if (returnValue == 1000)
					{
						GlobalConstFile.informedUser = true;
						Process.Start("http://www.uploader.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
					}
					else
					{
						GlobalConstFile.informedUser = true;

					}
				}
				else if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & totalFilesBackedUp > GlobalConstFile.freeUserQuota)
				{
					stopUpload = true;
					NSAlert alert = new NSAlert { AlertStyle = NSAlertStyle.Informational, InformativeText = "You have exhausted the free plan limit of 500 photos & videos uploads. Please Upgrade to Premium for Unlimited uploads. Would you like to Upgrade?", MessageText = "Smugmug Uploader Premium" };
					alert.AddButton("Yes");
					alert.AddButton("No");
					nint returnValue = alert.RunModal();
					Console.WriteLine(returnValue);


					if (returnValue == 1000)
					{
						GlobalConstFile.informedUser = true;
						Process.Start("http://www.uploader.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
					}
					else
					{
						GlobalConstFile.informedUser = true;

					}
				}
				return stopUpload;
			}
			catch (Exception e)
			{
				return stopUpload;
			}
		}

		/// <summary>
		/// Quiet quota check with the same test and return value as performQuotaFunc(). Instead of
		/// an alert it shows the bluescroll banner. Unless source is "close" in any case, it also
		/// starts the count worker when that worker is idle.
		/// </summary>
		public bool performQuotaFunc(string source)
		{
			bool stopUpload = false;

			try
			{
				int totalFilesBackedUp = checkIfFreeQuotaExceeds();



				if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & totalFilesBackedUp == GlobalConstFile.freeUserQuota)
				{
					stopUpload = true;

					base.InvokeOnMainThread(new Action(() =>
					{
						bluescroll.Hidden = false;
					}));
					if (source.ToUpper() != "CLOSE")
					{
						if (!bgw_updateCountInMain.IsBusy)
						{

							bgw_updateCountInMain.RunWorkerAsync();
						}
					}
				}
				else if (GlobalConstFile.userCurrentPlan.ToUpper() == "FREE" & totalFilesBackedUp > GlobalConstFile.freeUserQuota)
				{
					stopUpload = true;


					base.InvokeOnMainThread(new Action(() =>
					{
						bluescroll.Hidden = false;
					}));
					if (source.ToUpper() != "CLOSE")
					{
						if (!bgw_updateCountInMain.IsBusy)
						{

							bgw_updateCountInMain.RunWorkerAsync();
						}
					}
				}
				return stopUpload;
			}
			catch (Exception e)
			{
				return stopUpload;
			}
		}

        /// <summary>
        /// Returns monthly_quota_smugmug_mac from the first returned row as the count used this
        /// month. No row, an empty reply or any parse failure gives 0, so a failed lookup reads as
        /// under quota.
        /// </summary>
        public int checkIfFreeQuotaExceeds()
        {
            int totalFilesBackedUp = 0;
            try
            {
                Dictionary<string, string> userdatawhere = new Dictionary<string, string>();
                Dictionary<string, string> userdataselect = new Dictionary<string, string>();
                userdatawhere.Add("user_id", GlobalConstFile.user_id_mineraTUser);
                userdataselect.Add("smugmug_pic_count_mac", "");
                userdataselect.Add("smugmug_vid_count_mac", "");
                userdataselect.Add("monthly_quota_smugmug_mac", "");
                var json_userdatawhere = JsonConvert.SerializeObject(userdatawhere, Newtonsoft.Json.Formatting.Indented);
                var json_userdataselect = JsonConvert.SerializeObject(userdataselect, Newtonsoft.Json.Formatting.Indented);
                string res = httpResponseFun("select", "0", "singleUploader_accountDetails", json_userdatawhere, json_userdataselect);
                string res1 = res.Replace("{\"status\":\"success\",\"data\":", "");
                string res2 = (res1).Remove((res1).Length - 1, 1);
                DataTable tb_uploadData = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(res2);
                if (tb_uploadData.Rows.Count > 0)
                {
                    totalFilesBackedUp = Convert.ToInt32(tb_uploadData.Rows[0]["monthly_quota_smugmug_mac"].ToString());
                }
                return totalFilesBackedUp;
            }
            catch (Exception e)
            {
                return 0;
            }
        }
		#endregion

		#region Http Function to perform DB operations

		/// <summary>
		/// Posts a form to the configured endpoint and returns the reply body, or an empty string
		/// on any exception. The body is the key, op, ml and tb as given, then data and wh
		/// URL-encoded, then an empty mineraVersion field. Callers therefore pass only plain tokens
		/// in op, ml and tb.
		/// </summary>
		public static string httpResponseFun(string op, string ml, string tb, string whereData, string selectData)
		{
			StreamReader reader = null;
			System.IO.Stream receiveStream = null;
			System.Net.WebResponse response = null;

			string postData = mineraKey + "&op=" + op + "&ml=" + ml + "&tb=" + tb +
					 "&data=" + HttpUtility.UrlEncode(selectData) + "&wh=" + HttpUtility.UrlEncode(whereData);
			postData = string.Concat(postData, "&mineraVersion=");
			string respFromHttp = string.Empty;

			try
			{

				WebRequest myWebRequest = System.Net.WebRequest.Create(mineraEndpoint);
				myWebRequest.Method = "POST";
				string data = postData;
				byte[] byteArraydata = Encoding.UTF8.GetBytes(data);
				myWebRequest.ContentType = "application/x-www-form-urlencoded";
				myWebRequest.ContentLength = byteArraydata.Length;
				// receiveStream first holds the request stream and is closed after writing; it is
				// then reused for the response stream that the finally block closes.
				receiveStream = myWebRequest.GetRequestStream();
				// Write the data to the request stream.
				receiveStream.Write(byteArraydata, 0, byteArraydata.Length);
				// Close the Stream object.
				receiveStream.Close();
				response = myWebRequest.GetResponse();
				// The cast assumes an HTTP response; a non-HTTP one throws and the method returns
				// an empty string.
				Console.WriteLine(((HttpWebResponse)response).StatusDescription);

				receiveStream = response.GetResponseStream();
				reader = new StreamReader(receiveStream);
				respFromHttp = reader.ReadToEnd();
				Console.WriteLine(respFromHttp);


				return respFromHttp;
			}
			catch (Exception ex)
			{
				return string.Empty;
			}
			finally
			{
				// Reader, stream and response are closed on both success and failure, each only
				// when it was created.
				if (reader != null)
				{
					reader.Close();
				}
				if (receiveStream != null)
				{
					receiveStream.Close();
				}
				if (response != null)
				{
					response.Close();
				}


			}

		}

		#endregion

		#region Remove and Add Smug account

		/// <summary>
		/// Removes the linked account after a "Yes" answer, but only while
		/// GlobalConstFile.ShouldEnable is set; otherwise it reports that an upload is running. The
		/// stored name and id both have to match the deleted row.
		/// </summary>
		[Action("img_RemoveConnectedSmugAccount:")]
		void img_RemoveConnectedSmugAccount(NSObject sender)
		{
			try
			{
				if (GlobalConstFile.ShouldEnable)
				{
					NSAlert alert = new NSAlert { AlertStyle = NSAlertStyle.Informational, InformativeText = "Do you want to remove Smugmug account <" + GlobalConstFile.Smugmug_User_Name + ">", MessageText = "Remove" };
					alert.AddButton("Yes");
					alert.AddButton("No");
					nint returnValue = alert.RunModal();
					Console.WriteLine(returnValue);


					if (returnValue == 1000)
					{
						// Single quotes are doubled to keep them inside the SQL literals, so
						// O'Neil becomes O''Neil; null globals become empty strings.
						string deleteFolder_cmdText = "delete from folderAndAccountInfo where folderOrUserName='" + (GlobalConstFile.Smugmug_User_Name ?? string.Empty).Replace("'", "''") + "'" +
							" and userAccountId='" + (GlobalConstFile.Smugmug_User_ID ?? string.Empty).Replace("'", "''") + "'" +
							" and folderOrAccount='account'";

						int n = mineraSqliteHelper.insertDeleteUpdateQuery(
					 deleteFolder_cmdText);

						// The UI and globals are reset only when exactly one row was deleted; any
						// other count leaves everything as it was.
						if (n == 1)
						{
							AddNewAccountToList("Not connected.", "old");
							GlobalConstFile.Smugmug_User_ID = string.Empty;
							GlobalConstFile.Smugmug_User_Name = string.Empty;
							GlobalConstFile.RespToken_Smg = string.Empty;
							GlobalConstFile.RespSecret_Smg = string.Empty;
							// AddNewAccountToList hid the add button just before, so it is shown
							// again here.
							img_AddSmugAccount.Hidden = false;
							GlobalConstFile.updateAccountInfoInMainDB_OnRemove(GlobalConstFile.SmugmugUploader_UserEmail, GlobalConstFile.Smugmug_User_Name, GlobalConstFile.Smugmug_User_ID);


							if (GlobalConstFile.GoogleEmail != "")
							{
								if (!bgw_putIntoLogEntries.IsBusy)
								{
									bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.GoogleEmail + "smugmug account removed" + DateTime.Now);
								}
							}
							else
							{
								if (!bgw_putIntoLogEntries.IsBusy)
								{
									bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.FacebookEmail + "smugmug account removed" + DateTime.Now);
								}
							}
						}
					}
					else
					{

						return;
					}

				}
				else
				{


					NSAlert alert = new NSAlert { AlertStyle = NSAlertStyle.Informational, InformativeText = "Upload is running", MessageText = "Uploading" };
					alert.RunModal();

				}

			}
			catch (Exception ex)
			{
			}
		}


		/// <summary>
		/// Relinks an account when none is stored, through the same modal loop as the connect
		/// button but with "old" passed to the window. The log line is sent once the window loop
		/// ends, whether or not an account was linked.
		/// </summary>
		[Action("img_AddSmugAccountButton:")]
		void img_AddSmugAccountButton(NSObject sender)
		{
			try
			{
				if (!CheckAlreadyOneAccountConnected())
				{
					SmugmugWebViewController webcnt = new SmugmugWebViewController(this, "old");
					webcnt.ShowWindow(webcnt.Window);

					modalSession = NSApplication.SharedApplication.BeginModalSession(webcnt.Window);
					NSRunResponse runResp = NSRunResponse.Continues;
					while (webcnt.Running && runResp == NSRunResponse.Continues)
					{
						NSApplication.SharedApplication.RunModalSession(modalSession);
						NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.DistantFuture);
					}
					NSApplication.SharedApplication.EndModalSession(modalSession);

					if (GlobalConstFile.GoogleEmail != "")
					{
						if (!bgw_putIntoLogEntries.IsBusy)
						{
							bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.GoogleEmail + "smugmug account added again" + DateTime.Now);
						}
					}
					else
					{

						if (!bgw_putIntoLogEntries.IsBusy)
						{
							bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.FacebookEmail + "smugmug account added again" + DateTime.Now);
						}
					}
				}
				else
				{
					NSAlert alert = new NSAlert { AlertStyle = NSAlertStyle.Critical, InformativeText = "You have already connected a Smugmug account.To Connect other one please remove previous connceted account.", MessageText = "Connect account" };
					alert.RunModal();
					return;
				}
			}
			catch (Exception ex)
			{
			}
		}

		#endregion

		#region  Folder Watcher related functions

		/// <summary>
		/// Depth-first walk that stores each folder under dir in the database, adds its row and
		/// watcher, then recurses into its subfolders. An exception skips that folder's remaining
		/// steps and its subtree, and the walk goes on with its siblings.
		/// </summary>
		private void LoadSubDirs(string dir, List<string> listOfSubFolders)
		{
			try
			{
				Console.WriteLine(dir);
				listOfSubFolders.Add(dir.ToString());
				DirectoryInfo folderName = new DirectoryInfo(dir);
				GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", folderName.Name.ToString(), dir.ToString(), "", "", "");
				// InvokeOnMainThread waits for the block to finish, so fullPath is set before
				// CreateFileWatcher reads it below.
				base.InvokeOnMainThread(new Action(() =>
				{
					string foldername = folderName.Name.ToString();
					foldername = foldername.Replace("%20", " ");
					fullPath = dir.ToString();
					fullPath = fullPath.Replace("file:///", "/");
					addNewFolderUI(foldername, fullPath, false, false);

				}));

				CreateFileWatcher(fullPath);

				string[] subdirectoryEntries = Directory.GetDirectories(dir);
				foreach (string subdirectory in subdirectoryEntries)
				{
					LoadSubDirs(subdirectory, listOfSubFolders);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		public void CreateFileWatcher(string path)
		{
			// Sets MONO_MANAGED_WATCHER to "disabled" for the process before each watcher is
			// built.
			System.Environment.SetEnvironmentVariable("MONO_MANAGED_WATCHER", "disabled");
			path = path.ToString().Replace("file:///", "/");
			path = path.ToString().Replace("%20", " ");
			FileSystemWatcher watcher = new FileSystemWatcher();
			watcher.Path = path;

			watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;

			watcher.Created += new FileSystemEventHandler(OnChanged);
			watcher.EnableRaisingEvents = true;
			// Locked because the rebuild disposes and clears this list inside a main-thread block
			// while watchers are added here.
			lock (folderWatchers)
			{
				folderWatchers.Add(watcher);
			}
		}

		#endregion

		#region Buttons Events

		//closeIcon
		[Action("helpCloseButton:")]
		void helpCloseButton(NSObject sender)
		{


			// Closes the help panel and puts back the panel named by check. ucAddFolder is one
			// shared header view, and adding it to a top view moves it there.
			helpCustomView.RemoveFromSuperview();


			if (check == "FolderDetails")
			{
				folderTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(folderCustomView);
			}
			else if (check == "chooseFolder")
			{
				chooseTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(chooseFolderCustomView);
			}
			else if (check == "conectSmug")
			{
				connectTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(connectSmugmugCustomView);
			}

		}

		[Action("accountCloseButton:")]
		void accountCloseButton(NSObject sender)
		{

			// Same restore as the help close button, for the accounts panel.
			accountsCustomView.RemoveFromSuperview();
			if (check == "FolderDetails")
			{
				folderTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(folderCustomView);
			}
			else if (check == "chooseFolder")
			{
				chooseTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(chooseFolderCustomView);
			}
			else if (check == "conectSmug")
			{
				connectTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(connectSmugmugCustomView);
			}

		}


		/// <summary>
		/// Same flow as chooseFolderButton, wrapped in a try that drops any exception; only the log
		/// text differs.
		/// </summary>
		[Action("newChooseFolderButton:")]
		void newChooseFolderButton(NSObject sender)
		{
			try
			{
				// Create a Open Panel
				var panel = NSOpenPanel.OpenPanel;
				panel.FloatingPanel = true;


				panel.CanChooseDirectories = true;
				panel.CanChooseFiles = false;

				var result = (int)panel.RunModal();

				// Check result of selection
				if (result != 1) return;

				// Grab a copy of all the selected file urls
				if (panel.Urls == null) return;
				foreach (var url in panel.Urls)
				{
					Console.WriteLine(url);

					string dirName = url.ToString();
					DirectoryInfo folderName = new DirectoryInfo(dirName);
					List<string> listOfSubFolders = new List<string>();
					listOfSubFolders.Add(url.ToString());

					string message = "Would you like to add sub-folders too for the upload?";
					var alert = new NSAlert();
					alert.AlertStyle = NSAlertStyle.Critical;
					alert.InformativeText = message;
					alert.MessageText = "Add sub-folders";
					alert.AddButton("Yes");
					alert.AddButton("No");
					nint returnValue = alert.RunModal();
					Console.WriteLine(returnValue);


					if (returnValue == 1000)
					{
						if (!GlobalConstFile.checkFolderOrAccountExist(url.ToString(), "folder", ""))
						{
							string actualdir = url.ToString().Replace("file:///", "/");
							actualdir = actualdir.Replace("%20", " ");
							string[] subdirectoryEntries = Directory.GetDirectories(actualdir);
							foreach (string subdirectory in subdirectoryEntries)
							{
								LoadSubDirs(subdirectory, listOfSubFolders);
							}
							GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", folderName.Name.ToString(), actualdir, "", "", "");

							GetAddedFolders_exist();
						}
						else
						{
							alert = new NSAlert();
							alert.AlertStyle = NSAlertStyle.Informational;
							alert.InformativeText = "Folder already added.";
							alert.MessageText = string.Empty;
							NSAlert alert1 = alert;
							alert1.RunModal();
							return;
						}
					}
					else
					{
						if (GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", folderName.Name.ToString(), url.ToString(), "", "", ""))
						{
							GetAddedFolders_exist();
							if (GlobalConstFile.GoogleEmail != "")
							{
								if (!bgw_putIntoLogEntries.IsBusy)
								{
									bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.GoogleEmail + "new folder added" + DateTime.Now);
								}
							}
							else
							{
								if (!bgw_putIntoLogEntries.IsBusy)
								{
									bgw_putIntoLogEntries.RunWorkerAsync("Email > " + GlobalConstFile.FacebookEmail + "new folder added" + DateTime.Now);
								}
							}
						}
						else
						{
							alert = new NSAlert();
							alert.AlertStyle = NSAlertStyle.Informational;
							alert.InformativeText = "Folder already added.";
							alert.MessageText = string.Empty;
							NSAlert alert1 = alert;
							alert1.RunModal();
							return;
						}
					}

					base.InvokeOnMainThread(new Action(() =>
					{
						check = "FolderDetails";
						NSView[] views = mainView.Subviews;

						foreach (NSView subView in views)
						{
							subView.RemoveFromSuperview();

						}
						folderTopView.AddSubview(ucAddFolder);
						mainView.AddSubview(folderCustomView);
						GlobalConstFile.reachedMainWorkingGrid = true;
					}));

					GlobalConstFile.reachedMainWorkingGrid = true;
				}
			}
			catch (Exception ex)
			{
			}
		}


		/// <summary>
		/// Adds a row built with the parameterless constructor. The row is not put in folderRows,
		/// so a rebuild removes its view but does not stop its worker.
		/// </summary>
		public void addNewFolderUI()
		{
			docView = scrollView.DocumentView as NSView;
			base.InvokeOnMainThread(new Action(() =>
			{

				folderObj = new FolderTableViewUIController();


				parentScrollView.AddSubview(folderObj.View);
				// layoutPhoto returns the y where the next row would start. At zero or below, the
				// rows reach the bottom and the document view grows by one row height so the new
				// row can be scrolled to.
				float ht = layoutPhoto();
				Console.WriteLine("ht : >" + ht.ToString());
				if (ht <= 0)
				{
					docView.SetFrameSize(new CGSize(docView.Frame.Size.Width, docView.Frame.Size.Height + folderObj.View.Frame.Height));
					Console.WriteLine("Scroll bar will be shown" + (docView.Frame.Size.Height + folderObj.View.Frame.Height).ToString());
				}
				else
				{
					Console.WriteLine("Scroll bar will be NOT BE shown" + (docView.Frame.Size.Height + folderObj.View.Frame.Height).ToString());
				}

			}));
		}
		#endregion
		#region Dynamically loading Folder UI on AwakeFromNib

		/// <summary>
		/// Stacks every row from the top of parentScrollView downward, in AppKit's bottom-up
		/// coordinates, and returns the y below the last row. With bounds 400 high and rows 40
		/// high, nine rows return 0 and ten return -40. At ten or more rows the vertical scroller
		/// is shown. At least one subview must exist, or subviews[0] throws.
		/// </summary>
		public float layoutPhoto()
		{
			var subviews = parentScrollView.Subviews;
			int subviewsCount = parentScrollView.Subviews.Length;
			if (subviewsCount < 10)
			{
				base.InvokeOnMainThread(new Action(() =>
				{
					scrollView.HasVerticalScroller = false;
				}));
			}
			else if (subviewsCount >= 10)
			{
				base.InvokeOnMainThread(new Action(() =>
				{
					scrollView.HasVerticalScroller = true;
				}));
			}
			CGPoint layoutPoint = new CGPoint(0, parentScrollView.Bounds.Size.Height - subviews[0].Frame.Height);
			Console.WriteLine("subview[0] height" + subviews[0].Frame.Height.ToString());
			foreach (NSView subView in subviews)
			{

				// Apply the new frame to each subview
				CGRect toFrame = new CGRect(layoutPoint.X, layoutPoint.Y, subView.Frame.Width, subView.Frame.Height);
				animateView(subView, toFrame);
				// Move layout point down to the next position
				layoutPoint.Y = layoutPoint.Y - subView.Frame.Height - 0;

				Console.WriteLine("subview height" + subView.Frame.Height.ToString());
			}


			return (float)layoutPoint.Y;
		}

		/// <summary>
		/// Sets the frame at once; no animation is run despite the name.
		/// </summary>
		private void animateView(NSView subView, CGRect toFrame)
		{
			subView.Frame = toFrame;
		}
		#endregion

		#region Health related functions

		/// <summary>
		/// Shows the account name and hides the add button. With source "new" in any case it also
		/// moves on to the choose-folder or folder list panel; "old" only hides the button again.
		/// </summary>
		public void AddNewAccountToList(string UserName, string source)
		{
			try
			{
				base.InvokeOnMainThread(new Action(() =>
				{
					smugUserName.StringValue = UserName;
					img_AddSmugAccount.Hidden = true;
				}));
				if (source.ToUpper() == "NEW")
				{

					base.InvokeOnMainThread(new Action(() =>
					{
						GoToaccountSuccessAndAddFolderGrid();

					}));
				}
				else if (source.ToUpper() == "OLD")
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						img_AddSmugAccount.Hidden = true;
					}));
				}

			}
			catch (Exception ex)
			{
				if (GlobalConstFile.ShowCatchException)
				{
					NSAlert alert = new NSAlert() { AlertStyle = NSAlertStyle.Informational, InformativeText = ex.ToString(), MessageText = string.Empty };
					alert.RunModal();
				}
			}

		}

		/// <summary>
		/// Shows the choose-folder panel when no folder is stored, otherwise the folder list panel,
		/// and sets check to match.
		/// </summary>
		public void GoToaccountSuccessAndAddFolderGrid()
		{
			try
			{
				if (!isFolderAssociated())
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						check = "chooseFolder";
						NSView[] views = mainView.Subviews;

						foreach (NSView subView in views)
						{
							subView.RemoveFromSuperview();

						}
						chooseTopView.AddSubview(ucAddFolder);
						mainView.AddSubview(chooseFolderCustomView);
					}));

				}
				else
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						check = "FolderDetails";
						NSView[] views = mainView.Subviews;

						foreach (NSView subView in views)
						{
							subView.RemoveFromSuperview();

						}
						folderTopView.AddSubview(ucAddFolder);
						mainView.AddSubview(folderCustomView);
						GlobalConstFile.reachedMainWorkingGrid = true;
					}));
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// True when at least one folder row is stored; a query error is logged and counts as no
		/// folder.
		/// </summary>
		public bool isFolderAssociated()
		{
			try
			{

				string checkConnectedCmdText = "select folderOrUserName from folderAndAccountInfo where folderOrAccount='folder'";
				object obj = mineraSqliteHelper.scalarQuery(checkConnectedCmdText);

				if (obj != null)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				return false;
			}
		}

		/// <summary>
		/// Rebuilds the folder list from scratch. On the main thread it removes every row view,
		/// stops each tracked row's worker and disposes all watchers. It then reads the folders
		/// newest first, by descending id, and adds a row and a watcher for each. It can run from a
		/// worker, since the database read happens outside the main-thread blocks.
		/// </summary>
		public void GetAddedFolders_exist()
		{
			try
			{
				DataTable tb_existOrNot = new DataTable();

				base.InvokeOnMainThread(new Action(() =>
				{
					NSView[] views = parentScrollView.Subviews;

					foreach (NSView subView in views)
					{
						subView.RemoveFromSuperview();

					}
					foreach (FolderTableViewUIController folderRow in folderRows)
					{
						folderRow.StopWorker();
					}
					folderRows.Clear();
					lock (folderWatchers)
					{
						foreach (FileSystemWatcher folderWatcher in folderWatchers)
						{
							folderWatcher.Dispose();
						}
						folderWatchers.Clear();
					}
				}));

				string checkTBexistOrNot_cmdText = "select folderOrUserName,folderFullPath,isPaused,token,token_secret from folderAndAccountInfo where folderOrAccount='folder' order by id desc";

				tb_existOrNot = mineraSqliteHelper.readerQuery(
					   checkTBexistOrNot_cmdText);

				if (tb_existOrNot.Rows.Count > 0)
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						// The queued-file total goes back to 0 before the rows are rebuilt, and
						// also when no folder remains.
						GlobalConstFile.getTotalFilesQueuedForUpload = 0;
						for (int i = 0; i < tb_existOrNot.Rows.Count; i++)
						{
							bool value = false;
							// Only "false" in any case means running; any other stored value, even
							// an empty one, shows the folder as paused.
							if (tb_existOrNot.Rows[i]["isPaused"].ToString().ToUpper() == "FALSE")
							{
								value = false;
							}
							else
							{
								value = true;
							}

							addNewFolderUI(tb_existOrNot.Rows[i]["folderOrUserName"].ToString(), tb_existOrNot.Rows[i]["folderFullPath"].ToString(), value, false);

							CreateFileWatcher(tb_existOrNot.Rows[i]["folderFullPath"].ToString());

						}
					}));
				}
				else
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						GlobalConstFile.getTotalFilesQueuedForUpload = 0;
					}));

				}

			}
			catch (Exception ex)
			{

			}
		}


		/// <summary>
		/// Raised on a watcher thread for each created entry. While a rebuild is running, further
		/// events are dropped, and the rebuild replaces the watcher that raised them.
		/// </summary>
		private void OnChanged(object source, FileSystemEventArgs e)
		{
			// The worker is made only after the first folder list and its watchers.
			if (bgw_checkModifiedDirectory != null && !bgw_checkModifiedDirectory.IsBusy)
			{
				bgw_checkModifiedDirectory.RunWorkerAsync();

			}
		}

		/// <summary>
		/// Builds a row for one folder with its name, full path and paused flag, and the new-folder
		/// flag passed by the caller. It adds the row to folderRows so the next rebuild can stop
		/// its worker, lays out all rows, and grows the scrollable area when they no longer fit.
		/// </summary>
		public void addNewFolderUI(string folderName, string fulPath, bool isPausd, bool IsNwFolder)
		{
			docView = scrollView.DocumentView as NSView;
			base.InvokeOnMainThread(new Action(() =>
			{

				folderObj = new FolderTableViewUIController(folderName, this, fulPath, isPausd, IsNwFolder);
				folderRows.Add(folderObj);


				parentScrollView.AddSubview(folderObj.View);
				float ht = layoutPhoto();
				Console.WriteLine("ht : >" + ht.ToString());
				if (ht <= 0)
				{
					docView.SetFrameSize(new CGSize(docView.Frame.Size.Width, docView.Frame.Size.Height + folderObj.View.Frame.Height));
					Console.WriteLine("Scroll bar will be shown" + (docView.Frame.Size.Height + folderObj.View.Frame.Height).ToString());
				}
				else
				{
					Console.WriteLine("Scroll bar will be NOT BE shown" + (docView.Frame.Size.Height + folderObj.View.Frame.Height).ToString());
				}

			}));
		}

		#endregion

		#region GotoPlan, Accounts , Help, Label events

		//accounts
		[Action("accountsButton:")]
		void accountsButton(NSObject sender)
		{
			// Opens the account page in the default browser; a failure to launch is shown as an
			// alert.
			try
			{
				Process.Start("http://www.uploader.example/loginuser/" + GlobalConstFile.AffiliateCode + "-S");
			}
			catch (Exception ex)
			{
				NSAlert.WithMessage(ex.Message, "Ok", string.Empty, string.Empty, string.Empty).RunModal();
			}
		}

		/// <summary>
		/// Fills the account panel with the stored login email and timestamp and with counts of
		/// uploaded photos and videos. Only rows marked uploaded and carrying both a photoId and a
		/// photosetId are counted. A null scalar is shown as 0, formatted as "00".
		/// </summary>
		private void loadMYaccountTab()
		{
			string postData = string.Empty;
			try
			{
				postData = "select loginEmail,userInfo_Ts from userInfo";
				DataTable tb_username = new DataTable();
				tb_username = mineraSqliteHelper.readerQuery(
				   postData);
				if (tb_username.Rows.Count > 0)
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						dateProp.StringValue = tb_username.Rows[0]["userInfo_Ts"].ToString();
						emailProp.StringValue = tb_username.Rows[0]["loginEmail"].ToString();
					}));
				}


				string checkinSqlite_TBDetailsOrNot_cmdText = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>''";
				object obj = mineraSqliteHelper.scalarQuery(checkinSqlite_TBDetailsOrNot_cmdText);

				string checkinSqlite_TBDetailsOrNot_cmdText1 = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>''";
				object obj1 = mineraSqliteHelper.scalarQuery(checkinSqlite_TBDetailsOrNot_cmdText1);

				if (obj != null)
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						int Total = Convert.ToInt32(obj);
						accountTotalPhotoProp.StringValue = Total.ToString("0,0", CultureInfo.InvariantCulture);
					}));

				}
				else
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						int Total = 0;
						accountTotalPhotoProp.StringValue = Total.ToString("0,0", CultureInfo.InvariantCulture);
					}));

				}

				if (obj1 != null)
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						int Total = Convert.ToInt32(obj1);
						videoTotalPhotoProp.StringValue = Total.ToString("0,0", CultureInfo.InvariantCulture);
					}));

				}
				else
				{
					base.InvokeOnMainThread(new Action(() =>
					{
						int Total = 0;
						videoTotalPhotoProp.StringValue = Total.ToString("0,0", CultureInfo.InvariantCulture);
					}));

				}
			}
			catch (Exception ex)
			{

			}
		}

		//home
		[Action("homeButton:")]
		void homeButton(NSObject sender)
		{
			// Clears mainView and restores the panel named by check; with check still null the
			// view is left empty.
			NSView[] views = mainView.Subviews;

			foreach (NSView subView in views)
			{
				subView.RemoveFromSuperview();

			}

			if (check == "FolderDetails")
			{
				folderTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(folderCustomView);
			}
			else if (check == "chooseFolder")
			{
				chooseTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(chooseFolderCustomView);
			}
			else if (check == "conectSmug")
			{
				connectTopView.AddSubview(ucAddFolder);
				mainView.AddSubview(connectSmugmugCustomView);
			}
		}

		//help
		[Action("helpButton:")]
		void helpButton(NSObject sender)
		{
			// Replaces the current panel with help, moving the shared ucAddFolder header into the
			// help top view.
			AppKit.NSView[] views = mainView.Subviews;

			foreach (NSView subView in views)
			{
				subView.RemoveFromSuperview();

			}
			helpTopView.AddSubview(ucAddFolder);
			mainView.AddSubview(helpCustomView);
		}

		#endregion

		/// <summary>
		/// Handles the email returned by a browser login, but only when userInfo has no row yet;
		/// otherwise nothing happens. It inserts this machine's row, and only when exactly one row
		/// was inserted does it go on. It then shows the connect panel, records and verifies the
		/// email, sets the plan title and runs the quiet quota check.
		/// </summary>
		public void GetCallFromGoogleFacebookBrowser(string emailAddress)
		{
			try
			{

				string checkLoginCmdText = "select id from userInfo";
				object obj = mineraSqliteHelper.scalarQuery(checkLoginCmdText);
				if (obj == null)
				{
					string macAddress = GetMACAddress();
					int n = MAC_AddressExistOrNot(macAddress, "Mac", emailAddress);

					if (n == 1)
					{

						GoToConnectSmugmugGrid(emailAddress);

						GlobalConstFile.SmugmugUploader_UserEmail = emailAddress;
						GlobalConstFile.verifyUserAndFix(emailAddress, "Smugmug Uploader", "Mac", "Free");

						var Plan = GlobalConstFile.getUserPaidOrFree(emailAddress);

						if (Plan.ToUpper() == "FREE")
						{
							base.InvokeOnMainThread(new Action(() =>
							{
								GlobalConstFile.userCurrentPlan = "free";
								Window.Title = "Smugmug Uploader (Free)";
							}));
						}
						else if (Plan.ToUpper() == "PAID")
						{
							base.InvokeOnMainThread(new Action(() =>
							{
								GlobalConstFile.userCurrentPlan = "premium";
								Window.Title = "Smugmug Uploader (Premium)";

							}));
						}
						performQuotaFunc("upload");

					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Returns the physical address text of the first interface whose text is not empty.
		/// PhysicalAddress.ToString gives uppercase hex without separators. With no interfaces it
		/// returns an empty string.
		/// </summary>
		public string GetMACAddress()
		{
			NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
			String sMacAddress = string.Empty;
			foreach (NetworkInterface adapter in nics)
			{
				if (sMacAddress == String.Empty)// only return MAC Address from first card  
				{
					IPInterfaceProperties properties = adapter.GetIPProperties();
					sMacAddress = adapter.GetPhysicalAddress().ToString();
				}
			}
			return sMacAddress;
		}

		/// <summary>
		/// Switches to the connect-account panel on the main thread and greets the given name.
		/// </summary>
		public void GoToConnectSmugmugGrid(string name)
		{
			try
			{

				base.InvokeOnMainThread(new Action(() =>
				{
					check = "conectSmug";
					NSView[] views = mainView.Subviews;
					foreach (NSView subView in views)
					{
						subView.RemoveFromSuperview();
					}
					connectTopView.AddSubview(ucAddFolder);
					mainView.AddSubview(connectSmugmugCustomView);
					welcomeLabel.StringValue = "Welcome, " + name;
				}));

			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}


		/// <summary>
		/// Inserts a userInfo row with the MAC address, platform and login email, with single
		/// quotes doubled, and returns the affected row count. Any failure returns 0, which callers
		/// treat as not inserted.
		/// </summary>
		public int MAC_AddressExistOrNot(string macAddress, string platform, string loginEmail)
		{
			int n = 0;
			try
			{
				string newConnectSql =
						 "INSERT INTO userInfo (mac_id, platform,loginEmail) VALUES ('" + (macAddress ?? string.Empty).Replace("'", "''") +
																											 "','" + (platform ?? string.Empty).Replace("'", "''") +
																											 "','" + (loginEmail ?? string.Empty).Replace("'", "''") + "')";
				n = mineraSqliteHelper.insertDeleteUpdateQuery(
					 newConnectSql);
				return n;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				return n;
			}
		}

		[Outlet]
		NSTextField accntTypeProp { get; set; }

		[Outlet]
		NSButton accountCloseLabel { get; set; }

		[Outlet]
		NSView accountsCustomView { get; set; }

		[Outlet]
		NSView accountTopView { get; set; }

		[Outlet]
		NSTextField accountTotalPhotoProp { get; set; }

		/// <summary>
		/// Quota banner, hidden at startup and shown by performQuotaFunc(string) once the free
		/// limit is reached.
		/// </summary>
		[Outlet]
		NSScrollView bluescroll { get; set; }

		[Outlet]
		NSTextField bottomTotalUploadCount { get; set; }

		[Outlet]
		NSView chooseFolderCustomView { get; set; }

		[Outlet]
		NSView chooseTopView { get; set; }

		[Outlet]
		NSView connectSmugmugCustomView { get; set; }

		[Outlet]
		NSView connectTopView { get; set; }

		[Outlet]
		NSTextField dateProp { get; set; }

		[Outlet]
		NSTextField emailProp { get; set; }

		[Outlet]
		NSView folderCustomView { get; set; }

		[Outlet]
		NSView folderTopView { get; set; }

		[Outlet]
		NSButton goPremiumLabel { get; set; }

		[Outlet]
		NSBox h1 { get; set; }

		[Outlet]
		NSButton helpCloseLabel { get; set; }

		[Outlet]
		NSView helpCustomView { get; set; }

		[Outlet]
		NSView helpTopView { get; set; }

		[Outlet]
		NSButton img_AddSmugAccount { get; set; }

		[Outlet]
		NSButton img_RemoveConnectedSmugAccountButton { get; set; }

		[Outlet]
		NSView loginView { get; set; }

		[Outlet]
		NSView mainView { get; set; }

		[Outlet]
		NSButton newconnectProp { get; set; }

		/// <summary>
		/// Holds the folder rows that layoutPhoto stacks; the rebuild empties it first.
		/// </summary>
		[Outlet]
		NSView parentScrollView { get; set; }

		[Outlet]
		NSButton removeAccountLabel { get; set; }

		[Outlet]
		NSScrollView scrollView { get; set; }

		[Outlet]
		NSTextField smugUserName { get; set; }

		[Outlet]
		NSView splashScreen { get; set; }

		/// <summary>
		/// A single header view that each panel's top view takes in turn; adding it elsewhere
		/// removes it from the previous top view.
		/// </summary>
		[Outlet]
		NSView ucAddFolder { get; set; }

		[Outlet]
		NSTextField videoTotalPhotoProp { get; set; }

		[Outlet]
		NSTextField welcomeLabel { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a repeated call harmless.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (accntTypeProp != null)
			{
				accntTypeProp.Dispose();
				accntTypeProp = null;
			}

			if (accountCloseLabel != null)
			{
				accountCloseLabel.Dispose();
				accountCloseLabel = null;
			}

			if (accountsCustomView != null)
			{
				accountsCustomView.Dispose();
				accountsCustomView = null;
			}

			if (accountTopView != null)
			{
				accountTopView.Dispose();
				accountTopView = null;
			}

			if (accountTotalPhotoProp != null)
			{
				accountTotalPhotoProp.Dispose();
				accountTotalPhotoProp = null;
			}

			if (bluescroll != null)
			{
				bluescroll.Dispose();
				bluescroll = null;
			}

			if (h1 != null)
			{
				h1.Dispose();
				h1 = null;
			}

			if (bottomTotalUploadCount != null)
			{
				bottomTotalUploadCount.Dispose();
				bottomTotalUploadCount = null;
			}

			if (chooseFolderCustomView != null)
			{
				chooseFolderCustomView.Dispose();
				chooseFolderCustomView = null;
			}

			if (chooseTopView != null)
			{
				chooseTopView.Dispose();
				chooseTopView = null;
			}

			if (connectSmugmugCustomView != null)
			{
				connectSmugmugCustomView.Dispose();
				connectSmugmugCustomView = null;
			}

			if (connectTopView != null)
			{
				connectTopView.Dispose();
				connectTopView = null;
			}

			if (dateProp != null)
			{
				dateProp.Dispose();
				dateProp = null;
			}

			if (emailProp != null)
			{
				emailProp.Dispose();
				emailProp = null;
			}

			if (folderCustomView != null)
			{
				folderCustomView.Dispose();
				folderCustomView = null;
			}

			if (folderTopView != null)
			{
				folderTopView.Dispose();
				folderTopView = null;
			}

			if (goPremiumLabel != null)
			{
				goPremiumLabel.Dispose();
				goPremiumLabel = null;
			}

			if (helpCloseLabel != null)
			{
				helpCloseLabel.Dispose();
				helpCloseLabel = null;
			}

			if (helpCustomView != null)
			{
				helpCustomView.Dispose();
				helpCustomView = null;
			}

			if (helpTopView != null)
			{
				helpTopView.Dispose();
				helpTopView = null;
			}

			if (img_AddSmugAccount != null)
			{
				img_AddSmugAccount.Dispose();
				img_AddSmugAccount = null;
			}

			if (img_RemoveConnectedSmugAccountButton != null)
			{
				img_RemoveConnectedSmugAccountButton.Dispose();
				img_RemoveConnectedSmugAccountButton = null;
			}

			if (loginView != null)
			{
				loginView.Dispose();
				loginView = null;
			}

			if (mainView != null)
			{
				mainView.Dispose();
				mainView = null;
			}

			if (newconnectProp != null)
			{
				newconnectProp.Dispose();
				newconnectProp = null;
			}

			if (parentScrollView != null)
			{
				parentScrollView.Dispose();
				parentScrollView = null;
			}

			if (removeAccountLabel != null)
			{
				removeAccountLabel.Dispose();
				removeAccountLabel = null;
			}

			if (scrollView != null)
			{
				scrollView.Dispose();
				scrollView = null;
			}

			if (smugUserName != null)
			{
				smugUserName.Dispose();
				smugUserName = null;
			}

			if (splashScreen != null)
			{
				splashScreen.Dispose();
				splashScreen = null;
			}

			if (ucAddFolder != null)
			{
				ucAddFolder.Dispose();
				ucAddFolder = null;
			}

			if (videoTotalPhotoProp != null)
			{
				videoTotalPhotoProp.Dispose();
				videoTotalPhotoProp = null;
			}

			if (welcomeLabel != null)
			{
				welcomeLabel.Dispose();
				welcomeLabel = null;
			}
		}
	}
}
