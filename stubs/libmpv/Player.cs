// Stand-in for the libmpv player wrapper (a renderer, not rebuilt here): it keeps the state the
// player page reads and raises its events, and renders and records nothing.
using System;
using System.Collections.Generic;

namespace libmpv
{
    public class Player
    {
        public enum TrackType
        {
            video,
            audio,
            sub
        }

        public static class AudioDevice
        {
            public class AudioDeviceInfo
            {
            }
        }

        public event EventHandler FileLoaded;

        public event EventHandler EndFile;

        public Dictionary<TrackType, Dictionary<string, string>> TrackList { get; } = new Dictionary<TrackType, Dictionary<string, string>>();

        public string VideoTrack { get; set; }

        public string AudioTrack { get; set; }

        public string SubtitleTrack { get; set; }

        public string MediaTitle { get; private set; }

        public string CurrentUrl { get; private set; }

        public void Load(string url)
        {
            CurrentUrl = url;
            MediaTitle = url.Substring(url.LastIndexOf('/') + 1);
            FileLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            CurrentUrl = null;
            MediaTitle = null;
        }

        public void StartRecording(string path)
        {
        }

        public void StopRecording()
        {
        }
    }
}
