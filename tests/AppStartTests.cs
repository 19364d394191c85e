using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using SmugmugUploader;
using Xunit;

public class AppStartTests
{
    [Fact]
    public void TheBuiltProgramHoldsThePageThatAppXamlStartsWhereWpfLooksForIt()
    {
        // WPF resolves App.xaml's relative StartupUri against the application's root, and keys the
        // compiled pages of SmugmugUploader.g.resources by their path in lower case, as BAML.
        string appXaml = Path.Combine(Path.GetDirectoryName(typeof(AppStartTests).Assembly.Location), "App.xaml");
        string startupUri = (string)XDocument.Load(appXaml).Root.Attribute("StartupUri");
        string page = Path.ChangeExtension(startupUri, ".baml").ToLowerInvariant();

        using (ResourceReader resources = new ResourceReader(typeof(SmugmugUploadHelper).Assembly.GetManifestResourceStream("SmugmugUploader.g.resources")))
            Assert.Contains(page, resources.Cast<DictionaryEntry>().Select(entry => (string)entry.Key));
    }
}
