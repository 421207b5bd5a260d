/*
 * Runs a live-TV player page that shows categories or genres from an Xtream or MAG client, lets
 * the user open one to list its channels, and plays the chosen channel through a Player wrapper
 * around libmpv. The nested loader keeps the list view's scroll offset, selected row and
 * visibility, so that Back returns the user to where they were. It binds the initial list on
 * Loaded and on Back, and it saves those values before it fetches channels. Player events are
 * passed onto the dispatcher, where they build the track menus and apply the repeat mode when a
 * file ends. Recording can start by hand or from a schedule that a one-second timer polls, and
 * notifications are shown by assigning NotificationMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using libmpv;
using libmpv.Extensions;
using belreren.Extensions;
using belreren.Language;
using belreren.M3U.Mag;
using belreren.M3U.Models;
using belreren.M3U.Xtream;
using belreren.M3U.Xtream.Entities;
using belreren.Scheduling;

namespace belreren.Pages.VideoPlayer
{
    public partial class LocalPlayer : Page, INotifyPropertyChanged
    {
        [Serializable]
        private sealed class DelegateCache
        {
            public static readonly DelegateCache Instance = new DelegateCache();

            public static Predicate<Player.AudioDevice.AudioDeviceInfo> AudioDeviceFilter;

            public static MouseWheelEventHandler MouseWheelHandler;

            public static Func<object, bool> ObjectFilter;
        }

        /// <summary>
        /// Holds the list-view state that the loading steps share: the top-level category list, the
        /// scroll offset and row to restore, and the visibility that the list border gets after
        /// each reload.
        /// </summary>
        private sealed class LiveCategoryLoader
        {
            [StructLayout(LayoutKind.Auto)]
            internal struct LoadLiveCategoriesStateMachine : IAsyncStateMachine
            {
                /// <summary>
                /// -1 means running or not yet started, 0 means suspended on the layout wait, and
                /// -2 means finished.
                /// </summary>
                public int State;

                public AsyncTaskMethodBuilder Builder;

                public LiveCategoryLoader Owner;

                private TaskAwaiter Awaiter;

                /// <summary>
                /// On the first entry it binds Items and queues UpdateLayout at Loaded priority, so
                /// the new rows are measured before the scroll. When it resumes, it skips straight
                /// to restoring the offset, the selection and the border visibility.
                /// </summary>
                void IAsyncStateMachine.MoveNext()
                {
                    LocalPlayer player = Owner.Player;
                    try
                    {
                        if (State != 0)
                        {
                            player.ShowList.ItemsSource = Owner.Items;
                            Awaiter = player.Dispatcher.InvokeAsync(player.ShowList.UpdateLayout, DispatcherPriority.Loaded).Task.GetAwaiter();
                            if (!Awaiter.IsCompleted)
                            {
                                // The state is set before suspending, so that the resumed MoveNext
                                // skips the binding and only reads the awaiter.
                                State = 0;
                                Builder.AwaitUnsafeOnCompleted(ref Awaiter, ref this);
                                return;
                            }
                        }
                        State = -1;
                        Awaiter.GetResult();
                        player.ShowScroll.ScrollToVerticalOffset(Owner.Position);
                        player.ShowList.SelectedIndex = Owner.Index;
                        player.BorderShowList.Visibility = Owner.Visibility;
                    }
                    catch (Exception exception)
                    {
                        // Any exception, including one from the dispatcher operation, faults the
                        // returned Task instead of escaping to the caller.
                        State = -2;
                        Builder.SetException(exception);
                        return;
                    }
                    State = -2;
                    Builder.SetResult();
                }

                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    Builder.SetStateMachine(stateMachine);
                }
            }

            /// <summary>
            /// The page whose controls and fields the loader updates. The page constructor sets it
            /// once.
            /// </summary>
            public LocalPlayer Player;

            /// <summary>
            /// The category or genre list passed to the page. It is bound again on every return to
            /// the top level.
            /// </summary>
            public IList Items;

            /// <summary>
            /// Saved by LoadEntries before the channel list replaces the categories, and reapplied
            /// on the next category reload.
            /// </summary>
            public double Position;

            public Visibility Visibility;

            /// <summary>
            /// Starts at -1, so the first category binding selects no row.
            /// </summary>
            public int Index = -1;

            [AsyncStateMachine(typeof(LoadLiveCategoriesStateMachine))]
            internal Task LoadLiveCategoriesAsync()
            {
                LoadLiveCategoriesStateMachine stateMachine = default(LoadLiveCategoriesStateMachine);
                stateMachine.Builder = AsyncTaskMethodBuilder.Create();
                stateMachine.Owner = this;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }

            [AsyncStateMachine(typeof(LoadCategoryStateMachine))]
            internal Task LoadCategoryAsync(XtreamCategory category, int index)
            {
                LoadCategoryStateMachine stateMachine = default(LoadCategoryStateMachine);
                stateMachine.Builder = AsyncTaskMethodBuilder.Create();
                stateMachine.Owner = this;
                stateMachine.Category = category;
                stateMachine.Index = index;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }

            [AsyncStateMachine(typeof(LoadGenreStateMachine))]
            internal Task LoadGenreAsync(MagGenre genre, int index)
            {
                LoadGenreStateMachine stateMachine = default(LoadGenreStateMachine);
                stateMachine.Builder = AsyncTaskMethodBuilder.Create();
                stateMachine.Owner = this;
                stateMachine.Genre = genre;
                stateMachine.Index = index;
                stateMachine.State = -1;
                stateMachine.Builder.Start(ref stateMachine);
                return stateMachine.Builder.Task;
            }

            internal void ApplyLiveCategory()
            {
                // A copy is taken so that later changes to _liveCollectionEntry do not alter the
                // saved category list.
                Player._liveCategory = new List<M3UEntry>(Player._liveCollectionEntry);
                // Back becomes usable only after a channel list has loaded. BackLiveCategory_Click
                // disables it again.
                Player.BackLiveCategory.IsEnabled = true;
            }

            [StructLayout(LayoutKind.Auto)]
            internal struct LoadCategoryStateMachine : IAsyncStateMachine
            {
                public int State;

                public AsyncTaskMethodBuilder Builder;

                public LiveCategoryLoader Owner;

                public XtreamCategory Category;

                public int Index;

                private TaskAwaiter<List<M3UEntry>> Awaiter;

                void IAsyncStateMachine.MoveNext()
                {
                    // The argument is evaluated before LoadEntries changes State. On the first
                    // call State is -1, so the Xtream fetch starts. On resume State is 0 and null
                    // is passed, because only the stored awaiter is read then.
                    Owner.LoadEntries(ref this, ref State, ref Builder, ref Awaiter, Index, (State == 0) ? null : Owner.Player._xtream.GetLiveStreamsAsync(Category.CategoryId));
                }

                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    Builder.SetStateMachine(stateMachine);
                }
            }

            [StructLayout(LayoutKind.Auto)]
            internal struct LoadGenreStateMachine : IAsyncStateMachine
            {
                public int State;

                public AsyncTaskMethodBuilder Builder;

                public LiveCategoryLoader Owner;

                public MagGenre Genre;

                public int Index;

                private TaskAwaiter<List<M3UEntry>> Awaiter;

                void IAsyncStateMachine.MoveNext()
                {
                    // Same two-step pattern as the category machine, but it fetches from the MAG
                    // client by genre id.
                    Owner.LoadEntries(ref this, ref State, ref Builder, ref Awaiter, Index, (State == 0) ? null : Owner.Player._mag.GetChannelsAsync(Genre.Id));
                }

                void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
                {
                    Builder.SetStateMachine(stateMachine);
                }
            }

            /// <summary>
            /// The body that the category and genre state machines share: the first step keeps the
            /// scroll position and row and awaits the fetch, the next shows the fetched channels.
            /// </summary>
            private void LoadEntries<TStateMachine>(ref TStateMachine stateMachine, ref int state, ref AsyncTaskMethodBuilder builder, ref TaskAwaiter<List<M3UEntry>> awaiter, int index, Task<List<M3UEntry>> fetch) where TStateMachine : IAsyncStateMachine
            {
                try
                {
                    if (state != 0)
                    {
                        // The view is captured before the list is replaced, so that a later
                        // LoadLiveCategoriesAsync can restore it.
                        Position = Player.ShowScroll.VerticalOffset;
                        Index = index;
                        awaiter = fetch.GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            state = 0;
                            builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
                            return;
                        }
                    }
                    state = -1;
                    // A failed fetch becomes a notification instead of faulting the task. The
                    // bound list and the saved channel list stay as they were, although the
                    // position and row have already been overwritten.
                    try
                    {
                        Player._liveCollectionEntry = awaiter.GetResult();
                        Player.ShowList.ItemsSource = Player._liveCollectionEntry;
                        ApplyLiveCategory();
                    }
                    catch (Exception exception)
                    {
                        Player.NotificationMessage = exception.Message;
                    }
                }
                catch (Exception exception)
                {
                    state = -2;
                    builder.SetException(exception);
                    return;
                }
                state = -2;
                builder.SetResult();
            }
        }

        /// <summary>
        /// Its event handlers go through Dispatcher.Invoke so that they can touch controls.
        /// </summary>
        private readonly Player _player = new Player();

        /// <summary>
        /// Set by a type test on the constructor's client. The one that does not match stays null,
        /// and its load path would dereference it.
        /// </summary>
        private readonly XtreamClient _xtream;

        private readonly MagClient _mag;

        private readonly LiveCategoryLoader _loader;

        /// <summary>
        /// Polls the schedule while a scheduled recording is pending. RecSchedule_Changed starts
        /// it.
        /// </summary>
        private readonly DispatcherTimer _recTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1.0) };

        /// <summary>
        /// Hides the channel list five seconds after the last mouse move. A second Tick handler
        /// stops it, so it fires once per restart.
        /// </summary>
        private readonly DispatcherTimer _showListTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5.0) };

        private readonly string _playbackFinishedString = LanguageManager.GetLanguageValue("PlaybackFinished");

        private readonly string _repeatOneString = LanguageManager.GetLanguageValue("RepeatOne");

        private readonly string _repeatAllString = LanguageManager.GetLanguageValue("RepeatAll");

        private readonly string _playerPlayingString = LanguageManager.GetLanguageValue("Playing");

        /// <summary>
        /// The channel list that next, previous and repeat-all step through. ApplyLiveCategory
        /// fills it with a copy of the fetched list.
        /// </summary>
        private List<M3UEntry> _liveCategory = new List<M3UEntry>();

        /// <summary>
        /// The most recently fetched channel list, which is also bound to ShowList.
        /// </summary>
        private List<M3UEntry> _liveCollectionEntry = new List<M3UEntry>();

        private string _notificationMessage;

        /// <summary>
        /// EPG text of the entry being loaded. It is held until FileLoaded shows it.
        /// </summary>
        private string _epgItemTemp;

        private string _epgNotification;

        private Visibility _mediaLoadedVisibility = Visibility.Collapsed;

        private M3UEntry _currentEntry;

        private bool _isUserInfoOpen;

        /// <summary>
        /// What the end of a stream does: 0 finishes, 1 repeats the entry, 2 moves on to the next.
        /// </summary>
        private int _repeatMode;

        /// <summary>
        /// The first category binding waits for Loaded, so that the layout pass and the scroll
        /// restore run on a live visual tree.
        /// </summary>
        public LocalPlayer(object client, IList categories)
        {
            InitializeComponent();
            _xtream = client as XtreamClient;
            _mag = client as MagClient;
            _loader = new LiveCategoryLoader { Player = this, Items = categories, Visibility = Visibility.Visible };
            // Controls are enabled first, and then the track menus are rebuilt from the new file's
            // tracks.
            _player.FileLoaded += delegate { Dispatcher.Invoke(() => { OnMediaLoaded(); BuildTrackMenus(); }); };
            _player.EndFile += delegate { Dispatcher.Invoke(OnPlayerEnded); };
            _recTimer.Tick += RecTimer_Tick;
            _showListTimer.Tick += HideShowList;
            _showListTimer.Tick += delegate { _showListTimer.Stop(); };
            Loaded += delegate { _loader.LoadLiveCategoriesAsync(); };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every assignment reruns ShowNotification, so assigning the same text again replays the
        /// animation. Null or empty text hides the panel.
        /// </summary>
        public string NotificationMessage
        {
            get { return _notificationMessage; }
            set { _notificationMessage = value; ShowNotification(); }
        }

        public Visibility MediaLoadedVisibility
        {
            get { return _mediaLoadedVisibility; }
            set { _mediaLoadedVisibility = value; RaisePropertyChanged(nameof(MediaLoadedVisibility)); }
        }

        public string EpgNotification
        {
            get { return _epgNotification; }
            set { _epgNotification = value; RaisePropertyChanged(nameof(EpgNotification)); }
        }

        public M3UEntry CurrentEntry
        {
            get { return _currentEntry; }
            set { _currentEntry = value; RaisePropertyChanged(nameof(CurrentEntry)); }
        }

        public bool IsUserInfoOpen
        {
            get { return _isUserInfoOpen; }
            set { _isUserInfoOpen = value; RaisePropertyChanged(nameof(IsUserInfoOpen)); }
        }

        /// <summary>
        /// FindResource throws when the key is missing, and the cast throws on a wrong type.
        /// BeginRecording guards against this.
        /// </summary>
        private T GetResource<T>(string key)
        {
            return (T)FindResource(key);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The entry and its name are set on the UI thread, and Load runs on the thread pool so
        /// that opening a stream does not block the dispatcher. Media-dependent controls are
        /// enabled later, by FileLoaded.
        /// </summary>
        private Task PlayAsync(M3UEntry entry)
        {
            CurrentEntry = entry;
            _epgItemTemp = entry.Epg;
            FullChannelName.Text = entry.Name;
            return Task.Run(() => _player.Load(entry.Url));
        }

        private void MoveCurrent(bool next)
        {
            int count = _liveCategory.Count;
            if (count > 0)
            {
                // Adding count-1 steps back one place without going negative. With 5 entries,
                // going back from index 0 gives (0+4)%5 = 4, and going forward from 4 gives 0. An
                // entry that is not in the list gives -1, so next plays index 0 and previous plays
                // count-2.
                PlayAsync(_liveCategory[(_liveCategory.IndexOf(CurrentEntry) + (next ? 1 : count - 1)) % count]);
            }
        }

        /// <summary>
        /// Stops playback and returns each media-dependent control to its unloaded state, which is
        /// the reverse of OnMediaLoaded.
        /// </summary>
        private void ResetPlayer()
        {
            _player.Stop();
            TrackInfoClear();
            ItemSubDownload.IsEnabled = false;
            MenuRecording.IsEnabled = false;
            AspectMenu.IsEnabled = false;
            CropMenu.IsEnabled = false;
            MediaLoadedVisibility = Visibility.Collapsed;
            EpgNotification = null;
        }

        private void TrackInfoClear()
        {
            foreach (MenuItem menu in new[] { VideoTrackMenu, AudioTrackMenu, SubTrackMenu })
            {
                menu.Items.Clear();
                menu.IsEnabled = false;
            }
        }

        private void OnVideoSetClick(object sender, RoutedEventArgs e)
        {
            _player.VideoTrack = CheckTrack(VideoTrackMenu, sender);
        }

        private void OnAudioSetClick(object sender, RoutedEventArgs e)
        {
            _player.AudioTrack = CheckTrack(AudioTrackMenu, sender);
        }

        private void OnSubSetClick(object sender, RoutedEventArgs e)
        {
            _player.SubtitleTrack = CheckTrack(SubTrackMenu, sender);
        }

        /// <summary>
        /// Checks only the clicked item and unchecks its siblings. It returns the Tag, which
        /// BuildTrackMenus set to the track's dictionary value.
        /// </summary>
        private static string CheckTrack(MenuItem menu, object sender)
        {
            foreach (MenuItem item in menu.Items)
            {
                item.IsChecked = item == sender;
            }
            return (string)((MenuItem)sender).Tag;
        }

        /// <summary>
        /// Runs on the UI thread. Recording stops first, so it does not run on into a repeated or
        /// next entry.
        /// </summary>
        private void OnPlayerEnded()
        {
            if (RecStart.IsChecked)
            {
                OnRecordingStopRequested();
            }
            if (_repeatMode == 0)
            {
                OnPlaybackFinished();
            }
            else if (_repeatMode == 1)
            {
                RepeatCurrentEntry();
            }
            else
            {
                RepeatAllNext();
            }
        }

        private void Repeat_Click(object sender, RoutedEventArgs e)
        {
            // Cycles 0, 1, 2, 0, in step with the _repeatMode meanings, and the header labels use
            // the same index.
            _repeatMode = (_repeatMode + 1) % 3;
            ((MenuItem)sender).Header = "Repeat: " + new[] { "off", "one", "all" }[_repeatMode];
        }

        private void RecStart_Click(object sender, RoutedEventArgs e)
        {
            if (RecStart.IsChecked)
            {
                BeginRecording();
            }
            else
            {
                RecordingStop_Click(sender, e);
            }
        }

        /// <summary>
        /// Other methods also call it with a null sender. It ignores both arguments.
        /// </summary>
        private void RecordingStop_Click(object sender, RoutedEventArgs e)
        {
            _player.StopRecording();
            RecStart.IsChecked = false;
            RecordingPulse.IsActive = false;
            RecRemaining.Text = StringExtensions.Empty;
            RecRemaining.Visibility = Visibility.Visible;
        }

        private void RecSchedule_Changed(object sender, EventArgs e)
        {
            // Only one schedule exists at a time. Without an end time the schedule is open-ended,
            // using DateTime.MaxValue.
            if (RecSchedule.IsStart)
            {
                SchedulerService.ClearSchedules();
                SchedulerService.AddSchedule(new ScheduleEntry(RecSchedule.StartTime, RecSchedule.IsEnd ? RecSchedule.EndTime : DateTime.MaxValue));
                _recTimer.Start();
            }
            // Handles the unchecked case by stopping polling, the schedules and any recording.
            OnScheduleChanged();
        }

        /// <summary>
        /// Three cases. With no pending entry, polling stops and any recording in progress is
        /// finished. When the start time is reached and nothing is recording, recording begins.
        /// Otherwise the entry's text is shown.
        /// </summary>
        private void RecTimer_Tick(object sender, EventArgs e)
        {
            ScheduleEntry nextEntry = SchedulerService.GetNextEntry();
            if (nextEntry == null)
            {
                _recTimer.Stop();
                if (RecStart.IsChecked)
                {
                    OnRecordingCompleted();
                }
            }
            else if (!RecStart.IsChecked && DateTime.Now >= nextEntry.Start)
            {
                BeginRecording();
            }
            else
            {
                RecRemaining.Text = nextEntry.ToString();
            }
        }

        private void PlayerPage_MouseMove(object sender, MouseEventArgs e)
        {
            // Stopping and then starting the timer restarts the full five-second interval on each
            // move.
            BorderShowList.Visibility = Visibility.Visible;
            _showListTimer.Stop();
            _showListTimer.Start();
        }

        private void ShowList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The type of the selected item decides the action: categories and genres fetch
            // channels, and entries play.
            if (ShowList.SelectedItem is XtreamCategory category)
            {
                _loader.LoadCategoryAsync(category, ShowList.SelectedIndex);
            }
            else if (ShowList.SelectedItem is MagGenre genre)
            {
                _loader.LoadGenreAsync(genre, ShowList.SelectedIndex);
            }
            else if (ShowList.SelectedItem is M3UEntry entry)
            {
                PlayAsync(entry);
            }
        }

        private void BackLiveCategory_Click(object sender, RoutedEventArgs e)
        {
            // Disabled before the reload so that Back cannot run twice. It is enabled again after
            // the next channel load.
            BackLiveCategory.IsEnabled = false;
            _loader.LoadLiveCategoriesAsync();
        }

        private void ShowNotification()
        {
            // Empty text hides the panel at once by opacity, with no animation.
            if (_notificationMessage.IsNullOrEmpty())
            {
                NotificationPlayerInfo.Opacity = 0.0;
                return;
            }
            // The storyboard used depends on whether the user-info panel is open.
            if (IsUserInfoOpen)
            {
                GetResource<Storyboard>(ResourceStrings.GetString(-1798470798)).Begin(NotificationPlayerInfo);
            }
            else
            {
                GetResource<Storyboard>(ResourceStrings.GetString(-1798442714)).Begin(NotificationPlayerInfo);
            }
            RaisePropertyChanged(ResourceStrings.GetString(-1798442737));
        }

        private void BuildTrackMenus()
        {
            TrackInfoClear();
            Dictionary<Player.TrackType, Dictionary<string, string>> trackList = _player.TrackList;
            // With no tracks, the menus stay cleared and disabled.
            if (trackList == null || trackList.Count <= 0)
            {
                return;
            }
            // A menu is built only when there is more than one track, since one track offers no
            // choice. The active track is checked by comparing values.
            if (trackList.TryGetValue(Player.TrackType.video, out Dictionary<string, string> videoTracks) && videoTracks != null && videoTracks.Count > 1)
            {
                string videoTrack = _player.VideoTrack;
                videoTracks.ForEachEnumerable(delegate(KeyValuePair<string, string> item)
                {
                    MenuItem menuItem = new MenuItem
                    {
                        Header = item.Key,
                        Tag = item.Value
                    };
                    menuItem.Click += OnVideoSetClick;
                    if (item.Value == videoTrack)
                    {
                        menuItem.IsChecked = true;
                    }
                    VideoTrackMenu.Items.Add(menuItem);
                });
                VideoTrackMenu.IsEnabled = true;
            }
            if (trackList.TryGetValue(Player.TrackType.audio, out Dictionary<string, string> audioTracks) && audioTracks != null && audioTracks.Count > 1)
            {
                string audioTrack = _player.AudioTrack;
                audioTracks.ForEachEnumerable(delegate(KeyValuePair<string, string> item)
                {
                    MenuItem menuItem = new MenuItem
                    {
                        Header = item.Key,
                        Tag = item.Value
                    };
                    menuItem.Click += OnAudioSetClick;
                    if (item.Value == audioTrack)
                    {
                        menuItem.IsChecked = true;
                    }
                    AudioTrackMenu.Items.Add(menuItem);
                });
                AudioTrackMenu.IsEnabled = true;
            }
            // The inverted test returns early, but otherwise it applies the same more-than-one
            // rule as the video and audio menus.
            if (!trackList.TryGetValue(Player.TrackType.sub, out Dictionary<string, string> subTracks) || subTracks == null || subTracks.Count <= 1)
            {
                return;
            }
            string subtitleTrack = _player.SubtitleTrack;
            subTracks.ForEachEnumerable(delegate(KeyValuePair<string, string> item)
            {
                MenuItem menuItem = new MenuItem
                {
                    Header = item.Key,
                    Tag = item.Value
                };
                menuItem.Click += OnSubSetClick;
                if (item.Value == subtitleTrack)
                {
                    menuItem.IsChecked = true;
                }
                SubTrackMenu.Items.Add(menuItem);
            });
            SubTrackMenu.IsEnabled = true;
        }

        private void OnPlaybackFinished()
        {
            FullChannelName.Text = StringExtensions.Empty;
            NotificationMessage = _playbackFinishedString;
            MainWindow.Log.Write(ResourceStrings.GetString(-1798442273));
            ResetPlayer();
        }

        private void RepeatCurrentEntry()
        {
            PlayAsync(CurrentEntry);
            NotificationMessage = _repeatOneString;
        }

        private void RepeatAllNext()
        {
            // FileLoaded on the next entry enables subtitle download again.
            ItemSubDownload.IsEnabled = false;
            MoveCurrent(next: true);
            NotificationMessage = _repeatAllString;
        }

        private void OnMediaLoaded()
        {
            ItemSubDownload.IsEnabled = true;
            MenuRecording.IsEnabled = true;
            AspectMenu.IsEnabled = true;
            CropMenu.IsEnabled = true;
            MediaLoadedVisibility = Visibility.Visible;
            // Null EPG text leaves the old value in place. ResetPlayer clears it.
            if (_epgItemTemp != null)
            {
                EpgNotification = _epgItemTemp;
            }
            NotificationMessage = _playerPlayingString + ResourceStrings.GetString(-1798463246) + _player.MediaTitle;
            MainWindow.Log.Write(ResourceStrings.GetString(-1798442342) + _player.MediaTitle + ResourceStrings.GetString(-1798442377) + RedactUrl(_player.CurrentUrl) + ResourceStrings.GetString(-1798470571));
        }

        /// <summary>
        /// Keeps only the scheme and authority for logging, so an absolute stream URL loses its
        /// path and query. File paths and strings that do not parse are returned unchanged.
        /// </summary>
        private static string RedactUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile)
            {
                return uri.Scheme + Uri.SchemeDelimiter + uri.Authority;
            }
            return url;
        }

        private void OnRecordingStopRequested()
        {
            MainWindow.Log.Write(ResourceStrings.GetString(-1798442400));
            RecordingStop_Click(null, new RoutedEventArgs());
        }

        private void BeginRecording()
        {
            MainWindow.Log.Write(ResourceStrings.GetString(-1798442451));
            if (MainWindow.ConfigMng.Instance.RecordingLocation.IsNullOrEmpty())
            {
                // With no configured location, the default is built under the user's Personal
                // folder and saved into the configuration.
                MainWindow.ConfigMng.Instance.RecordingLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ResourceStrings.GetString(-1798457484), ResourceStrings.GetString(-1798457513));
            }
            // The pulse and the countdown sit lower when the digital clock is shown.
            if (MainWindow.ConfigMng.Instance.IsDigitalClock)
            {
                RecordingPulse.Margin = new Thickness(0.0, 95.0, 30.0, 0.0);
                RecRemaining.Margin = new Thickness(0.0, 160.0, 30.0, 0.0);
            }
            else
            {
                RecordingPulse.Margin = new Thickness(0.0, 55.0, 30.0, 0.0);
                RecRemaining.Margin = new Thickness(0.0, 120.0, 30.0, 0.0);
            }
            RecStart.IsChecked = true;
            _player.StartRecording(MainWindow.ConfigMng.Instance.RecordingLocation.GetCaptureFilePath(ResourceStrings.GetString(-1798442008), ResourceStrings.GetString(-1798439836)));
            NotificationMessage = LanguageManager.GetLanguageValue(ResourceStrings.GetString(-1798442024));
            // If the brush lookup fails, only the path fill stays unchanged, and recording
            // continues.
            try
            {
                RecPath.Fill = GetResource<Brush>(ResourceStrings.GetString(-1798442051));
            }
            catch
            {
            }
            RecordingPulse.IsActive = true;
            ScheduleEntry nextEntry = SchedulerService.GetNextEntry();
            // While an end time is pending, the countdown stays and the timer keeps polling until
            // the schedule ends. Otherwise the text is hidden and polling stops, so the recording
            // runs until it is stopped by hand or the file ends.
            if (RecSchedule.IsEnd && nextEntry != null)
            {
                RecRemaining.Text = nextEntry.ToString();
                return;
            }
            RecRemaining.Text = StringExtensions.Empty;
            RecRemaining.Visibility = Visibility.Collapsed;
            _recTimer.Stop();
        }

        private void OnRecordingCompleted()
        {
            RecordingStop_Click(null, new RoutedEventArgs());
            MainWindow.Log.Write(ResourceStrings.GetString(-1798442400));
        }

        /// <summary>
        /// Runs after every schedule change, but acts only when the start option is off.
        /// </summary>
        private void OnScheduleChanged()
        {
            if (!RecSchedule.IsStart)
            {
                _recTimer.Stop();
                SchedulerService.ClearSchedules();
                RecordingStop_Click(null, new RoutedEventArgs());
                MainWindow.Log.Write(ResourceStrings.GetString(-1798442400));
            }
        }

        /// <summary>
        /// Focus goes back to the page so that keyboard input reaches the player rather than the
        /// hidden list.
        /// </summary>
        private void HideShowList(object sender, EventArgs e)
        {
            BorderShowList.Visibility = Visibility.Collapsed;
            PlayerPage.Focus();
        }
    }
}
