/*
 * Checks SmugmugUploadHelper's extension-based lookups and its MD5 formatting. Photo-or-video
 * classification ignores letter case. MIME lookup accepts an extension with or without its dot.
 * The hash comes back as lowercase hex.
 */
using System.Text;
using SmugmugUploader;
using Xunit;

public class SmugmugUploadHelperTests
{
    [Theory]
    [InlineData(@"C:\pics\a.JPG", "photo")]
    [InlineData(@"C:\pics\notes.txt", "")]
    public void GetPhotoOrVideoGoesByTheExtensionInAnyCase(string path, string expected)
    {
        Assert.Equal(expected, SmugmugUploadHelper.GetPhotoOrVideo(path));
    }

    [Fact]
    public void GetPhotoOrVideoCallsVideoEveryExtensionThatTheScanQueuesAsAVideo()
    {
        // ucAddFolder's scan queues these as videos; one it doesn't know is uploaded on every pass.
        foreach (string extension in new[] { ".AVI", ".MP4", ".mov", ".3GP", ".MPEG", ".FLV", ".WMV", ".WAV", ".mkv" })
            Assert.Equal("video", SmugmugUploadHelper.GetPhotoOrVideo(@"C:\pics\b" + extension));
    }

    [Theory]
    [InlineData("JPG", "image/jpeg")]
    [InlineData(".mp4", "video/mp4")]
    [InlineData(".xyz", null)]
    public void ContentTypeTakesTheExtensionWithOrWithoutTheDot(string extension, string expected)
    {
        Assert.Equal(expected, SmugmugUploadHelper.ContentType(extension));
    }

    [Fact]
    public void CalculateMD5HashGivesLowerCaseHex()
    {
        // The expected value is the well-known MD5 digest of "abc", so this pins both the byte
        // order and the lowercase hex form.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SmugmugUploadHelper.calculateMD5Hash(Encoding.ASCII.GetBytes("abc")));
    }
}
