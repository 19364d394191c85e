namespace SmugmugUploader
{
    /// <summary>
    /// One file queued by ucAddFolder's scan: file_name is the album it goes into (the name of
    /// the file's folder) and full_path is the file itself.
    /// </summary>
    public class filesToUpload
    {
        public string file_name;
        public string full_path;

        public filesToUpload(string file_name, string full_path)
        {
            this.file_name = file_name;
            this.full_path = full_path;
        }
    }
}
