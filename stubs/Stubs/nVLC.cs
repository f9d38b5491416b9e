// Stand-in for nVLC, the file player's engine (not served by any registry): only the members
// PagePlayer calls, handing the work on to LibVLCSharp, which the DVD page already uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Declarations;
using Declarations.Events;
using Declarations.Media;
using Declarations.Players;
using LibVLCSharp.Shared;
using VlcEqualizer = LibVLCSharp.Shared.Equalizer;

namespace Declarations
{
    public interface IMediaPlayerFactory : IDisposable
    {
        T CreatePlayer<T>();
        T CreateMedia<T>(string path);
    }

    /// <summary>
    /// One of libvlc's equalizer presets.
    /// </summary>
    public class Preset
    {
        public int Index { get; set; }
        public string Name { get; set; }
    }
}

namespace Declarations.Events
{
    public class MediaPlayerPositionChanged : EventArgs
    {
        public float NewPosition { get; set; }
    }

    public class MediaPlayerTimeChanged : EventArgs
    {
        public long NewTime { get; set; }
    }

    public class MediaDurationChange : EventArgs
    {
        public long NewDuration { get; set; }
    }

    public class MediaStateChange : EventArgs
    {
        public VLCState NewState { get; set; }
    }

    public class MediaPlayerEvents
    {
        public event EventHandler<MediaPlayerPositionChanged> PlayerPositionChanged;
        public event EventHandler<MediaPlayerTimeChanged> TimeChanged;
        public event EventHandler MediaEnded;
        public event EventHandler PlayerStopped;
        public event EventHandler MediaChanged;

        internal MediaPlayerEvents(object sender, MediaPlayer player)
        {
            player.PositionChanged += (s, e) => PlayerPositionChanged?.Invoke(sender, new MediaPlayerPositionChanged() { NewPosition = e.Position });
            player.TimeChanged += (s, e) => TimeChanged?.Invoke(sender, new MediaPlayerTimeChanged() { NewTime = e.Time });
            player.EndReached += (s, e) => MediaEnded?.Invoke(sender, EventArgs.Empty);
            player.Stopped += (s, e) => PlayerStopped?.Invoke(sender, EventArgs.Empty);
            player.MediaChanged += (s, e) => MediaChanged?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class MediaEvents
    {
        public event EventHandler<MediaDurationChange> DurationChanged;
        public event EventHandler<MediaStateChange> StateChanged;

        internal MediaEvents(object sender, LibVLCSharp.Shared.Media media)
        {
            media.DurationChanged += (s, e) => DurationChanged?.Invoke(sender, new MediaDurationChange() { NewDuration = e.Duration });
            media.StateChanged += (s, e) => StateChanged?.Invoke(sender, new MediaStateChange() { NewState = e.State });
        }
    }
}

namespace Declarations.Media
{
    public interface IMediaFromFile : IDisposable
    {
        MediaEvents Events { get; }
        void Parse(bool synchronous);
    }
}

namespace Declarations.Players
{
    public interface IVideoPlayer : IDisposable
    {
        MediaPlayerEvents Events { get; }
        bool MouseInputEnabled { set; }
        bool KeyInputEnabled { set; }
        IntPtr WindowHandle { get; set; }
        int Volume { get; set; }
        bool Mute { get; set; }
        bool IsPlaying { get; }
        /// <summary>Milliseconds.</summary>
        long Length { get; }
        /// <summary>Milliseconds.</summary>
        long Time { get; set; }
        /// <summary>0..1 of the length.</summary>
        float Position { get; set; }
        float PlaybackRate { get; set; }
        void ToggleMute();
        void Play();
        void Pause();
        void Stop();
        void Open(IMediaFromFile media);
        void TakeSnapShot(uint number, string path);
        void SetEqualizer(Implementation.Equalizer equalizer);
    }

    public interface IDiskPlayer : IVideoPlayer
    {
    }
}

namespace Implementation
{
    /// <summary>
    /// Holds one LibVLC; its players and media come from it.
    /// </summary>
    public class MediaPlayerFactory : IMediaPlayerFactory
    {
        private readonly LibVLC libVLC;

        /// <summary>
        /// LibVLCSharp finds libvlc by itself; verbose asks libvlc for its debug log.
        /// </summary>
        public MediaPlayerFactory(bool findLibvlc, bool verbose)
        {
            libVLC = verbose ? new LibVLC("--verbose=2") : new LibVLC();
        }

        public T CreatePlayer<T>()
        {
            // Every T gets a DiskPlayer, so a T that DiskPlayer does not implement throws
            // InvalidCastException here, whereas nVLC's factory builds the kind of player that was
            // asked for.
            return (T)(object)new DiskPlayer(libVLC);
        }

        public T CreateMedia<T>(string path)
        {
            return (T)(object)new MediaFromFile(libVLC, path);
        }

        public void Dispose()
        {
            libVLC.Dispose();
        }
    }

    public class Equalizer : IDisposable
    {
        internal readonly VlcEqualizer equalizer;

        public Equalizer(Preset preset)
        {
            equalizer = new VlcEqualizer((uint)preset.Index);
        }

        public static IEnumerable<Preset> Presets
        {
            get
            {
                Core.Initialize();
                using (VlcEqualizer equalizer = new VlcEqualizer())
                {
                    return Enumerable.Range(0, (int)equalizer.PresetCount)
                                     .Select(i => new Preset() { Index = i, Name = equalizer.PresetName((uint)i) })
                                     .ToList();
                }
            }
        }

        public void Dispose()
        {
            equalizer.Dispose();
        }
    }

    internal class MediaFromFile : IMediaFromFile
    {
        internal readonly LibVLCSharp.Shared.Media media;

        public MediaEvents Events { get; }

        public MediaFromFile(LibVLC libVLC, string path)
        {
            media = new LibVLCSharp.Shared.Media(libVLC, path, FromType.FromPath);
            Events = new MediaEvents(this, media);
        }

        public void Parse(bool synchronous)
        {
            var parsing = media.Parse(MediaParseOptions.ParseLocal);
            if (synchronous) parsing.Wait();
        }

        public void Dispose()
        {
            media.Dispose();
        }
    }

    internal class DiskPlayer : IDiskPlayer
    {
        private readonly MediaPlayer player;

        public MediaPlayerEvents Events { get; }

        public DiskPlayer(LibVLC libVLC)
        {
            player = new MediaPlayer(libVLC);
            Events = new MediaPlayerEvents(this, player);
        }

        public bool MouseInputEnabled { set => player.EnableMouseInput = value; }
        public bool KeyInputEnabled { set => player.EnableKeyInput = value; }
        public IntPtr WindowHandle { get => player.Hwnd; set => player.Hwnd = value; }
        public int Volume { get => player.Volume; set => player.Volume = value; }
        public bool Mute { get => player.Mute; set => player.Mute = value; }
        public bool IsPlaying => player.IsPlaying;
        public long Length => player.Length;
        public long Time { get => player.Time; set => player.Time = value; }
        public float Position { get => player.Position; set => player.Position = value; }
        public float PlaybackRate { get => player.Rate; set => player.SetRate(value); }

        public void ToggleMute() => player.ToggleMute();
        public void Play() => player.Play();
        /// <summary>
        /// SetPause(true) only ever pauses, so a second Pause does not resume; nVLC's Pause calls
        /// libvlc_media_player_pause, which toggles between pause and play.
        /// </summary>
        public void Pause() => player.SetPause(true);
        public void Stop() => player.Stop();
        public void Open(IMediaFromFile media) => player.Media = ((MediaFromFile)media).media;
        public void TakeSnapShot(uint number, string path) => player.TakeSnapshot(number, path, 0, 0);
        public void SetEqualizer(Equalizer equalizer) => player.SetEqualizer(equalizer.equalizer);
        public void Dispose() => player.Dispose();
    }
}
