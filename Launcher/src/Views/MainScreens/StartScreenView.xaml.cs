/*
 * Plays a looping background video on the start screen and runs the OverlayFadeIn storyboard when
 * the media opens and again each time it ends. Unloaded disposes the view, which stops the video
 * and storyboard, detaches the media handlers, clears the source and drops the view model. A later
 * Loaded sees the disposed flag, restores the inherited DataContext, the VideoPath binding and the
 * handlers, then plays again.
 */
using Launcher.ViewModels.MainScreens;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Logique d'interaction pour StartScreenView.xaml
    /// </summary>
    public partial class StartScreenView : UserControl, IDisposable
    {
        /// <summary>
        /// Set by Dispose, which Unloaded runs: a view loaded again takes back what it released.
        /// </summary>
        private bool _isDisposed;

        public StartScreenViewModel ViewModel
        {
            get { return DataContext as StartScreenViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        public StartScreenView()
        {
            InitializeComponent();
            Unloaded += StartScreenView_Unloaded;
            // With both behaviors Manual, the video only plays or stops when Play and Stop are
            // called from code, as Loaded and Dispose do.
            BackgroundVideo.UnloadedBehavior = MediaState.Manual;

            BackgroundVideo.LoadedBehavior = MediaState.Manual;
            BackgroundVideo.MediaEnded += BackgroundVideoOnMediaEnded;
            BackgroundVideo.MediaOpened += BackgroundVideo_MediaOpened;

            Loaded += (sender, args) =>
                {
                    if (_isDisposed)
                    {
                        _isDisposed = false;
                        // Dispose set DataContext to null as a local value, so clearing it lets
                        // the parent's DataContext be inherited again.
                        ClearValue(DataContextProperty);
                        // Dispose set Source to null, so the binding to VideoPath is restored
                        // here.
                        BackgroundVideo.SetBinding(MediaElement.SourceProperty, "VideoPath");
                        // Handlers are reattached only after Dispose removed them, so a reloaded
                        // view never subscribes twice.
                        BackgroundVideo.MediaEnded += BackgroundVideoOnMediaEnded;
                        BackgroundVideo.MediaOpened += BackgroundVideo_MediaOpened;
                    }
                    BackgroundVideo.Play();
                };
        }

        private void StartScreenView_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        private void BackgroundVideoOnMediaEnded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Rewinding to one tick past the start and playing again makes the video loop.
            BackgroundVideo.Position = new TimeSpan(1);
            BackgroundVideo.Play();

            Dispatcher.Invoke(() =>
            {
                // The fade-in is replayed only while the Overlay element exists.
                if (Overlay != null)
                {
                    Storyboard board = FindResource("OverlayFadeIn") as Storyboard;
                    board.Begin(this);
                }
            });
        }

        ~StartScreenView()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The teardown below runs only when Dispose is called on the view's own dispatcher
            // thread; from any other thread the call does nothing.
            if (Dispatcher.CheckAccess())
                Dispatcher.Invoke(() =>
                    {
                        var board = FindResource("OverlayFadeIn") as Storyboard;

                        if (board != null)
                            board.Stop();

                        if (BackgroundVideo != null)
                        {
                            BackgroundVideo.Stop();
                            BackgroundVideo.MediaEnded -= BackgroundVideoOnMediaEnded;
                            BackgroundVideo.MediaOpened -= BackgroundVideo_MediaOpened;
                            BackgroundVideo.Source = null;
                        }

                        ViewModel = null;
                        _isDisposed = true;
                    });
        }

        private void BackgroundVideo_MediaOpened(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                Storyboard board = FindResource("OverlayFadeIn") as Storyboard;
                board.Begin(this);
            });
        }
    }
}
