/*
 * Shows the news list in a single shared view. On construction it loads posts in the background
 * and highlights the module's tabs when the newest post id differs from the stored `LastNewsId`.
 * It marks the news as read by storing that id whenever the view's visibility changes. Clicking an
 * entry opens its link, and the mouse wheel scrolls two lines per event.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MiroTro.Controls;
using MiroTro.Extensions;
using MiroTro.Interface;
using MiroTro.Module.News.Service;
using MiroTro.Module.News.Struct;
using MiroTro.Module.Settings;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;

namespace MiroTro.Module.News.Views
{
	/// <summary>
	/// Interaktionslogik für NewsView.xaml
	/// </summary>
	public partial class NewsView : UserControl, IView
    {
        public IModule module;

		private static NewsView instance;
		/// <summary>
		/// Returns the one shared view. The module is only replaced when a non-null one is passed,
		/// so later calls without an argument keep the earlier module.
		/// </summary>
		public static NewsView GetInstace(IModule module = null)
		{
			if (instance == null)
			{
				instance = new NewsView();
			}
			if (module != null)
			{
				instance.module = module;
			}
			return instance;
		}

		private NewsView()
		{
			InitializeComponent();

            IsVisibleChanged += OnIsVisibleChanged;

            // Loads posts once per instance on a background task, then switches back to the UI
            // thread to touch controls and settings.
            Task<List<Struct.News>>.Factory
                .StartNew(() => Wordpress.Instance.GetPosts())
                .ContinueWith(e =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        // With no posts, the list stays unset and no tab is highlighted.
                        if (e.Result.Count == 0)
                        {
                            return;
                        }
                        // The first post in the list is taken as the newest. Any mismatch with the
                        // stored id, including no stored id at all, highlights the tabs.
                        if ( SettingStorage.User("LastNewsId") != e.Result.First().Id.ToString())
                        {
                            HighlightTabs(true);
                        }
                        NewsData.ItemsSource = e.Result;
                    });
                });
        }

        /// <summary>
        /// Runs on both showing and hiding. If posts are loaded, it clears the highlight and
        /// records the first id as seen.
        /// </summary>
        public void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var itemSource = (List<Struct.News>)NewsData.ItemsSource;
            if (itemSource != null && itemSource.Count > 0)
            {
                HighlightTabs(false);
                SettingStorage.User("LastNewsId", itemSource.First().Id.ToString());
            }
        }

        public void HighlightTabs(bool highlight)
        {
            // Depends on `module` having been set through `GetInstace`; every tab of the module
            // gets the same flag.
            foreach ( var tab in module.GetTabs())
            {
                tab.IsHighlighted = highlight;
            }
        }

        /// <summary>
        /// Each wheel event moves two lines up or down. Marking it handled keeps parent controls
        /// from scrolling as well.
        /// </summary>
        public void OnScroll(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (e.Delta > 0)
            {
                scrollViewer.LineUp();
                scrollViewer.LineUp();
            }
            else
            {
                scrollViewer.LineDown();
                scrollViewer.LineDown();
            }
            e.Handled = true;
        }

        private void ClickNews(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Reads the clicked element's data context as a `News` entry and opens its `Link`
            // through the shell's default handler.
            var news = ((FrameworkElement)e.OriginalSource).DataContext as Struct.News?;
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(news.Value.Link));
        }
	}
}
