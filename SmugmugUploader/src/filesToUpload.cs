namespace SmugmugUploader
{
    /// <summary>
    /// One file queued by ucAddFolder's scan: album_name is the album it goes into (the name of
    /// the file's folder) and full_path is the file itself.
    /// </summary>
    public class filesToUpload
    {
        public string album_name;
        public string full_path;

        public filesToUpload(string album_name, string full_path)
        {
            this.album_name = album_name;
            this.full_path = full_path;
        }
    }
}
