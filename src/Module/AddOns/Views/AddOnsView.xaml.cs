/*
 * Lists the non-required add-ons and keeps that list current. A one-minute timer, plus one
 * immediate run, fetches the add-ons off the UI thread, installs the required ones behind an
 * overlay, rebinds the grid and highlights the module's tabs if any add-on is outdated. GetInstace
 * hands out one shared view and rebinds it to the given window on each call. The row images
 * download or uninstall the add-on behind the clicked row and rebind the grid afterwards.
 */
using MiroTro.Interface;
using MiroTro.Module.AddOns.Service;
using MiroTro.Module.AddOns.Struct;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MiroTro.Module.AddOns.Views
{
    public partial class AddOnsView : UserControl, IView
    {
        /// <summary>
        /// Kept from the last GetInstace call that passed a non-null module; HighlightTabs reads
        /// its tabs.
        /// </summary>
        public IModule module;

        private static AddOnsView instance;
        private MainWindow mainWindow;

        /// <summary>
        /// Fires on a thread-pool thread, so its handler marshals UI work through the dispatcher.
        /// </summary>
        private System.Timers.Timer updateAddOnListInterval = new System.Timers.Timer() { Enabled = false, Interval = TimeSpan.FromMinutes(1).TotalMilliseconds };

        public static AddOnsView GetInstace(MainWindow mainWindow, IModule module = null)
        {
            if (instance == null)
            {
                instance = new AddOnsView();
            }

            if(module != null)
            {
                instance.module = module;
            }

            instance.mainWindow = mainWindow;
            instance.Initialize();
            return instance;
        }

        private AddOnsView()
        {
        }

        private void Initialize()
        {
            InitializeComponent();
            IsVisibleChanged += OnIsVisibleChanged;

            updateAddOnListInterval.Elapsed += UpdateAddOnInterval_Elapsed;
            updateAddOnListInterval.Start();

            UpdateAddOnInterval_Elapsed(null, null);
        }

        private void UpdateAddOnInterval_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The fetch and its continuation both run off the UI thread, hence the Dispatcher
            // calls that follow.
            Task.Factory.StartNew(() =>
            {
                return AddOnApi.Instance.GetAddOns(true);
            }).ContinueWith(a =>
            {
                if (a.Result == null || a.Result.Count == 0)
                {
                    return;
                }

                Dispatcher.Invoke(DownloadRequiredAddOns);
                RefreshAddOnData(a.Result.Values);
                if (AddOnApi.Instance.GetOutdatedAddOns().Count > 0)
                {
                    HighlightTabs(true);
                }
            });
        }

        private void DownloadRequiredAddOns()
        {
            List<AddOn> requiredAddOns = AddOnApi.Instance.GetRequiredAddOns();
            int downloadedAddOns = 0;

            if (requiredAddOns.Count == 0)
            {
                return;
            }

            foreach (AddOn a in requiredAddOns)
            {
                // No progress bar is passed; the callback counts finished downloads and hides the
                // overlay after the last one, e.g. on the second callback for two required
                // add-ons.
                AddOnApi.Instance.Download(a, mainWindow, null, () =>
                {
                    if (++downloadedAddOns == requiredAddOns.Count())
                    {
                        mainWindow.HideOverlay();
                    }
                });
            }

            // The overlay is shown with its action button hidden, and the names joined by ", "
            // fill the overlay text.
            mainWindow.OverlayAction.Visibility = Visibility.Hidden;
            mainWindow.ShowOverlay(Loca.OverlayTitle, String.Format(Loca.AOverlayText, String.Join(", ", requiredAddOns.Select(a => a.name))));
        }

        private void RefreshAddOnData(IEnumerable<AddOn> addOns)
        {
            Dispatcher.Invoke(() =>
            {
                AddOnData.ItemsSource = null;
                // Required add-ons are left out; false sorts before true, so outdated installed
                // add-ons come first, then up-to-date installed ones, then ones with no local
                // version, each group ordered by name.
                AddOnData.ItemsSource = addOns.Where(a => !a.required).OrderBy(a => String.IsNullOrEmpty(a.localVersion) ? true : a.localVersion == a.version).ThenBy(a => string.IsNullOrEmpty(a.localVersion)).ThenBy(a => a.name);
            });
        }

        public void HighlightTabs(bool highlight)
        {
            mainWindow.Dispatcher.Invoke(() =>
            {
                foreach (Controls.SHTabItem tab in module.GetTabs())
                {
                    tab.IsHighlighted = highlight;
                }
            });
        }

        public void OnScroll(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // Every wheel event moves two lines whatever the delta size, and a zero delta scrolls
            // down; marking it handled keeps outer scroll viewers from scrolling too.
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

        private void DownloadClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked image's parent grid supplies the DownloadProgress bar and the clicked
            // element's data context supplies the AddOn; if any of these is missing, the click
            // does nothing.
            Grid grid = VisualTreeHelper.GetParent(sender as Image) as Grid;
            if (grid == null)
            {
                return;
            }

            ProgressBar progressBar = grid.FindName("DownloadProgress") as ProgressBar;
            FrameworkElement element = (FrameworkElement)e.OriginalSource;
            if (progressBar == null || element == null || element.DataContext == null)
            {
                return;
            }

            AddOn addOn = (AddOn)element.DataContext;
            AddOnApi.Instance.Download(addOn, mainWindow, progressBar, () =>
            {
                RefreshAddOnData(AddOnApi.Instance.GetAddOns(false).Values);
            });
        }

        private void UninstallClick(object sender, MouseButtonEventArgs e)
        {
            Grid grid = VisualTreeHelper.GetParent(sender as Image) as Grid;
            if (grid == null)
            {
                return;
            }

            // Uses the same lookup as DownloadClick, so an uninstall is ignored when no progress
            // bar is found next to the image.
            ProgressBar progressBar = grid.FindName("DownloadProgress") as ProgressBar;
            FrameworkElement element = (FrameworkElement)e.OriginalSource;
            if (progressBar == null || element == null || element.DataContext == null)
            {
                return;
            }

            AddOn addOn = (AddOn)element.DataContext;
            AddOnApi.Instance.Delete(addOn, mainWindow, () =>
            {
                RefreshAddOnData(AddOnApi.Instance.GetAddOns(false).Values);
            });
        }

        public void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clears the highlight whenever the view is shown or hidden.
            HighlightTabs(false);
        }
    }
}
