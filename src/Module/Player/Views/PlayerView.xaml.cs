/*
 * Displays the online player list and count in one shared view. The constructor starts a
 * one-minute timer and triggers an immediate first load. Each load fetches the list on a
 * background task and updates the controls through the dispatcher. The mouse wheel scrolls two
 * lines per event.
 */
using MiroTro.Controls;
using MiroTro.Interface;
using MiroTro.Module.Player.Service;
using MiroTro.Module.Player.Struct;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MiroTro.Module.Player.Views
{
    /// <summary>
    /// Interaktionslogik für PlayerView.xaml
    /// </summary>
    public partial class PlayerView : UserControl, IView
    {
        public IModule module;

        private static PlayerView instance;
        /// <summary>
        /// Returns the one shared view. The module is only replaced when a non-null one is passed.
        /// </summary>
        public static PlayerView GetInstace(IModule module = null)
        {
            if (instance == null)
            {
                instance = new PlayerView();
            }
            if (module != null)
            {
                instance.module = module;
            }
            return instance;
        }

        /// <summary>
        /// Timer for refreshing every minute. Its `Elapsed` event is raised off the UI thread, so
        /// any control updates go through the dispatcher.
        /// </summary>
        private System.Timers.Timer updatePlayerListInterval = new System.Timers.Timer()
        {
            Enabled = false,
            Interval = TimeSpan.FromMinutes(1).TotalMilliseconds
        };

        private PlayerView()
        {
            InitializeComponent();

            IsVisibleChanged += OnIsVisibleChanged;
            updatePlayerListInterval.Elapsed += UpdatePlayerInterval_Elapsed;
            updatePlayerListInterval.Start();

            // Loads right away instead of waiting for the first tick. The null arguments are not
            // used by the handler.
            UpdatePlayerInterval_Elapsed(null, null);
        }

        private void UpdatePlayerInterval_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Task.Factory
                .StartNew(() => PlayerApi.Instance.GetPlayerList())
                .ContinueWith(task =>
                {
                    Dispatcher.Invoke(() =>
                    {
                        // A null result leaves the previous list and count shown unchanged.
                        if (task.Result == null)
                        {
                            return;
                        }
                        PlayerCount.Content = task.Result.Count.ToString();

                        PlayerData.ItemsSource = task.Result;
                    });
                });
        }

        /// <summary>
        /// Does nothing; visibility changes do not trigger a refresh.
        /// </summary>
        public void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Each wheel event moves two lines in its direction and is marked handled so that parents
        /// do not scroll too.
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
    }
}
