using System;
using Xamarin.Forms;

namespace FormsVideoLibrary
{
    /// <summary>
    /// Plays a video from a web address or an app resource. Decoding and drawing the video is the device's
    /// part (a renderer per platform); this shared part holds the source and whether it plays.
    /// </summary>
    public class VideoPlayer : View, IVideoPlayerController
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(VideoSource), typeof(VideoPlayer), null);

        public static readonly BindableProperty AutoPlayProperty =
            BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(VideoPlayer), true);

        public static readonly BindableProperty AreTransportControlsEnabledProperty =
            BindableProperty.Create(nameof(AreTransportControlsEnabled), typeof(bool), typeof(VideoPlayer), true);

        public VideoSource Source
        {
            get { return (VideoSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool AutoPlay
        {
            get { return (bool)GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public bool AreTransportControlsEnabled
        {
            get { return (bool)GetValue(AreTransportControlsEnabledProperty); }
            set { SetValue(AreTransportControlsEnabledProperty, value); }
        }

        public VideoStatus Status { get; set; }

        public TimeSpan Duration { get; set; }

        public void Play()
        {
            if (Source != null)
                Status = VideoStatus.Playing;
        }
    }

    public abstract class VideoSource : Element
    {
    }

    public class UriVideoSource : VideoSource
    {
        public string Uri { get; set; }
    }

    public class ResourceVideoSource : VideoSource
    {
        public string Path { get; set; }
    }
}
