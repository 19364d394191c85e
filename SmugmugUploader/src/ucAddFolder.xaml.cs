/*
 * Drives one folder row in the uploader window: it scans the folder for photo and video files and
 * uploads each file into an album named after its folder. It also keeps the row's count label,
 * progress bar and pause icon in step with the upload. The constructor starts
 * bgw_getFilesFromFolder. That scan fills collection_of_files and hands a "photos,videos" count
 * string to bgw_UploadToSmugmugEachFolder, which copies the list into liFilesPhotoTemp and drains
 * it one file at a time. Between files the loop waits on _busy, which the pause/play click resets
 * and sets, while the isPaused column of folderAndAccountInfo keeps the choice in the database.
 * Rows in uploadStatus decide whether a file was already sent, and albums are looked up through
 * the shared GlobalConstFile.dictAlbum_Smugmug map of titles to ids, which is refreshed with
 * OAuth-signed requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Data;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Web;

using Newtonsoft.Json;
using System.Threading;
using System.Diagnostics;

namespace SmugmugUploader
{
    /// <summary>
    /// Interaction logic for ucAddFolder.xaml
    /// </summary>
    public partial class ucAddFolder : UserControl
    {
        /// <summary>
        /// Main window that owns this row; used for quota checks, total counts, the account close
        /// icon and reloading the folder list after removal.
        /// </summary>
        private MainWindow mainFrm;
        /// <summary>
        /// Full path of the added folder: it is scanned for files, shown as the tooltip, opened on
        /// click, and with quotes doubled forms part of the key of the folderAndAccountInfo row.
        /// </summary>
        private string fullFolderPathToShow = "";
        /// <summary>
        /// Folder name as shown; it is the other half of the folderAndAccountInfo key and the
        /// uploadedInFolder value that every per-folder count filters on, so two added folders with
        /// the same name share those counts.
        /// </summary>
        private string selectedFolderName_ = "";
        BackgroundWorker bgw_getFilesFromFolder;
        BackgroundWorker bgw_UploadToSmugmugEachFolder;
        private bool isNewFolder = false;
        ProgressBar progressBarP;

        /// <summary>
        /// Gate for the upload loop: it starts unsignaled, startWorker sets it and pauseWorker
        /// resets it; the loop calls WaitOne before taking each file, so a pause takes effect once
        /// the file in flight has finished.
        /// </summary>
        readonly ManualResetEvent _busy = new ManualResetEvent(false);
        volatile bool rowRemoved = false;
        string smg_token = "";
        string smg_token_secret = "";

        /// <summary>
        /// Maps a folder name to the media paths found in it, filled by the scan.
        /// </summary>
        Dictionary<string, List<string>> dictAlbumAndFilePath_Loc = new Dictionary<string, List<string>>();

        /// <summary>
        /// Photo and video totals from the last scan, joined into the argument passed to the upload
        /// worker.
        /// </summary>
        int photoFileCountToPass = 0;
        int videoFileCountToPass = 0;

        /// <summary>
        /// Every media file found by the scan, each built from its parent directory and its full
        /// path; the upload worker copies these into liFilesPhotoTemp at the start of a pass.
        /// </summary>
        List<filesToUpload> collection_of_files = new List<filesToUpload>();

        /// <summary>
        /// Totals parsed back from the upload worker's argument; they are the denominators in the
        /// status label, and photoCount_full is compared with uploadedPhCount when a pass ends.
        /// </summary>
        int photoCount_full = 0;
        int videoCount_full = 0;

        /// <summary>
        /// Uploaded counts read from uploadStatus; only rows with uploaded='1' and a non-empty
        /// photoId and photosetId are counted.
        /// </summary>
        int uploadedPhCount = 0;
        int uploadedVdCount = 0;

        BackgroundWorker bgw_putIntoLogEntries;

        BackgroundWorker bgw_getAllCountAndUpdate;

        /// <summary>
        /// Work queue drained by getFileToUpload from its end, so files go up in the reverse of
        /// scan order.
        /// </summary>
        public List<filesToUpload> liFilesPhotoTemp = new List<filesToUpload>();
        /// <summary>
        /// Media paths of the folder being scanned; replaced with a new list for each folder so
        /// every dictionary entry keeps its own list.
        /// </summary>
        List<string> listOfFilesToUpload;

        public ucAddFolder(string FolderName, MainWindow MainLoc,string fullPath,bool isPaused,bool IsNewFolder,string token,string token_secret)
        {
            InitializeComponent();
            try
            {
                this.mainFrm = MainLoc;
                isNewFolder = IsNewFolder;
                this.smg_token = token;
                this.smg_token_secret = token_secret;
                this.progressBarP = new ProgressBar();
                progressBarP = this.progressBarForUpload;

                // Publishes this row's gate through GlobalConstFile; each new row overwrites it,
                // so the global refers to the event of the most recently built row.
                GlobalConstFile._busy_global = _busy;

                this.selectedFolderName_ = FolderName;
                this.fullFolderPathToShow = fullPath;

                // Dispatcher.Invoke runs the label update on the control's UI thread and waits for
                // it to finish.
                this.Dispatcher.Invoke(new Action(delegate() {
                    lbl_folderName.Text = FolderName;
                    lbl_folderName.ToolTip = fullFolderPathToShow;
                }));

                // The icon's image source is the control's only record of running versus paused:
                // both click handlers compare Source against the two pack URIs, so a folder
                // restored as paused must start on the play icon.
                if (isPaused)
                {
                    img_PausePlay.Source = new BitmapImage(new Uri("pack://application:,,,/SmugmugUploader;component/Images/play.png"));
                }
                else
                {
                    // The XAML default is the pause icon, so for a folder that is not paused this
                    // only restores it if the source was changed earlier.
                    if (img_PausePlay.Source.ToString() == "pack://application:,,,/SmugmugUploader;component/Images/play.png")
                    {
                        img_PausePlay.Source = new BitmapImage(new Uri("pack://application:,,,/SmugmugUploader;component/Images/pauseP.png"));
                    }
                }

                bgw_getFilesFromFolder = new BackgroundWorker();
                bgw_getFilesFromFolder.DoWork += new DoWorkEventHandler(bgw_getFilesFromFolder_DoWork);
                bgw_getFilesFromFolder.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_getFilesFromFolder_RunWorkerCompleted);

                bgw_UploadToSmugmugEachFolder = new BackgroundWorker();
                bgw_UploadToSmugmugEachFolder.DoWork +=new DoWorkEventHandler(bgw_UploadToSmugmugEachFolder_DoWork);
                bgw_UploadToSmugmugEachFolder.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_UploadToSmugmugEachFolder_RunWorkerCompleted);
                // Pausing does not use cancellation; the upload loop is held by _busy instead.
                bgw_UploadToSmugmugEachFolder.WorkerSupportsCancellation = true;

                bgw_putIntoLogEntries = new BackgroundWorker();
                bgw_putIntoLogEntries.DoWork +=new DoWorkEventHandler(bgw_putIntoLogEntries_DoWork);
                bgw_putIntoLogEntries.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_putIntoLogEntries_RunWorkerCompleted);

                bgw_getAllCountAndUpdate = new BackgroundWorker();
                bgw_getAllCountAndUpdate.DoWork +=new DoWorkEventHandler(bgw_getAllCountAndUpdate_DoWork);
                bgw_getAllCountAndUpdate.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(bgw_getAllCountAndUpdate_RunWorkerCompleted);

                // Scanning starts as soon as the row is built, even for a paused folder; the
                // upload worker then finds isPaused set in the database and only shows the paused
                // message.
                if (!bgw_getFilesFromFolder.IsBusy)
                    bgw_getFilesFromFolder.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Sends one log line, with the current time appended, to GlobalConstFile.postToLogentries;
        /// errors are swallowed so logging never stops an upload. Callers check IsBusy first, so a
        /// message raised while the previous one is still sending is dropped.
        /// </summary>
        private void bgw_putIntoLogEntries_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string logString = e.Argument.ToString();
                GlobalConstFile.postToLogentries(GlobalConstFile.token_log_smugmug, logString + System.DateTime.Now);
            }
            catch (Exception ex)
            {
            }
        }

        private void bgw_putIntoLogEntries_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }

        private void bgw_getFilesFromFolder_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Decides whether to run another pass. Nothing happens when the row was dropped from the
        /// list, when the uploaded photo count at the pass's end equals the scanned photo total,
        /// when the folder is paused, when the user was already informed, or when
        /// performQuotaFunc returns true. Otherwise the bar animates and the scan
        /// restarts, which starts a new upload pass. Videos are not part of this test. Example: 10
        /// photos scanned but only 7 counted as uploaded gives a second pass, in which files
        /// already in uploadStatus are skipped.
        /// </summary>
        private void bgw_UploadToSmugmugEachFolder_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (rowRemoved)
                return;
            if (uploadedPhCount == photoCount_full)
            {
            }
            else
            {
                // Quotes are doubled here because checkFolderIsPaused puts its arguments into the
                // query as given.
                if (!checkFolderIsPaused(selectedFolderName_.Replace("'", "''"), fullFolderPathToShow.Replace("'", "''")))
                {
                    if (!GlobalConstFile.informedUser)
                    {
                        if (mainFrm.performQuotaFunc("upload"))
                            return;

                        this.Dispatcher.Invoke(new Action(delegate()
                        {
                            progressBarP.IsIndeterminate = true;
                        }));

                        if (!bgw_getFilesFromFolder.IsBusy)
                            bgw_getFilesFromFolder.RunWorkerAsync();
                    }
                    else
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Walks a directory tree depth-first: each directory is added to listOfSubFolders before
        /// its children and recorded through GlobalConstFile.addFolderOrAccountDetailsIntoDB under
        /// its own name and path. Nothing here catches errors, so a directory that GetDirectories
        /// cannot read ends the whole walk with an exception.
        /// </summary>
        private void LoadSubDirs(string dir,List<string> listOfSubFolders)
        {
            Console.WriteLine(dir);
            listOfSubFolders.Add(dir);

            DirectoryInfo di = new DirectoryInfo(dir);

            GlobalConstFile.addFolderOrAccountDetailsIntoDB("folder", di.Name, dir, "", "", "");
            
            String[] subDirs = System.IO.Directory.GetDirectories(dir);
            foreach (string subDir in subDirs)
            {
                LoadSubDirs(subDir, listOfSubFolders);
            }
        }

        /// <summary>
        /// Records a subfolder under its added parent in subFolderPath; quotes are doubled so paths
        /// with apostrophes still form valid SQL literals. The affected row count is not checked.
        /// </summary>
        public void insertSubFoldersIntoDb(string subFolderPath,string parentPath)
        {
            try
            {
                string insertQuery = "INSERT INTO subFolderPath (fullPathSubFolder, parentFolderAdded) VALUES ('" + subFolderPath.Replace("'", "''") + "','" + parentPath.Replace("'", "''") + "')";
                int rows = mineraSqliteHelper.insertDeleteUpdateQuery(insertQuery);
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Sets uploadSubFolder to 1 on the folderAndAccountInfo row with this full path;
        /// checkFolderContainsSubFolderAdded reads the same column.
        /// </summary>
        private void update_subFolderUploadBit(string path)
        {
            try
            {
                string insert_queryUploadStatus = "update folderAndAccountInfo set uploadSubFolder=1 where folderFullPath='" + path.Replace("'", "''") + "'";
                int rows = mineraSqliteHelper.insertDeleteUpdateQuery(insert_queryUploadStatus);
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the stored subfolder paths for a parent, one per row in fullPathSubFolder; on
        /// error it returns the empty table it started with, never null.
        /// </summary>
        public DataTable getSubFoldersList(string parentPath)
        {
            DataTable dtSetOfFoldersAdded = new DataTable();
            try
            {
                string queryToRead = "select fullPathSubFolder from subFolderPath where parentFolderAdded='" + parentPath.Replace("'", "''") + "'";
                dtSetOfFoldersAdded = mineraSqliteHelper.readerQuery(queryToRead);

                return dtSetOfFoldersAdded;
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                MessageBox.Show(ex.ToString());
                return dtSetOfFoldersAdded;
            }
        }

        private void bgw_getFilesFromFolder_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<string> listOfSubFolders = new List<string>();
                // Only the added folder itself is listed, so files in its subfolders are not
                // picked up; the loop would walk any further paths placed in listOfSubFolders.
                listOfSubFolders.Add(fullFolderPathToShow);

                int photoFiles = 0;
                int videoFiles = 0;
                // Each scan lists the folder afresh, so a file is queued once per pass.
                collection_of_files.Clear();

                if (listOfSubFolders.Count > 0)
                {
                    for (int iLoop = 0; iLoop < listOfSubFolders.Count; iLoop++)
                    {
                        try
                        {
                            // A new list per folder, since the previous one is already held by
                            // dictAlbumAndFilePath_Loc.
                            listOfFilesToUpload = new List<string>();
                            // Directory.GetFiles lists only the top level of the folder; if it
                            // throws, that folder is skipped with no dictionary entry, and the
                            // upload still starts with whatever was collected.
                            string[] files = Directory.GetFiles(listOfSubFolders[iLoop]);

                            foreach(var s in files)
                            {
                                try
                                {
                                    // Shows the preparing message while files are sorted into
                                    // photos and videos.
                                    this.Dispatcher.Invoke(new Action(delegate()
                                    {
                                        lbl_showCountStatus.Content = "initializing upload...";
                                    }));

                                    // Extensions are compared in upper case, so .jpg and .JPG
                                    // match alike, and a file without an extension gets an empty
                                    // string that matches neither list. Example: a folder holding
                                    // a.JPG, b.mov and notes.txt ends with photoFiles=1 and
                                    // videoFiles=1, and notes.txt is never queued.
                                    string extToCheck = Path.GetExtension(s);
                                    if (extToCheck.ToUpper() == ".JPG" || extToCheck.ToUpper() == ".JPEG"
                                        || extToCheck.ToUpper() == ".PNG" || extToCheck.ToUpper() == ".GIF"
                                        || extToCheck.ToUpper() == ".BMP" || extToCheck.ToUpper() == ".TIFF"
                                        || extToCheck.ToUpper() == ".TIF")
                                    {
                                        photoFiles++;
                                        listOfFilesToUpload.Add(s);

                                        // DirectoryInfo is built on the file path only to reach
                                        // its Parent directory, which is stored with the path in
                                        // each queued entry.
                                        DirectoryInfo di = new DirectoryInfo(s);
                                        filesToUpload fu = new filesToUpload(di.Parent.ToString(), s);
                                        collection_of_files.Add(fu);
                                    }
                                    else if (extToCheck.ToUpper() == ".AVI" || extToCheck.ToUpper() == ".MP4"
                                        || extToCheck.ToUpper() == ".MOV" || extToCheck.ToUpper() == ".3GP"
                                        || extToCheck.ToUpper() == ".MPEG" || extToCheck.ToUpper() == ".FLV"
                                        || extToCheck.ToUpper() == ".WMV" || extToCheck.ToUpper() == ".WAV"
                                        || extToCheck.ToUpper() == ".MKV")
                                    {
                                        videoFiles++;
                                        listOfFilesToUpload.Add(s);

                                        DirectoryInfo di = new DirectoryInfo(s);
                                        filesToUpload fu = new filesToUpload(di.Parent.ToString(), s);
                                        collection_of_files.Add(fu);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (GlobalConstFile.ShowCatchException)
                                    MessageBox.Show(ex.ToString());
                                }
                            }
                            
                            DirectoryInfo di2 = new DirectoryInfo(listOfSubFolders[iLoop]);
                            // Keyed by folder name; Dictionary.Add throws when the name is already
                            // present, and that exception is caught by the per-folder handler.
                            dictAlbumAndFilePath_Loc.Add(di2.Name,listOfFilesToUpload);
                        }
                        catch (Exception ex)
                        {
                            if (GlobalConstFile.ShowCatchException)
                            MessageBox.Show(ex.ToString());
                        }
                    }

                    photoFileCountToPass = photoFiles;
                    videoFileCountToPass = videoFiles;
                    // Both totals travel as one string; for example, 12 photos and 3 videos become
                    // "12,3", which the upload worker splits apart again.
                    string photoVideoCount = photoFileCountToPass.ToString() + "," + videoFileCountToPass.ToString();

                    // The gate is opened before the upload worker starts so that its first WaitOne
                    // does not block; if that worker is still busy from an earlier pass, this
                    // scan's counts are not handed on.
                    startWorker();
                    if (!bgw_UploadToSmugmugEachFolder.IsBusy)
                        bgw_UploadToSmugmugEachFolder.RunWorkerAsync(photoVideoCount);
                }

            }
            catch(Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                MessageBox.Show(ex.ToString());
            }
        }
        //work with BG worker
        private void startWorker()
        {
            // Signals _busy so that a waiting upload loop goes on with its next file.
            try
            {
                _busy.Set();
            }
            catch (Exception ex) {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Called when the main window drops this row from its list: a pass that is running or
        /// held by the gate ends at its next file, and no further pass starts.
        /// </summary>
        public void stopWorker()
        {
            rowRemoved = true;
            startWorker();
        }

        private void pauseWorker()
        {
            // Sets GlobalConstFile.ShouldEnable and then closes the gate; the loop stops at its
            // next WaitOne, after the current file has finished uploading.
            try
            {
                GlobalConstFile.ShouldEnable = true;
                _busy.Reset();
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException) 
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Reads isPaused for this folder. Only a value whose text is FALSE, in any case, counts as
        /// running, and any other value counts as paused. A missing row, as for a removed folder,
        /// also counts as paused, so no further pass starts for it; a failed query returns false.
        /// </summary>
        public bool checkFolderIsPaused(string folderName, string folderFullPath)
        {
            try
            {
                string getIsPause = "select isPaused from folderAndAccountInfo where folderOrUserName='" + folderName + "' and folderFullPath='" + folderFullPath + "'";
                Object resultObj = mineraSqliteHelper.scalarQuery(getIsPause);

                if (resultObj != null && resultObj.ToString().ToUpper() == "FALSE")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reports whether uploadSubFolder is set for this path: a null result or the text FALSE
        /// gives false, any other value gives true, and any error also gives false.
        /// </summary>
        public bool checkFolderContainsSubFolderAdded(string fullPath)
        {
            try
            {
                string queryUplFol = "select uploadSubFolder from folderAndAccountInfo where folderFullPath='" + fullPath.Replace("'", "''") + "'";
                Object resultUplFol = mineraSqliteHelper.scalarQuery(queryUplFol);
                if (resultUplFol != null)
                {
                    if (resultUplFol.ToString().ToUpper() == "FALSE")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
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

        /// <summary>
        /// Stops the indeterminate animation and fills the progress bar; it is called whenever a
        /// pass ends or is cut short. Invoke moves the work to the UI thread, so upload workers can
        /// call it.
        /// </summary>
        public void setTickToGreen()
        {
            this.Dispatcher.Invoke(new Action(delegate()
            {
                progressBarP.IsIndeterminate = false;
                progressBarP.Value = 100;
            }));
        }
        //check internet connection
        public static bool CheckForInternetConnection()
        {
            // Treats the connection as up only if a well-known public site can be opened for
            // reading; any exception, including a timeout, returns false. The response stream is
            // disposed at once, since only reachability matters.
            try
            {
                using (var client = new System.Net.WebClient())
                using (client.OpenRead("https://www.google.com"))
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Counts this folder's photos marked uploaded that have both a photo id and an album id;
        /// any failure, such as a null result, gives 0.
        /// </summary>
        private int getUploadedPhCount()
        {
            try
            {
                string q_qUploaded = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + selectedFolderName_.Replace("'", "''") + "'";
                Object totalUploaded = mineraSqliteHelper.scalarQuery(q_qUploaded);
                return Convert.ToInt32(totalUploaded.ToString());
            }catch(Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Same count as getUploadedPhCount, for rows marked video.
        /// </summary>
        private int getUploadedVdCount()
        {
            try
            {
                string q_qUploaded = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + selectedFolderName_.Replace("'", "''") + "'";
                Object totalUploaded = mineraSqliteHelper.scalarQuery(q_qUploaded);
                return Convert.ToInt32(totalUploaded.ToString());
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Pops the last entry of liFilesPhotoTemp under a lock on this control and returns null
        /// when the list is empty. Taking from the end keeps RemoveAt cheap, because no elements
        /// shift. Example: [a, b, c] returns c and leaves [a, b].
        /// </summary>
        private filesToUpload getFileToUpload()
        {
            lock (this)
            {
                filesToUpload fileName = null;

                Console.WriteLine("file count above >> " + liFilesPhotoTemp.Count);

                if (liFilesPhotoTemp.Count > 0)
                {
                    fileName = liFilesPhotoTemp[liFilesPhotoTemp.Count - 1];

                    liFilesPhotoTemp.RemoveAt(liFilesPhotoTemp.Count - 1);
                }
                Console.WriteLine("file count below >> " + liFilesPhotoTemp.Count);

                return fileName;
            }
        }

        /// <summary>
        /// Has GlobalConstFile refresh its overall counts off the upload thread, ignoring failures;
        /// callers skip the request while a refresh is already running.
        /// </summary>
        private void bgw_getAllCountAndUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                GlobalConstFile.getFlickrSmugmugOrganizerCount();
            }
            catch (Exception ex)
            {
            }
        }

        private void bgw_getAllCountAndUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        //upload files
        private void bgw_UploadToSmugmugEachFolder_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The account's close icon is disabled for the whole pass and is enabled again
                // when the pass ends, however it ends.
                mainFrm.DisableCrossIconOfAccount();

                // The argument is the scan's "photos,videos" string: "12,3" sets
                // photoCount_full=12 and videoCount_full=3. A null argument keeps the previous
                // totals.
                if (e.Argument != null)
                {
                    String inputArgument = e.Argument.ToString();
                    string photoCount = inputArgument.Split(',')[0];
                    string videoCount = inputArgument.Split(',')[1];

                    photoCount_full = Convert.ToInt32(photoCount);
                    videoCount_full = Convert.ToInt32(videoCount);
                }

                try
                {
                    // The label is filled from the database only if this folder already has an
                    // uploaded row; otherwise it keeps the preparing message until the first
                    // upload. Query failures here are ignored so that the pass still runs.
                    string q_all_uploaded = "select count(filePath) from uploadStatus where uploaded='1' and uploadedInFolder='" + selectedFolderName_.Replace("'", "''") + "'";
                    Object obj = mineraSqliteHelper.scalarQuery(q_all_uploaded);
                    if (Convert.ToInt32(obj) > 0)
                    {
                        string q_qUploadedPh = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + selectedFolderName_.Replace("'", "''") + "'";
                        Object uploadedPh = mineraSqliteHelper.scalarQuery(q_qUploadedPh);
                        string q_qUploadedVid = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + selectedFolderName_.Replace("'", "''") + "'";
                        Object uploadedVd = mineraSqliteHelper.scalarQuery(q_qUploadedVid);
                        if (uploadedPh != null)
                        {
                            // Each delegate stores its count in the field and redraws the whole
                            // label, for example "5/12 photos & 1/3 videos uploaded".
                            this.Dispatcher.Invoke(new Action(delegate()
                            {
                                int totalUploadedPh = Convert.ToInt32(uploadedPh);
                                uploadedPhCount = totalUploadedPh;

                                lbl_showCountStatus.Content = uploadedPhCount + "/" + photoCount_full + " photos & " + uploadedVdCount + "/" + videoCount_full + " videos uploaded";

                            }));
                        }

                        if (uploadedVd != null)
                        {
                            this.Dispatcher.Invoke(new Action(delegate()
                            {
                                int totalUploadedVd = Convert.ToInt32(uploadedVd);
                                uploadedVdCount = totalUploadedVd;

                                lbl_showCountStatus.Content = uploadedPhCount + "/" + photoCount_full + " photos & " + uploadedVdCount + "/" + videoCount_full + " videos uploaded";
                            }));
                        }
                    }
                }
                catch (Exception ex)
                {

                }
                // Once the user has been informed, the pass ends at once with the bar shown full
                // and no files sent.
                if (GlobalConstFile.informedUser)
                {
                    GlobalConstFile.ShouldEnable = true;
                    setTickToGreen();
                }
                else
                {
                    // Logs the counts about to be uploaded; the log is skipped if a previous
                    // message is still sending.
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Under upload Do_work photo video count for upload is > "+ e.Argument.ToString()+ "  "+DateTime.Now);
    
                    // Loads the account's album titles and ids first, so files whose album already
                    // exists go straight into it.
                    loadSmugmugAlbum(); 
                    // Every scanned file is queued again on each pass, in place of what an earlier
                    // pass left; files already recorded in uploadStatus are filtered out inside the
                    // loop, not here.
                    lock (this) liFilesPhotoTemp.Clear();
                    foreach (filesToUpload thisFile in collection_of_files)
                        liFilesPhotoTemp.Add(thisFile);

                    // A folder marked paused in the database stops here and only shows the paused
                    // message; a failed token check ends the pass with no message.
                    if (!checkFolderIsPaused(selectedFolderName_.Replace("'", "''"), fullFolderPathToShow.Replace("'", "''")))
                    {
                        if (SmugmugUploadHelper.validateSmugmugNew(GlobalConstFile.RespToken_Smg, GlobalConstFile.RespSecret_Smg))
                        {
                            // Each turn waits for the gate, takes one file and sends it to the
                            // album named by its album_name, creating that album first when no
                            // title matches.
                            while (liFilesPhotoTemp.Count > 0)
                            {
                                // Blocks with no timeout while paused; resuming sets the event,
                                // and the loop goes on with the next queued file.
                                _busy.WaitOne(Timeout.Infinite);

                                string uploadIdOrNot = "";
                                filesToUpload fileToAlbum = getFileToUpload();
                                // The row has left the folder list, removed or built again: its
                                // pass ends here, and the new row takes over.
                                if (rowRemoved) break;
                                if (GlobalConstFile.dictAlbum_Smugmug.ContainsKey(fileToAlbum.album_name))
                                {
                                    // A file is skipped when uploadStatus has any row for its path
                                    // and user, whatever that row's uploaded flag is.
                                    if (checkPhotoUploadedBefore(fileToAlbum.full_path, GlobalConstFile.Smugmug_User_ID) == false)
                                    {
                                        string folderForUploadPics = "";
                                        if (GlobalConstFile.dictAlbum_Smugmug.TryGetValue(fileToAlbum.album_name, out folderForUploadPics))
                                        {
                                            // When performQuotaFunc returns true, the whole pass
                                            // ends: the bar is shown full and the method returns,
                                            // leaving the rest of the queue unsent.
                                            if (!mainFrm.performQuotaFunc("upload"))
                                            {
                                                // A non-empty result counts as success; an empty one
                                                // moves on to the next file without a retry in this
                                                // pass.
                                                uploadIdOrNot = SmugmugUploadHelper.SmugmugUpload(fileToAlbum.full_path, folderForUploadPics, fileToAlbum.album_name);
                                                if (uploadIdOrNot != "")
                                                {
                                                    this.Dispatcher.Invoke(new Action(delegate()
                                                    {
                                                        // The counts are read again from uploadStatus rather
                                                        // than incremented, so the label matches what the
                                                        // upload recorded.
                                                        lbl_showCountStatus.Content = getUploadedPhCount().ToString() + "/" + photoCount_full + " photos & " + getUploadedVdCount().ToString() + "/" + videoCount_full + " videos uploaded";
                                                    }));
                                                    mainFrm.GetTotalBackedUpFiles();
                                                    if (!bgw_getAllCountAndUpdate.IsBusy)
                                                        bgw_getAllCountAndUpdate.RunWorkerAsync();
                                                }
                                            }
                                            else
                                            {
                                                GlobalConstFile.ShouldEnable = true;
                                                setTickToGreen();

                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (checkPhotoUploadedBefore(fileToAlbum.full_path, GlobalConstFile.Smugmug_User_ID) == false)
                                    {
                                        // createSmugmugAlbum reloads the album map after creating
                                        // the album; if the title is still missing, for example
                                        // because the request failed, the file is skipped in this
                                        // pass.
                                        createSmugmugAlbum(fileToAlbum.album_name);

                                        if (GlobalConstFile.dictAlbum_Smugmug.ContainsKey(fileToAlbum.album_name))
                                        {
                                            string folderForUploadPics = "";
                                            if (GlobalConstFile.dictAlbum_Smugmug.TryGetValue(fileToAlbum.album_name, out folderForUploadPics))
                                            {
                                                if (!mainFrm.performQuotaFunc("upload"))
                                                {
                                                    uploadIdOrNot = SmugmugUploadHelper.SmugmugUpload(fileToAlbum.full_path, folderForUploadPics, fileToAlbum.album_name);
                                                    if (uploadIdOrNot != "")
                                                    {
                                                        this.Dispatcher.Invoke(new Action(delegate()
                                                        {
                                                            lbl_showCountStatus.Content = getUploadedPhCount().ToString() + "/" + photoCount_full + " photos & " + getUploadedVdCount().ToString() + "/" + videoCount_full + " videos uploaded";
                                                        }));
                                                        mainFrm.GetTotalBackedUpFiles();
                                                        if (!bgw_getAllCountAndUpdate.IsBusy)
                                                            bgw_getAllCountAndUpdate.RunWorkerAsync();
                                                    }
                                                }
                                                else
                                                {
                                                    GlobalConstFile.ShouldEnable = true;
                                                    setTickToGreen();
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Reached once the queue is empty or the row has left the list: the
                            // bar is filled, the close icon is enabled again, and the totals are
                            // refreshed on this thread.
                            GlobalConstFile.ShouldEnable = true;
                            setTickToGreen();

                            mainFrm.EnableCrossIconOfAccount();

                            GlobalConstFile.getFlickrSmugmugOrganizerCount();

                            // Final label from fresh counts; Convert.ToInt32 turns a null video
                            // result into 0, so the label still shows a number.
                            string q_qUploadedPh = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + selectedFolderName_.Replace("'", "''") + "'";
                            Object uploadedPh = mineraSqliteHelper.scalarQuery(q_qUploadedPh);
                            string q_qUploadedVid = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video' and photoId <>'' and photosetId<>'' and uploadedInFolder='" + selectedFolderName_.Replace("'", "''") + "'";
                            Object uploadedVd = mineraSqliteHelper.scalarQuery(q_qUploadedVid);
                            if (uploadedPh != null)
                            {
                                this.Dispatcher.Invoke(new Action(delegate()
                                {
                                    int totalUploadedPh = Convert.ToInt32(uploadedPh);

                                    int totalUploadedVd = Convert.ToInt32(uploadedVd);
                                    // The completed handler compares these, not the counts at the start.
                                    uploadedPhCount = totalUploadedPh;
                                    uploadedVdCount = totalUploadedVd;

                                    lbl_showCountStatus.Content = totalUploadedPh + "/" + photoCount_full + " photos & " + totalUploadedVd + "/" + videoCount_full + " videos uploaded";
                                }));
                            }

                        }
                    }
                    else
                    {
                        // Paused at the start of a pass: the bar stops and the tooltip offers to
                        // resume; the icon was already set by the constructor or the click
                        // handler.
                        this.Dispatcher.Invoke(new Action(delegate()
                        {
                            lbl_showCountStatus.Content = "Upload is paused.";
                            img_PausePlay.ToolTip = "Click to Resume upload.";
                            progressBarP.IsIndeterminate = false;
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed pass stops the bar; the completed handler decides whether to try again.
                setTickToGreen();
            }
            finally
            {
                GlobalConstFile.ShouldEnable = true;
                mainFrm.EnableCrossIconOfAccount();
            }
        }
        //get photo count
        public int GetPhotosUploadedCount()
        {
            // Counts uploaded photo rows across every folder and user, without the id filters used
            // for per-folder progress; a null result or an error gives 0.
            try
            {
                string q_count_photo = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='photo'";
                Object countPh = mineraSqliteHelper.scalarQuery(q_count_photo);
                if (countPh != null)
                {
                    return Convert.ToInt32(countPh);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        //get video count
        public int GetVideosUploadedCount()
        {
            // Same total as GetPhotosUploadedCount, for video rows.
            try
            {
                string q_count_video = "select count(filePath) from uploadStatus where uploaded='1' and photoOrVideo='video'";
                Object countVd = mineraSqliteHelper.scalarQuery(q_count_video);
                if (countVd != null)
                {
                    return Convert.ToInt32(countVd);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        //create album
        private void createSmugmugAlbum(string albumName)
        {
            try
            {
                // Locking on the type makes album requests from different folder rows run one at a
                // time; loadSmugmugAlbum takes the same lock again, which is allowed because
                // Monitor locks are re-entrant on one thread.
                lock (typeof(ucAddFolder))
                {
                    OAuth.OAuthBase obase = new OAuth.OAuthBase();
                    // Encodes the title for the query string: HttpUtility.UrlEncode turns spaces
                    // into '+', which becomes %20, and then the hex digits are upper-cased.
                    // Example: "My Trip/2" becomes "My+Trip%2f2", then "My%20Trip%2f2", then
                    // "My%20Trip%2F2".
                    albumName = UpperCaseUrlEncode(HttpUtility.UrlEncode(albumName).Replace("+", "%20"));
                    // HttpUtility.UrlEncode leaves apostrophes as they are, so they are encoded by
                    // hand.
                    albumName = albumName.Replace("'", "%27");

                    string nonce;
                    string normalizedUrl;
                    string normalizedRequestParameters;

                    // Asks for an album that is not public, is protected and is not searchable,
                    // with the encoded title appended.
                    Uri uri = new Uri("https://secure.smugmug.com/services/api/rest/1.3.0/?method=smugmug.albums.create&Public=False&Protected=True&Searchable=False&Title=" + albumName);

                    string timestamp = obase.GenerateTimeStamp();

                    nonce = obase.GenerateNonce();

                    obase.includeVersion = true;
                    // Signs the GET with HMAC-SHA1, using the consumer key and secret and the
                    // token pair held in GlobalConstFile rather than the smg_token fields; the
                    // normalized URL and parameters come back out and are used to rebuild the
                    // request URL.
                    string signature = obase.GenerateSignature(uri,
                                                                GlobalConstFile.Smugmug_CONSUMER_KEY,
                                                                GlobalConstFile.Smugmug_CONSUMER_SECRET,
                                                                GlobalConstFile.RespToken_Smg,
                                                                GlobalConstFile.RespSecret_Smg,
                                                                "GET",
                                                                timestamp,
                                                                nonce,
                                                                OAuth.OAuthBase.SignatureTypes.HMACSHA1,
                                                                out normalizedUrl,
                                                                out normalizedRequestParameters);


                    // The request URL is the normalized base, the normalized parameters and the
                    // encoded signature, which is valid only for exactly these parameters, this
                    // timestamp and this nonce.
                    String query = normalizedUrl + "?"
                                                + normalizedRequestParameters + "&oauth_signature=" + obase.UrlEncode(signature);

                    Uri final_url = new Uri(query);

                    HttpWebRequest WebReq = (HttpWebRequest)WebRequest.Create(final_url);

                    // The response body is read but not examined; success is judged only by
                    // whether the reloaded album map then holds the title. Any exception,
                    // including an HTTP error status, is swallowed.
                    using (HttpWebResponse WebResp = (HttpWebResponse)WebReq.GetResponse())
                    using (StreamReader Reader = new StreamReader(WebResp.GetResponseStream()))
                    {
                        string Out = Reader.ReadToEnd();
                    }

                    loadSmugmugAlbum();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void loadSmugmugAlbum()
        {
            // Fetches every album of the account as JSON and adds each Title with its id to
            // GlobalConstFile.dictAlbum_Smugmug. Titles already present keep the id they were
            // added with, so two albums with the same title map to the first one seen. Any failure
            // leaves the map as it was.
            try
            {
                lock (typeof(ucAddFolder))
                {
                    OAuth.OAuthBase obase1 = new OAuth.OAuthBase();

                    string nonce1;
                    string normalizedUrl1;
                    string normalizedRequestParameters1;

                    Uri uri1 = new Uri("https://secure.smugmug.com/services/api/json/1.3.0/?method=smugmug.albums.get");

                    string timestamp1 = obase1.GenerateTimeStamp();

                    nonce1 = obase1.GenerateNonce();

                    obase1.includeVersion = true;
                    string signature1 = obase1.GenerateSignature(uri1,
                                                                GlobalConstFile.Smugmug_CONSUMER_KEY,
                                                                GlobalConstFile.Smugmug_CONSUMER_SECRET,
                                                                GlobalConstFile.RespToken_Smg,
                                                                GlobalConstFile.RespSecret_Smg,
                                                                "GET",
                                                                timestamp1,
                                                                nonce1,
                                                                OAuth.OAuthBase.SignatureTypes.HMACSHA1,
                                                                out normalizedUrl1,
                                                                out normalizedRequestParameters1);


                    String query1 = normalizedUrl1 + "?"
                                                + normalizedRequestParameters1 + "&oauth_signature=" + obase1.UrlEncode(signature1);

                    Uri final_url = new Uri(query1);

                    HttpWebRequest WebReq = (HttpWebRequest)WebRequest.Create(final_url);

                    string Out;
                    using (HttpWebResponse WebResp = (HttpWebResponse)WebReq.GetResponse())
                    using (StreamReader Reader = new StreamReader(WebResp.GetResponseStream()))
                        Out = Reader.ReadToEnd();

                    var parsedResult = Newtonsoft.Json.Linq.JObject.Parse(Out);

                    if (parsedResult["Albums"] != null)
                    {
                        foreach (var albumInfo in parsedResult["Albums"])
                        {
                            try
                            {

                                // The additions run on the UI thread through Invoke, so this
                                // method's writes to the shared map all happen on one thread;
                                // the map is a concurrent one, since upload threads read it.
                                this.Dispatcher.Invoke(new Action(delegate()
                                {
                                    if (!GlobalConstFile.dictAlbum_Smugmug.ContainsKey(albumInfo["Title"].ToString()))
                                    {
                                        GlobalConstFile.dictAlbum_Smugmug.TryAdd(albumInfo["Title"].ToString(), albumInfo["id"].ToString());
                                    }
                                }));
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Upper-cases the two characters after each '%', so "a%2fb" becomes "a%2Fb". The loop
        /// stops two before the end so that i+2 stays in range; a '%' in either of the last two
        /// positions is left alone, and input shorter than three characters comes back unchanged.
        /// </summary>
        public string UpperCaseUrlEncode(string s)
        {
            char[] temp = s.ToCharArray();
            for (int i = 0; i < temp.Length - 2; i++)
            {
                if (temp[i] == '%')
                {
                    temp[i + 1] = char.ToUpper(temp[i + 1]);
                    temp[i + 2] = char.ToUpper(temp[i + 2]);
                }
            }
            return new string(temp);
        }

        /// <summary>
        /// True when uploadStatus has any row for this path and user. A null user id is matched as
        /// an empty string, and a failed query returns false, which lets the file be uploaded.
        /// </summary>
        public bool checkPhotoUploadedBefore(string filePath, string userId)
        {
            try
            {
                string queryCheckPhoto = "select filePath from uploadStatus where filePath='" + filePath.Replace("'", "''") + "' and userId='" + (userId ?? "").Replace("'", "''") + "'";
                Object resultCheckPhoto = mineraSqliteHelper.scalarQuery(queryCheckPhoto);

                if (resultCheckPhoto != null)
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
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Opens the folder through the system shell; a missing folder raises an exception, which
        /// is shown only when ShowCatchException is on.
        /// </summary>
        private void lbl_folderName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Process.Start(fullFolderPathToShow);
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Toggles pause using the current icon as the state. On pause, it swaps to the play icon,
        /// writes isPaused=1 and closes the gate. On play, it swaps back, writes isPaused=0, opens
        /// the gate and restarts the scan, which starts a new pass if none is running. A loop
        /// already blocked on the gate carries on from where it stopped.
        /// </summary>
        private void img_PausePlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string insert_queryUploadStatus = "";
            try
            {
                string folderName = selectedFolderName_.Replace("'", "''");
                string fullPath = fullFolderPathToShow.Replace("'", "''");

                if (img_PausePlay.Source.ToString() == "pack://application:,,,/SmugmugUploader;component/Images/pauseP.png")
                {
                    img_PausePlay.Source = new BitmapImage(new Uri("pack://application:,,,/SmugmugUploader;component/Images/play.png"));
                    progressBarP.IsIndeterminate = false;
                    img_PausePlay.ToolTip = "Click to Resume upload.";
                    insert_queryUploadStatus = "update folderAndAccountInfo set isPaused=1 where folderOrUserName='" + folderName + "' and folderFullPath='" + fullPath + "'";

                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Pause upload " + DateTime.Now);

                    pauseWorker();
                }
                else if (img_PausePlay.Source.ToString() == "pack://application:,,,/SmugmugUploader;component/Images/play.png")
                {
                    img_PausePlay.Source = new BitmapImage(new Uri("pack://application:,,,/SmugmugUploader;component/Images/pauseP.png"));
                    progressBarP.IsIndeterminate = true;
                    img_PausePlay.ToolTip = "Click to Pause upload.";
                    insert_queryUploadStatus = "update folderAndAccountInfo set isPaused=0 where folderOrUserName='" + folderName + "' and folderFullPath='" + fullPath + "'";

                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Resume upload " + DateTime.Now);

                    startWorker();
                    if (!bgw_getFilesFromFolder.IsBusy)
                        bgw_getFilesFromFolder.RunWorkerAsync();
                }

                // The database write runs after either branch, so the paused flag that
                // checkFolderIsPaused reads matches the icon; the row count is not acted on.
                int rows = mineraSqliteHelper.insertDeleteUpdateQuery(insert_queryUploadStatus);
                if (rows == 1)
                {
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Removal is refused only while an upload is running and not paused; a busy but paused
        /// worker, or an idle one, lets removal go ahead. After confirmation the
        /// folderAndAccountInfo row is deleted, and the main window reloads its folder list only
        /// when exactly one row was removed. This method deletes nothing from uploadStatus.
        /// </summary>
        private void img_removeFolder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if(bgw_UploadToSmugmugEachFolder.IsBusy)
                {
                    if (img_PausePlay.Source.ToString() == "pack://application:,,,/SmugmugUploader;component/Images/pauseP.png")
                    {
                        MessageBox.Show("Upload is running. Kindly Pause this upload and then remove", "Uploading", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                }
                string folderName = selectedFolderName_;
                string fullPath = fullFolderPathToShow;

                MessageBoxResult result = MessageBox.Show("Do you want to remove <" + folderName + "> folder", "Remove", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    if (!bgw_putIntoLogEntries.IsBusy)
                        bgw_putIntoLogEntries.RunWorkerAsync(" Email > " + GlobalConstFile.SmugmugUploader_UserEmail + " Folder removed " + DateTime.Now);

                    string deleteQueryString = "delete from folderAndAccountInfo where folderOrUserName='" + folderName.Replace("'", "''") + "' and folderFullPath='" + fullPath.Replace("'", "''") + "'";

                    int rows = mineraSqliteHelper.insertDeleteUpdateQuery(deleteQueryString);
                    if (rows == 1)
                    {
                        GlobalConstFile.ShouldEnable = true;

                        mainFrm.GetAddedFolders_exist();
                    }
                }
            }
            catch (Exception ex)
            {
                if (GlobalConstFile.ShowCatchException)
                    MessageBox.Show(ex.ToString());
            }
        }
    }
}
