/*
 * Stand-in for the Awesomium browser control, which no package registry serves. It holds only what
 * the uploader's sign-in windows use (Source, Title and the LoadingFrameComplete event with the
 * loaded Url) and navigates for real by hosting WPF's own WebBrowser.
 */
using System;
using System.Reflection;
using System.Windows.Controls;

namespace Awesomium.Core
{
    public class FrameEventArgs : EventArgs
    {
        public FrameEventArgs(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; private set; }
    }
}

namespace Awesomium.Windows.Controls
{
    public class WebControl : ContentControl
    {
        private readonly WebBrowser browser = new WebBrowser();

        public event EventHandler<Awesomium.Core.FrameEventArgs> LoadingFrameComplete;

        public WebControl()
        {
            Content = browser;
            browser.LoadCompleted += (sender, e) =>
            {
                if (LoadingFrameComplete != null)
                    LoadingFrameComplete(this, new Awesomium.Core.FrameEventArgs(e.Uri));
            };
        }

        public Uri Source
        {
            get { return browser.Source; }
            set { browser.Navigate(value); }
        }

        /// <summary>The title of the loaded page, read from its HTML document.</summary>
        public string Title
        {
            get
            {
                object document = browser.Document;
                return document == null ? "" : (string)document.GetType().InvokeMember("title", BindingFlags.GetProperty, null, document, null);
            }
        }
    }
}
