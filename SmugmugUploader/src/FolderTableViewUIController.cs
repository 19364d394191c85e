/*
 * Drives the upload of one added folder, shown as a row in the main window's folder list.
 * Construction starts a background scan that collects the folder's top-level photo and video
 * files. The scan hands a "photos,videos" count string to a second worker, which uploads each file
 * with no uploadStatus row for the current user to a SmugMug album named after the folder,
 * creating that album when it is missing. Pausing closes a ManualResetEvent gate that the upload
 * loop waits on before each file and stores the paused flag in SQLite; resuming opens the gate and
 * rescans. When a pass ends with photos still missing and the folder not paused, the completion
 * handler rescans, so scanning and uploading alternate until the photo counts match, the quota is
 * reached or the row is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Foundation;
using AppKit;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Collections;
using Newtonsoft.Json;
using System.Data;
using System.Web;
using Facebook;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;

namespace SmugmugUploader
{
	/// <summary>
	/// The name given to Register is the one the nib refers to. Each instance serves one folder row
	/// and keeps its own workers, gate and counters.
	/// </summary>
	[Register ("FolderTableViewUIController")]
	public class FolderTableViewUIController : NSViewController
	{
		/// <summary>
		/// Holds the paths of the last folder scanned. It is replaced on every scan and then stored
		/// in dictAlbumAndFilePath_Loc under the folder name.
		/// </summary>
		List<string> listOfFilesToUpload;
		Queue<string> numbersOfFilesToUpload;
		FolderTableViewUIController fObj;
		BackgroundWorker bgw_getAllCountAndUpdate;
		int photoFileCountToPass;
		int videoFileCountToPass;
		MainWindowController mainFrm;
		BackgroundWorker bgw_getFilesFromFolder;
		BackgroundWorker bgw_UploadToSmugmugEachFolder;
		BackgroundWorker bgw_putIntoLogEntries;
		string addedFolderName = string.Empty;
		string fullFolderPathToShow = string.Empty;
		/// <summary>
		/// Maps a folder name to its scanned paths. Dictionary.Add throws if the key is already
		/// there, so on a rescan of the same folder the inner catch of the scan absorbs the throw,
		/// and the scan still goes on to start the upload.
		/// </summary>
		Dictionary<string, List<string>> dictAlbumAndFilePath_Loc = new Dictionary<string, List<string>>();
		/// <summary>
		/// A cycling progress value. It moves up by 10 after each refresh and drops back to 0 once
		/// it reaches 100, so the bar loops rather than showing real completion.
		/// </summary>
		double progressValue = 0;
		/// <summary>
		/// The pause gate. Set lets the upload loop pass WaitOne, and Reset makes the loop block
		/// before its next file. It starts closed and is opened by StartWorker just before each
		/// upload pass.
		/// </summary>
		readonly ManualResetEvent _busy = new ManualResetEvent(false);
		/// <summary>
		/// Volatile because the UI thread sets it and the upload worker thread reads it between
		/// files.
		/// </summary>
		volatile bool rowRemoved = false;
		bool isNewFolder;
		/// <summary>
		/// The stack the upload loop works through. It is refilled from collection_of_files for
		/// each pass and emptied from the end under lock(this).
		/// </summary>
		public List<filesToUpload> liFilesPhotoTemp = new List<filesToUpload>();
		/// <summary>
		/// The files found by the last scan, each paired with the name of its parent folder as the
		/// album name. It is cleared at the start of every scan.
		/// </summary>
		List<filesToUpload> collection_of_files = new List<filesToUpload>();
		BackgroundWorker bgw_UploadToFlickrEachFolder;
		string selectedFolderName_ = string.Empty;
		/// <summary>
		/// Whether the folder was paused when the row was created. AwakeFromNib uses it to pick the
		/// button's image, tooltip and state.
		/// </summary>
		bool newisPaused;
		/// <summary>
		/// The totals from the scan, parsed from the worker argument. The uploaded counts in the
		/// next fields are compared against them to decide whether the bar is hidden and whether a
		/// rescan is needed.
		/// </summary>
		int photoCount_full;
		int videoCount_full;
		int uploadedPhCount;
		int uploadedVdCount;
		#region Constructors

		// Called when created from unmanaged code
		public FolderTableViewUIController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public FolderTableViewUIController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		#endregion

		// Call to load from the XIB/NIB file
		public FolderTableViewUIController (string FolderName, MainWindowController MainLoc, string fullPath, bool isPaused, bool IsNewFolder) : base ("FolderTableViewUI", NSBundle.MainBundle)
		{
			try {
				Initialize ();
				mainFrm = MainLoc;
				isNewFolder = IsNewFolder;
				addedFolderName = FolderName;
				newisPaused = isPaused;
				
				// Gives the progress bar and title outlets objects at construction so the worker
				// callbacks have something to write to. AwakeFromNib sets the title text again.
				progressBarP = new NSProgressIndicator ();
				progressBarP.DoubleValue = 0;
				progressBarP.Indeterminate = false;
				test = new NSTextField ();
				test.StringValue = FolderName;
				selectedFolderName_ = FolderName;
				fullFolderPathToShow = fullPath;
				bgw_getFilesFromFolder = new BackgroundWorker ();
				bgw_getFilesFromFolder.DoWork += bgw_getFilesFromFolder_DoWork;
				bgw_getFilesFromFolder.RunWorkerCompleted += bgw_getFilesFromFolder_RunWorkerCompleted;
				
				bgw_UploadToSmugmugEachFolder = new BackgroundWorker ();
				bgw_UploadToSmugmugEachFolder.DoWork += bgw_UploadToSmugmugEachFolder_DoWork;
				bgw_UploadToSmugmugEachFolder.RunWorkerCompleted += bgw_UploadToSmugmugEachFolder_RunWorkerCompleted;
				// Only this worker opts in to cancellation. The other workers run to completion
				// once started.
				bgw_UploadToSmugmugEachFolder.WorkerSupportsCancellation = true;
				
				bgw_putIntoLogEntries = new BackgroundWorker ();
				bgw_putIntoLogEntries.DoWork += bgw_putIntoLogEntries_DoWork;
				bgw_putIntoLogEntries.RunWorkerCompleted += bgw_putIntoLogEntries_RunWorkerCompleted;
				bgw_getAllCountAndUpdate = new BackgroundWorker ();
				bgw_getAllCountAndUpdate.DoWork += bgw_getAllCountAndUpdate_DoWork;
				bgw_getAllCountAndUpdate.RunWorkerCompleted += bgw_getAllCountAndUpdate_RunWorkerCompleted;
				// The scan finishes by starting the upload worker, so this one call starts the
				// whole chain of scan, upload, completion and possible rescan.
				if (!bgw_getFilesFromFolder.IsBusy) {
					bgw_getFilesFromFolder.RunWorkerAsync ();
				}
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
		}

		public FolderTableViewUIController () : base ("FolderTableViewUI", NSBundle.MainBundle)
		{
			Initialize ();
		}

		/// <summary>
		/// Doubles every single quote so the value can sit inside a quoted SQL literal; for
		/// example, Ann's becomes Ann''s. A null input gives null back.
		/// </summary>
		static string EscapeSqlText (string value)
		{
			return value == null ? null : value.Replace ("'", "''");
		}

		/// <summary>
		/// Refreshes the global account counts off the UI thread. Any failure is dropped, so a
		/// failed refresh only leaves the old counts in place.
		/// </summary>
		void bgw_getAllCountAndUpdate_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				GlobalConstFile.getFlickrSmugmugOrganizerCount ();
			} catch (Exception) {
			}
		}

		void bgw_getAllCountAndUpdate_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
		}

		#region background worker methods

		/// <summary>
		/// Appends the current time to the message and posts it with the SmugMug log token.
		/// Failures are ignored so that logging can never stop an upload.
		/// </summary>
		void bgw_putIntoLogEntries_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				string data = e.Argument.ToString ();
				GlobalConstFile.postToLogentries (GlobalConstFile.token_log_smugmug, (data + DateTime.Now).ToString ());
			} catch (Exception) {
			}
		}

		void bgw_putIntoLogEntries_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// Decides whether to run another pass. The pass is skipped when the row is gone, when
		/// every photo is counted as uploaded, when the folder is paused, when the user has already
		/// been informed, or when the upload quota is reached. Only photos are compared: for a
		/// folder with 0 photos and 5 videos, 0 equals 0 and no rescan starts.
		/// </summary>
		void bgw_UploadToSmugmugEachFolder_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
			if (rowRemoved) {
				return;
			}
			if (uploadedPhCount != photoCount_full) {
				if (!checkFolderIsPaused (EscapeSqlText (selectedFolderName_), EscapeSqlText (fullFolderPathToShow))) {
					if (!GlobalConstFile.informedUser) {
						if (mainFrm.performQuotaFunc ("upload")) {
							return;
						}
						// Puts the bar into its spinning state while the rescan runs. The next
						// upload pass sets it back to determinate when it finishes.
						this.InvokeOnMainThread (() => {
							progressBarP.Indeterminate = true;
						});
						if (!bgw_getFilesFromFolder.IsBusy) {
							bgw_getFilesFromFolder.RunWorkerAsync ();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Counts this folder's photos that are marked uploaded and carry both a photo id and an
		/// album id. %20 is turned back into spaces before the name is escaped. A failed query or a
		/// null result ends in the catch, which returns 0.
		/// </summary>
		int getUploadedPhCount ()
		{
			try {
				string query = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + EscapeSqlText (selectedFolderName_.Replace ("%20", " ")) + "'";
				object count = mineraSqliteHelper.scalarQuery (query);
				return Convert.ToInt32 ((count.ToString ()));
			} catch (Exception ex) {
				return 0;
			}
		}

		/// <summary>
		/// The video counterpart of getUploadedPhCount. It applies the same filters and name
		/// handling, and also returns 0 on any failure.
		/// </summary>
		int getUploadedVdCount ()
		{
			try {
				string query = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + EscapeSqlText (selectedFolderName_.Replace ("%20", " ")) + "'";
				object count = mineraSqliteHelper.scalarQuery (query);
				return Convert.ToInt32 ((count.ToString ()));
			} catch (Exception ex) {
				return 0;
			}
		}

		/// <summary>
		/// Pops the last file of the work stack, so files are uploaded in the reverse of scan
		/// order. It returns null when the stack is empty. The lock is the same one taken around
		/// Clear in the upload worker.
		/// </summary>
		filesToUpload getFileToUpload ()
		{
			lock (this) {
				filesToUpload sFile = null;
				Console.WriteLine ("file count above >> " + liFilesPhotoTemp.Count);
				if (liFilesPhotoTemp.Count > 0) {
					sFile = liFilesPhotoTemp [liFilesPhotoTemp.Count - 1];
					liFilesPhotoTemp.RemoveAt (liFilesPhotoTemp.Count - 1);
				}
				Console.WriteLine ("file count below >> " + liFilesPhotoTemp.Count);
				return sFile;
			}
		}

		/// <summary>
		/// One upload pass. It first shows any uploaded counts already stored, then reloads the
		/// album map and copies the scanned files into the work stack. It uploads files one by one
		/// while the folder is unpaused and the tokens validate, and ends by writing the final
		/// counts into the label.
		/// </summary>
		void bgw_UploadToSmugmugEachFolder_DoWork (object sender, DoWorkEventArgs e)
		{
			try {
				// The account's remove icon stays disabled while files are uploading. The finally
				// block enables it again on every exit.
				mainFrm.DisableCrossIconOfAccount ();
				
				// The argument is "photos,videos"; for example, "12,3" sets photoCount_full to 12
				// and videoCount_full to 3. With no argument, the totals from the previous pass
				// are kept.
				if (e.Argument != null) {
					string ConcatPhotoVideoCount = e.Argument.ToString ();
					string photoCount = ConcatPhotoVideoCount.Split (new Char[]{ ',' })[0];
					string videoCount = ConcatPhotoVideoCount.Split (new Char[]{ ',' })[1];
					
					photoCount_full = Convert.ToInt32 (photoCount);
					videoCount_full = Convert.ToInt32 (videoCount);
				}
				// When this folder already has uploaded rows, the label and bar are brought up to
				// date from the database before any new upload starts. These queries use the name
				// as stored, without the %20 replacement.
				try {
					string queryToCheck = "select count(filePath) from uploadStatus where uploaded='1' and uploadedInFolder='" + EscapeSqlText (selectedFolderName_) + "'";
					object scalar = mineraSqliteHelper.scalarQuery (queryToCheck);
					
					if (Convert.ToInt32 (scalar) > 0) {
						string queryp = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + EscapeSqlText (selectedFolderName_) + "'";
						
						object countp = mineraSqliteHelper.scalarQuery (queryp);
						
						string queryv = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + EscapeSqlText (selectedFolderName_) + "'";
						
						object countv = mineraSqliteHelper.scalarQuery (queryv);
						
						if (countp != null) {
							// The first refresh updates only the photo count and shows the video
							// count from before. The video block right after it corrects that.
							this.InvokeOnMainThread (() => {
								int countphoto = Convert.ToInt32 (countp);
								uploadedPhCount = countphoto;
								photoVideoAlbumCount.StringValue = uploadedPhCount + @"/" + photoCount_full + " photos & " + uploadedVdCount + @"/" + videoCount_full + " videos uploaded";
								// While anything is left, the bar advances in steps of 10 and
								// wraps. For example, 90 becomes 100, and the next refresh sees
								// 100, resets the value to 0 and shows 10.
								if (photoCount_full > uploadedPhCount || videoCount_full > uploadedVdCount) {
									if (progressValue >= 100) {
										progressValue = 0.0;
									}
									progressValue += 10;
									progressBarP.DoubleValue = progressValue;
									progressBarP.Hidden = false;
								} else if (photoCount_full == uploadedPhCount || videoCount_full == uploadedVdCount) {
									progressBarP.DoubleValue = 100;
									progressBarP.Indeterminate = false;
									progressBarP.Hidden = true;
								}
							});
							
						}
						if (countv != null) {
							
							this.InvokeOnMainThread (() => {
								int countvideo = Convert.ToInt32 (countv);
								uploadedVdCount = countvideo;
								photoVideoAlbumCount.StringValue = uploadedPhCount + @"/" + photoCount_full + " photos & " + uploadedVdCount + @"/" + videoCount_full + " videos uploaded";
								if (photoCount_full > uploadedPhCount || videoCount_full > uploadedVdCount) {
									if (progressValue >= 100) {
										progressValue = 0.0;
									}
									progressValue += 10;
									progressBarP.DoubleValue = progressValue;
									progressBarP.Hidden = false;
								} else if (photoCount_full == uploadedPhCount || videoCount_full == uploadedVdCount) {
									progressBarP.DoubleValue = 100;
									progressBarP.Indeterminate = false;
									progressBarP.Hidden = true;
								}
							});
						}
					}
				} catch (Exception) {
				}
				
				
				// When the user has already been informed, no upload runs and the bar is only
				// shown as done.
				if (GlobalConstFile.informedUser) {
					GlobalConstFile.ShouldEnable = true;
					setTickToGreen ();
				} else {
				if (!bgw_putIntoLogEntries.IsBusy) {
					bgw_putIntoLogEntries.RunWorkerAsync (" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Under upload Do_work photo video count for upload is > " + e.Argument.ToString () + " " + DateTime.Now);
				}
				// Reloads the shared title-to-id album map so that the lookups below see the
				// albums already on the account.
				loadSmugmugAlbum ();
				// The stack is cleared under the same lock getFileToUpload uses, then refilled
				// from the latest scan.
				lock (this) {
					liFilesPhotoTemp.Clear ();
				}
				foreach (var fileToAlbum in collection_of_files) {
					liFilesPhotoTemp.Add (fileToAlbum);
				}
				
				
				// Quotes are doubled inline here, which matches EscapeSqlText. A paused folder
				// skips the loop and shows the paused label instead.
				if (!checkFolderIsPaused (selectedFolderName_.Replace ("'", "''"), fullFolderPathToShow.Replace ("'", "''"))) {
					// If the stored token pair does not validate, the loop is skipped and only the
					// finally block runs.
					if (SmugmugUploadHelper.validateSmugmugNew ((GlobalConstFile.RespToken_Smg), (GlobalConstFile.RespSecret_Smg))) {
						while (liFilesPhotoTemp.Count > 0) {
							
							// Blocks for as long as the gate is closed. A pause takes effect here,
							// before the next file, while a file that is already uploading carries
							// on.
							_busy.WaitOne (Timeout.Infinite);
							
							string photoId = string.Empty;
							
							filesToUpload fileToAlbum = getFileToUpload ();
							// The row has left the folder list, removed or built again: its pass ends here.
							if (rowRemoved) {
								break;
							}
							// The branch for albums already in the map. A file is only uploaded
							// when checkPhotoUploadedBefore finds no row for its path and the
							// current user.
							if (GlobalConstFile.dictAlbum_Smugmug.ContainsKey (fileToAlbum.album_name)) {
								if (!checkPhotoUploadedBefore (fileToAlbum.full_path, GlobalConstFile.Smugmug_User_ID)) {
									
									string albumId = string.Empty;
									
									if (GlobalConstFile.dictAlbum_Smugmug.TryGetValue (fileToAlbum.album_name, out albumId)) {
										// A reached quota ends the pass at once, with the bar
										// shown full. Because the method returns here, the final
										// count refresh below does not run.
										if (!mainFrm.performQuotaFunc ("upload")) {
											photoId = SmugmugUploadHelper.SmugmugUpload (fileToAlbum.full_path, albumId, fileToAlbum.album_name);
											// An empty photo id means the upload did not happen,
											// so neither the counts nor the totals are refreshed
											// for that file.
											if (photoId != string.Empty) {
												this.InvokeOnMainThread (() => {
													// The counts are read back from uploadStatus rather
													// than incremented, so the label reflects what the
													// upload recorded.
													uploadedPhCount = getUploadedPhCount ();
													uploadedVdCount = getUploadedVdCount ();
													photoVideoAlbumCount.StringValue = uploadedPhCount.ToString () + @"/" + photoCount_full + " photos & " + uploadedVdCount.ToString () + @"/" + videoCount_full + " videos uploaded";
													
													if (photoCount_full > uploadedPhCount || videoCount_full > uploadedVdCount) {
														if (progressValue >= 100) {
															progressValue = 0.0;
														}
														progressValue += 10;
														progressBarP.DoubleValue = progressValue;
														progressBarP.Hidden = false;
													} else if (photoCount_full == uploadedPhCount || videoCount_full == uploadedVdCount) {
														progressBarP.DoubleValue = 100;
														progressBarP.Indeterminate = false;
														progressBarP.Hidden = true;
													}
												});
												// Refreshes the main window's backed-up total. The
												// global count worker is skipped when it is still
												// busy from an earlier file.
												mainFrm.GetTotalBackedUpFiles ();
												if (!bgw_getAllCountAndUpdate.IsBusy) {
													bgw_getAllCountAndUpdate.RunWorkerAsync ();
												}
											}
										} else {
											GlobalConstFile.ShouldEnable = true;
											setTickToGreen ();
											return;
										}
									}
								}
							} else {
								// The branch for albums not yet in the map. createSmugmugAlbum
								// reloads the map, and if the album still isn't there afterwards,
								// the file is skipped.
								if (!checkPhotoUploadedBefore (fileToAlbum.full_path, GlobalConstFile.Smugmug_User_ID)) {
									createSmugmugAlbum (fileToAlbum.album_name);
									if (GlobalConstFile.dictAlbum_Smugmug.ContainsKey (fileToAlbum.album_name)) {
										
										string albumId = string.Empty;
										
										if (GlobalConstFile.dictAlbum_Smugmug.TryGetValue (fileToAlbum.album_name, out albumId)) {
											if (!mainFrm.performQuotaFunc ("upload")) {
												photoId = SmugmugUploadHelper.SmugmugUpload (fileToAlbum.full_path, albumId, fileToAlbum.album_name);
												if (photoId != string.Empty) {
													this.InvokeOnMainThread (() => {
														uploadedPhCount = getUploadedPhCount ();
														uploadedVdCount = getUploadedVdCount ();
														photoVideoAlbumCount.StringValue = uploadedPhCount.ToString () + @"/" + photoCount_full + " photos & " + uploadedVdCount.ToString () + @"/" + videoCount_full + " videos uploaded";
														if (photoCount_full > uploadedPhCount || videoCount_full > uploadedVdCount) {
															if (progressValue >= 100) {
																progressValue = 0.0;
															}
															progressValue += 10;
															progressBarP.DoubleValue = progressValue;
															progressBarP.Hidden = false;
														} else if (photoCount_full == uploadedPhCount || videoCount_full == uploadedVdCount) {
															progressBarP.DoubleValue = 100;
															progressBarP.Indeterminate = false;
															progressBarP.Hidden = true;
														}
													});
													mainFrm.GetTotalBackedUpFiles ();
													if (!bgw_getAllCountAndUpdate.IsBusy) {
														bgw_getAllCountAndUpdate.RunWorkerAsync ();
													}
												}
											} else {
												GlobalConstFile.ShouldEnable = true;
												setTickToGreen ();
												return;
											}
										}
									}
								}
							}
						}
						
						// Reached when the stack is empty or the loop broke because the row was
						// removed. The final counts are read again and written to the label.
						GlobalConstFile.ShouldEnable = true;
						setTickToGreen ();
						mainFrm.EnableCrossIconOfAccount ();
						GlobalConstFile.getFlickrSmugmugOrganizerCount ();
						string qpfinal = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + EscapeSqlText (selectedFolderName_) + "'";
						object cpfinal = mineraSqliteHelper.scalarQuery (qpfinal);
						
						string qvfinal = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + EscapeSqlText (selectedFolderName_) + "'";
						
						object cvfinal = mineraSqliteHelper.scalarQuery (qvfinal);
						
						if (cpfinal != null) {
							
							this.InvokeOnMainThread (() => {
								int countphotofinal = Convert.ToInt32 (cpfinal);
								// Convert.ToInt32 turns a null video count into 0, so only the
								// photo result has to be checked.
								int countvideofinal = Convert.ToInt32 (cvfinal);
								uploadedPhCount = countphotofinal;
								uploadedVdCount = countvideofinal;
								photoVideoAlbumCount.StringValue = countphotofinal + @"/" + photoCount_full + " photos & " + countvideofinal + @"/" + videoCount_full + " videos uploaded";
								if (photoCount_full > uploadedPhCount || videoCount_full > uploadedVdCount) {
									if (progressValue >= 100) {
										progressValue = 0.0;
									}
									progressValue += 10;
									progressBarP.DoubleValue = progressValue;
									progressBarP.Hidden = false;
								} else if (photoCount_full == uploadedPhCount || videoCount_full == uploadedVdCount) {
									progressBarP.DoubleValue = 100;
									progressBarP.Indeterminate = false;
									progressBarP.Hidden = true;
								}
							});
						}
						
						
					}
				} else {
					
					// Shown when the stored flag says the folder is paused. The tooltip prompts
					// the user to resume.
					this.InvokeOnMainThread (() => {
						photoVideoAlbumCount.StringValue = @"Upload is paused.";
						img_PausePlay.ToolTip = "Click to Resume upload.";
						progressBarP.Indeterminate = false;
					});
				}
			}
			} catch (Exception) {
			} finally {
				// Runs on every exit, including the quota return and swallowed exceptions, so the
				// account controls never stay disabled.
				GlobalConstFile.ShouldEnable = true;
				mainFrm.EnableCrossIconOfAccount ();
			}
			
		}

		/// <summary>
		/// Bound to a nib action; it only writes a line to the console.
		/// </summary>
		[Action ("testpause:")]
		void testpause (NSObject sender)
		{
			Console.WriteLine ("test");
		}
		
		/// <summary>
		/// Counts photos marked uploaded across all folders. Unlike the per-folder counts, it does
		/// not check the photo id or album id.
		/// </summary>
		public int GetPhotosUploadedCount ()
		{
			try {
				string query = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo'";
				object count = mineraSqliteHelper.scalarQuery (query);
				if (count != null) {
					return Convert.ToInt32 (count);
				} else {
					return 0;
				}
				
			} catch (Exception ex) {
				return 0;
			}
		}

		public int GetVideosUploadedCount ()
		{
			try {
				string query = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video'";
				object count = mineraSqliteHelper.scalarQuery (query);
				if (count != null) {
					return Convert.ToInt32 (count);
				} else {
					return 0;
				}
			} catch (Exception) {
				return 0;
			}
		}

		/// <summary>
		/// Uppercases the two characters after each '%'; for example, "a%2fb" becomes "a%2Fb". The
		/// loop stops two characters before the end, so a '%' in the last two positions is left as
		/// is. A string shorter than three characters comes back unchanged.
		/// </summary>
		public string UpperCaseUrlEncode (string s)
		{
			char[] temp = s.ToCharArray ();
			for (int i=0; i<temp.Length-2; i++) {
				if (temp [i] == '%') {
					temp [i + 1] = char.ToUpper (temp [i + 1]);
					temp [i + 2] = char.ToUpper (temp [i + 2]);
				}
			}
			return new string (temp);
		}

		/// <summary>
		/// Fetches the account's albums with an OAuth HMAC-SHA1 signed GET and adds each title with
		/// its id to the shared map. The type-wide lock serialises album calls from every folder
		/// row. A failure of the request or of parsing leaves the map as it was.
		/// </summary>
		void loadSmugmugAlbum ()
		{
			try {
				lock (typeof(FolderTableViewUIController)) {
	
					OAuth.OAuthBase oAuth = new OAuth.OAuthBase ();
	
					Uri REST_API = new Uri ("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.albums.get");
					string timeStamp = oAuth.GenerateTimeStamp ();
					string nonce = oAuth.GenerateNonce ();
					oAuth.includeVersion = true;
					string normalizedUrl, normalizedRequestParameters;
					string signature;
	
					signature = oAuth.GenerateSignature (REST_API, GlobalConstFile.Smugmug_CONSUMER_KEY, GlobalConstFile.Smugmug_CONSUMER_SECRET, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg,
	                                                     "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl, out normalizedRequestParameters);
	                                 
	
					// The signed request URL is the normalised URL, then the normalised
					// parameters, then the URL-encoded signature, in that order.
					string finalAllAlbums = normalizedUrl + "?" + normalizedRequestParameters + "&oauth_signature=" + oAuth.UrlEncode (signature);
					Uri getUrl = new Uri (finalAllAlbums);
					HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create (
	                    getUrl);
					string resultsSmugmugAlbum;
					using (HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse ())
					using (StreamReader sr = new StreamReader (myResponse.GetResponseStream ())) {
						resultsSmugmugAlbum = sr.ReadToEnd ();
					}
	
					JObject jsonSmugmugAlbum = JObject.Parse (resultsSmugmugAlbum);

					// A response without an "Albums" key adds nothing.
					if (jsonSmugmugAlbum ["Albums"] != null) {
	
						foreach (var albumInfo in jsonSmugmugAlbum["Albums"]) {
	
							try {
	
								// Each entry is added on the main thread. When two albums share a
								// title, the one met first keeps its id.
								this.InvokeOnMainThread (() => {
									if (!GlobalConstFile.dictAlbum_Smugmug.ContainsKey (albumInfo ["Title"].ToString ())) {
										GlobalConstFile.dictAlbum_Smugmug.TryAdd (albumInfo ["Title"].ToString (), albumInfo ["id"].ToString ());
									}
								});
							} catch (Exception) {
				
							}
			
						}
	
					}
				}
			} catch (Exception) {

			}
		}

		/// <summary>
		/// Creates a private, protected, non-searchable album and then reloads the map. The
		/// response body is read but not examined, so success is judged only by whether the title
		/// then appears in the map. Because Monitor is reentrant, calling loadSmugmugAlbum inside
		/// the same lock does not deadlock.
		/// </summary>
		void createSmugmugAlbum (string albumName)
		{
			try {
				lock (typeof(FolderTableViewUIController)) {
					albumName = albumName.Replace ("%20", " ");
	
					OAuth.OAuthBase oAuth = new OAuth.OAuthBase ();
	
					// A '+' in the name becomes a space before encoding. UrlEncode then turns
					// spaces into '+' and escapes the rest, the hex digits are uppercased, and '+'
					// goes back to a space. For example, "Trip & Co" becomes "Trip %26 Co".
					albumName = this.UpperCaseUrlEncode (HttpUtility.UrlEncode (albumName.Replace ("+", " ")));
					albumName = albumName.Replace ("+", " ");
					Uri REST_API = new Uri ("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);
					string timeStamp = oAuth.GenerateTimeStamp ();
					string nonce = oAuth.GenerateNonce ();
					oAuth.includeVersion = true;
					string normalizedUrl, normalizedRequestParameters;
					string signature;
	
					signature = oAuth.GenerateSignature (REST_API, GlobalConstFile.Smugmug_CONSUMER_KEY, GlobalConstFile.Smugmug_CONSUMER_SECRET, GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg,
	                                                     "GET", timeStamp, nonce, OAuth.OAuthBase.SignatureTypes.HMACSHA1, out normalizedUrl, out normalizedRequestParameters);
	
					string finalAllAlbums = normalizedUrl + "?" + normalizedRequestParameters + "&oauth_signature=" + oAuth.UrlEncode (signature);
					Uri getUrl = new Uri (finalAllAlbums);
					HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create (
	                    getUrl);
					string resultsSmugmugAlbum;
					using (HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse ())
					using (StreamReader sr = new StreamReader (myResponse.GetResponseStream ())) {
						resultsSmugmugAlbum = sr.ReadToEnd ();
					}
	
					loadSmugmugAlbum ();
				}
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Returns true when uploadStatus gives back any non-null value for this path and user,
		/// whatever the uploaded flag says. On an error it returns false, so the file is tried
		/// again.
		/// </summary>
		public bool checkPhotoUploadedBefore (string filePath, string userId)
		{
			try {
				string query = "select filePath from uploadStatus where filePath='" + EscapeSqlText (filePath) + "' and userId='" + EscapeSqlText (userId) + "'";
				object result = mineraSqliteHelper.scalarQuery (query);
				
				if (result != null) {
					return true;
				} else {
					return false;
				}
			} catch (Exception ex) {
				if (GlobalConstFile.ShowCatchException) {
					NSAlert alertShow = new NSAlert () {
					AlertStyle = NSAlertStyle.Informational,
					
					InformativeText = ex.ToString (),
					MessageText = System.String.Empty
				};
				
					alertShow.RunModal ();
				}
				
				return false;
			}
			
		}
		

		/// <summary>
		/// Marks the bar as done, full and determinate, on the main thread. It does not hide the
		/// bar.
		/// </summary>
		public void setTickToGreen ()
		{
			
			this.InvokeOnMainThread (() => {
				progressBarP.Indeterminate = false;
				progressBarP.DoubleValue = 100;
			});
			
		}

		#region background workers

		/// <summary>
		/// Scans only the top level of the folder; subfolders are not walked. It turns a file URL
		/// into a plain path and %20 into spaces. Images and videos are picked by extension,
		/// compared in upper case, and anything else is skipped, including files with no extension.
		/// It then starts an upload pass with the totals.
		/// </summary>
		void bgw_getFilesFromFolder_DoWork (object sender, DoWorkEventArgs e)
		{
			
			try {
				/*
            Get the files of the folder which we add to the listview
            listOfFilesToUpload => having the list of files in the folder */
				
				List<string> folderPath = new List<string> ();
				folderPath.Add (fullFolderPathToShow);
				int totalPhCount = 0;
				int totalVdCount = 0;
				collection_of_files.Clear ();

				if (folderPath.Count > 0) {
					for (int i = 0; i < folderPath.Count; i++) {
						try {
							listOfFilesToUpload = new List<string> ();
							numbersOfFilesToUpload = new Queue<string> ();
							string folderAdded = folderPath [i].ToString ();
							folderAdded = folderAdded.Replace ("file:///", "/");
							folderAdded = folderAdded.Replace ("%20", " ");
							string albumNameSmugmug = selectedFolderName_;
							albumNameSmugmug = albumNameSmugmug.Replace ("%20", " ");
							string[] files = System.IO.Directory.GetFiles (folderAdded);
							string currentFile;
							foreach (string s in files) {
								currentFile = s;
								
								try {
									var ext = System.IO.Path.GetExtension (currentFile);
									if (ext.ToUpper () == ".JPG" || ext.ToUpper () == ".JPEG" || ext.ToUpper () == ".PNG" || ext.ToUpper () == ".GIF" || ext.ToUpper () == ".BMP" || ext.ToUpper () == ".TIFF" || ext.ToUpper () == ".TIF") {
										
										totalPhCount = totalPhCount + 1;
										listOfFilesToUpload.Add (currentFile);
										numbersOfFilesToUpload.Enqueue (currentFile);
										
										// A DirectoryInfo built on a file path still gives the
										// containing folder as its Parent. For example,
										// /Photos/Trip/a.JPG is filed under album "Trip".
										var info = new DirectoryInfo (currentFile);
										
										filesToUpload file = new filesToUpload (info.Parent.Name.ToString (), currentFile);
										
										collection_of_files.Add (file);
										this.InvokeOnMainThread (() => {
											photoVideoAlbumCount.StringValue = @"initializing upload...";
										
										});
                                                        
									} else if (ext.ToUpper () == ".AVI" || ext.ToUpper () == ".MP4" || ext.ToUpper () == ".MOV" || ext.ToUpper () == ".3GP" || ext.ToUpper () == ".MPEG" || ext.ToUpper () == ".FLV" || ext.ToUpper () == ".WMV" || ext.ToUpper () == ".WAV" || ext.ToUpper () == ".MKV") {
										
										totalVdCount = totalVdCount + 1;
										listOfFilesToUpload.Add (currentFile);
										numbersOfFilesToUpload.Enqueue (currentFile);
									
										var info = new DirectoryInfo (currentFile);
										
										filesToUpload file = new filesToUpload (info.Parent.Name.ToString (), currentFile);
									
										collection_of_files.Add (file);
										this.InvokeOnMainThread (() => {
											photoVideoAlbumCount.StringValue = @"initializing upload...";
										
										});

									}
								} catch (Exception ex) {
									if (GlobalConstFile.ShowCatchException) {
										NSAlert alertShow = new NSAlert () {
								AlertStyle = NSAlertStyle.Informational,
								
								InformativeText = ex.ToString (),
								MessageText = System.String.Empty
							};
							
										alertShow.RunModal ();
									}
								}
								
							}
							var directoryInfo = new DirectoryInfo (folderPath [i].ToString ());
							string parentFolderNameForAlbum = directoryInfo.Name;
							dictAlbumAndFilePath_Loc.Add (parentFolderNameForAlbum.ToString (), listOfFilesToUpload);
						
						} catch (Exception ex) {
							if (GlobalConstFile.ShowCatchException) {
								NSAlert alertShow = new NSAlert () {
							AlertStyle = NSAlertStyle.Informational,
							
							InformativeText = ex.ToString (),
							MessageText = System.String.Empty
						};
						
								alertShow.RunModal ();
							}
						}

					}
					// With 12 images and 3 videos found, the worker argument is "12,3".
					photoFileCountToPass = totalPhCount;
					videoFileCountToPass = totalVdCount;
					string ConcatphotoVideoCount = photoFileCountToPass.ToString () + "," + videoFileCountToPass.ToString ();
					
					//start worker
					Console.WriteLine ("folder name >" + selectedFolderName_);
					Console.WriteLine ("photoVideoConcat >" + totalPhCount.ToString () + "," + totalVdCount.ToString ());
					
					// The gate is opened for every pass. A paused folder is therefore held back by
					// the stored flag that checkFolderIsPaused reads, not by the gate alone.
					StartWorker ();
					// If a pass is already running, this scan's totals are not passed on. The
					// running pass goes on with its own copy of the file list.
					if (!bgw_UploadToSmugmugEachFolder.IsBusy) {
						bgw_UploadToSmugmugEachFolder.RunWorkerAsync (ConcatphotoVideoCount);
					}
				}
			
			} catch (Exception ex) {
				if (GlobalConstFile.ShowCatchException) {
					NSAlert alertShow = new NSAlert () {
					AlertStyle = NSAlertStyle.Informational,
					
					InformativeText = ex.ToString (),
					MessageText = System.String.Empty
				};
				
					alertShow.RunModal ();
				}
			}

		}

		/// <summary>
		/// Returns false, meaning not paused, only when the stored isPaused value reads "false" in
		/// any case. A missing row counts as paused, and a failed query counts as not paused. The
		/// values are placed into the query as given, so callers escape quotes first.
		/// </summary>
		public bool checkFolderIsPaused (string folderName, string folderFullPath)
		{
			try {
				string getIsPause = "select isPaused from folderAndAccountInfo where folderOrUserName='" + folderName + "' and folderFullPath='" + folderFullPath + "'";
				object res = mineraSqliteHelper.scalarQuery (getIsPause);
				if (res != null && res.ToString ().ToUpper () == "FALSE") {
					return false;
				} else {
					return true;
				}
				
			} catch (Exception ex) {
				if (GlobalConstFile.ShowCatchException) {
					NSAlert alertShow = new NSAlert () {
				AlertStyle = NSAlertStyle.Informational,
				
				InformativeText = ex.ToString (),
				MessageText = System.String.Empty
			};
			
					alertShow.RunModal ();
				}
				
				return false;
			}

		}

		/// <summary>
		/// Opens the gate, so a pass blocked in WaitOne carries on with its next file.
		/// </summary>
		void StartWorker ()
		{
			try {
				_busy.Set ();
			} catch (Exception ex) {
				if (GlobalConstFile.ShowCatchException) {
					NSAlert alertShow = new NSAlert () {
				AlertStyle = NSAlertStyle.Informational,
				
				InformativeText = ex.ToString (),
				MessageText = System.String.Empty
			};
			
					alertShow.RunModal ();
				}
			}

		}

		// Called when the main window drops this row from its list: a pass that is running or held
		// by the gate ends at its next file, and no further pass starts.
		public void StopWorker ()
		{
			// The flag is set before the gate opens, so that a loop woken by StartWorker already
			// sees the row as removed and breaks.
			rowRemoved = true;
			StartWorker ();
		}

		/// <summary>
		/// Closes the gate. The upload loop stops before its next file, and the file being sent is
		/// allowed to finish.
		/// </summary>
		void PauseWorker ()
		{
			try {
				GlobalConstFile.ShouldEnable = true;
				_busy.Reset ();
			} catch (Exception ex) {
				if (GlobalConstFile.ShowCatchException) {
					NSAlert alertShow = new NSAlert () {
				AlertStyle = NSAlertStyle.Informational,
				
				InformativeText = ex.ToString (),
				MessageText = System.String.Empty
			};
			
					alertShow.RunModal ();
				}
			}

		}

		#region all folders added

		/// <summary>
		/// Reads the stored subfolder paths for the given parent. On an error it returns an empty
		/// table.
		/// </summary>
		public DataTable getSubFoldersList (string parentPath)
		{
			
			DataTable albumDataTable = new DataTable ();
			try {
				
				string query = "select fullPathSubFolder from subFolderPath where parentFolderAdded='" + EscapeSqlText (parentPath) + "'";
				albumDataTable = mineraSqliteHelper.readerQuery (query);
				
				return albumDataTable;
			} catch (Exception ex) {
				if (GlobalConstFile.ShowCatchException) {
					NSAlert alertShow = new NSAlert () {
				AlertStyle = NSAlertStyle.Informational,
				
				InformativeText = ex.ToString (),
				MessageText = System.String.Empty
			};
			
					alertShow.RunModal ();
				}
				return albumDataTable;
			}
			
		}

		/// <summary>
		/// Returns true unless the stored uploadSubFolder value is missing or reads "false" in any
		/// case. Errors are logged to the console and give false.
		/// </summary>
		public bool checkFolderContainsSubFolderAdded (string fullPath)
		{
			try {
				string getSubfoldersStatus = "select uploadSubFolder from folderAndAccountInfo where folderFullPath='" + EscapeSqlText (fullPath) + "'";
				object scalarValue = mineraSqliteHelper.scalarQuery (getSubfoldersStatus);
				
				if (scalarValue != null) {
					if (scalarValue.ToString ().ToUpper () == "FALSE") {
						return false;
					} else {
						return true; 
					}
				} else {
					return false;
				}
			} catch (Exception ex) {
				Console.WriteLine (ex);
				return false;
			}
		}

		#endregion
		#endregion

		/// <summary>
		/// The button state On goes with the paused look (the play image), matching what
		/// AwakeFromNib sets. Pausing stores isPaused=1 and closes the gate; resuming opens the
		/// gate and rescans. The update query is built in the branch and run at the end, so an
		/// earlier exception means nothing is stored.
		/// </summary>
		[Action ("playPauseButton:")]
		void playPauseButton (NSObject sender)
		{
			string query = string.Empty;
			try {
				string selectedFolderName = selectedFolderName_;
				string selectedFolderFullPath = fullFolderPathToShow;
				if (img_PausePlay.State.ToString ().ToUpper () == "ON") {
					query = "update folderAndAccountInfo set isPaused=1 where folderOrUserName='" + EscapeSqlText (selectedFolderName) + "' and folderFullPath='" + EscapeSqlText (selectedFolderFullPath) + "'";
					PauseWorker ();
					img_PausePlay.Image = NSImage.ImageNamed ("play.png");
					
				} else {
					// A value already at 100 or more is raised by a further 20 before being shown.
					if (progressValue >= 100) {
						progressValue += 20;
					}
					progressBarP.DoubleValue = progressValue;
					img_PausePlay.Image = NSImage.ImageNamed ("pauseP.png");
					
					query = "update folderAndAccountInfo set isPaused=0 where folderOrUserName='" + EscapeSqlText (selectedFolderName) + "' and folderFullPath='" + EscapeSqlText (selectedFolderFullPath) + "'";
					StartWorker ();
					
					if (!bgw_getFilesFromFolder.IsBusy) {
						bgw_getFilesFromFolder.RunWorkerAsync ();
					}
					
				}
				
				int result = mineraSqliteHelper.insertDeleteUpdateQuery (query);
			} catch (Exception ex) {
			}
			
		}
		
		
		/// <summary>
		/// Refuses removal while an upload is running and the folder isn't paused. Otherwise it
		/// asks for confirmation, deletes the folder's row and has the main window reload its
		/// folder list when exactly one row was deleted.
		/// </summary>
		[Action ("deleteFolderButton:")]
		void deleteFolderButton (NSObject sender)
		{
		
			try {
				if (bgw_UploadToSmugmugEachFolder.IsBusy) {
					if (img_PausePlay.State.ToString ().ToUpper () == "OFF") {
						NSAlert alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Informational,
					InformativeText = "Upload is running. Kindly Pause this upload and then remove",
					MessageText = "Uploading"};
					
						alert.RunModal ();
						return;
					}
					
					string selectedFolder = selectedFolderName_.Replace ("%20", " ");
					string selectedFullPath = fullFolderPathToShow.Replace ("%20", " ");
					NSAlert alertConfirm = new NSAlert () {
				AlertStyle = NSAlertStyle.Critical,
				InformativeText = "Do you want to remove <" + selectedFolder + "> folder",
				MessageText = "Remove"};
				
					alertConfirm.AddButton ("Yes");
					alertConfirm.AddButton ("No");
					nint result1 = alertConfirm.RunModal ();
					Console.WriteLine ((long)result1);
					// RunModal returns 1000 for the first added button, which here is "Yes".
					if (result1 == 1000) {
						string query = "delete from folderAndAccountInfo where folderOrUserName='" + EscapeSqlText (selectedFolder) + "' and folderFullPath='" + EscapeSqlText (selectedFullPath) + "'";
						int result = mineraSqliteHelper.insertDeleteUpdateQuery (query);
						if (result == 1) {
							GlobalConstFile.ShouldEnable = true;
							mainFrm.GetAddedFolders_exist ();
						}
					}
				} else {
					

					string selectedFolder = selectedFolderName_.Replace ("%20", " ");
					string selectedFullPath = fullFolderPathToShow.Replace ("%20", " ");
					NSAlert alertConfirm = new NSAlert () {
				AlertStyle = NSAlertStyle.Critical,
				InformativeText = "Do you want to remove <" + selectedFolder + "> folder",
				MessageText = "Remove"};
				
					alertConfirm.AddButton ("Yes");
					alertConfirm.AddButton ("No");
					nint result1 = alertConfirm.RunModal ();
					Console.WriteLine ((long)result1);
					if (result1 == 1000) {
						string query = "delete from folderAndAccountInfo where folderOrUserName='" + EscapeSqlText (selectedFolder) + "' and folderFullPath='" + EscapeSqlText (selectedFullPath) + "'";
						int result = mineraSqliteHelper.insertDeleteUpdateQuery (query);
						if (result == 1) {
							GlobalConstFile.ShouldEnable = true;
							mainFrm.GetAddedFolders_exist ();
						}
					}

				}
			} catch (Exception ex) {
				if (GlobalConstFile.ShowCatchException) {
					NSAlert alertShow = new NSAlert () {
				AlertStyle = NSAlertStyle.Informational,
				
				InformativeText = ex.ToString (),
				MessageText = System.String.Empty
			};
			
					alertShow.RunModal ();
				}
			}

		}

		/// <summary>
		/// Restores the title, the full-path tooltip and the play/pause look from the paused flag
		/// passed to the constructor.
		/// </summary>
		public override void AwakeFromNib ()
		{
			test.StringValue = addedFolderName;
			test.ToolTip = fullFolderPathToShow;
			if (newisPaused.ToString ().ToUpper () == "TRUE") {
				this.InvokeOnMainThread (() => {

					img_PausePlay.ToolTip = "Click to Resume upload for this folder.";
					img_PausePlay.Image = NSImage.ImageNamed ("play.png");
					img_PausePlay.State = NSCellStateValue.On;
				
				});
			} else {
				this.InvokeOnMainThread (() => {
					img_PausePlay.ToolTip = "Click to Pause upload for this folder.";
					img_PausePlay.Image = NSImage.ImageNamed ("pauseP.png");
					img_PausePlay.State = NSCellStateValue.Off;
				
				});
			}
		}

		void bgw_getFilesFromFolder_RunWorkerCompleted (object sender, RunWorkerCompletedEventArgs e)
		{
		}

		#region Strong References

		private void Initialize ()
		{
		}
		#endregion
		/// <summary>
		/// Gives the loaded view back as the nib's FolderTableViewUI type. The cast throws if the
		/// view is of some other type.
		/// </summary>
		public new FolderTableViewUI View {
			get {
				return (FolderTableViewUI)base.View;
			}
		}

		[Outlet]
		AppKit.NSButton img_PausePlay { get; set; }

		[Outlet]
		AppKit.NSTextField photoVideoAlbumCount { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator progressBarP { get; set; }

		[Outlet]
		AppKit.NSTextField test { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears the reference, so a second call finds
		/// nothing left to release.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (img_PausePlay != null) {
				img_PausePlay.Dispose ();
				img_PausePlay = null;
			}

			if (photoVideoAlbumCount != null) {
				photoVideoAlbumCount.Dispose ();
				photoVideoAlbumCount = null;
			}

			if (progressBarP != null) {
				progressBarP.Dispose ();
				progressBarP = null;
			}

			if (test != null) {
				test.Dispose ();
				test = null;
			}
		}

	}
}
