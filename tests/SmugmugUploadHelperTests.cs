using System.Text;
using SmugmugUploader;
using Xunit;

public class SmugmugUploadHelperTests
{
    [Theory]
    [InlineData(@"C:\pics\a.JPG", "photo")]
    [InlineData(@"C:\pics\b.mov", "video")]
    [InlineData(@"C:\pics\notes.txt", "")]
    public void GetPhotoOrVideoGoesByTheExtensionInAnyCase(string path, string expected)
    {
        Assert.Equal(expected, SmugmugUploadHelper.GetPhotoOrVideo(path));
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
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", SmugmugUploadHelper.calculateMD5Hash(Encoding.ASCII.GetBytes("abc")));
    }
}
