using System.Windows;

namespace SmugmugUploader
{
    /// <summary>
    /// The tray's About Us window: version, build and the team's address, as in App.config.
    /// </summary>
    public partial class AboutUs : Window
    {
        public AboutUs()
        {
            InitializeComponent();
        }
    }
}
