// Stand-in for the Xamarin.FFImageLoading.Forms package (not served by any registry here): an Image whose
// loading finishes as soon as a source is set, raising Finish as the real control does after a download.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public event EventHandler<CachedImageEvents.FinishEventArgs> Finish;

        /// <summary>
        /// These two are plain properties in this stub, but bindable in the package, so a binding
        /// to them works there and not here.
        /// </summary>
        public ImageSource LoadingPlaceholder { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public static readonly BindableProperty DownsampleWidthProperty =
            BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);

        public static readonly BindableProperty DownsampleHeightProperty =
            BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);

        public double DownsampleWidth
        {
            get { return (double)GetValue(DownsampleWidthProperty); }
            set { SetValue(DownsampleWidthProperty, value); }
        }

        public double DownsampleHeight
        {
            get { return (double)GetValue(DownsampleHeightProperty); }
            set { SetValue(DownsampleHeightProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName && Source != null && Finish != null)
            {
                var handler = Finish;
                Device.BeginInvokeOnMainThread(() => handler(this, new CachedImageEvents.FinishEventArgs()));
            }
        }
    }

    public static class CachedImageEvents
    {
        /// <summary>
        /// It carries nothing in this stub, unlike the package's, which holds the finished
        /// scheduled work.
        /// </summary>
        public class FinishEventArgs : EventArgs
        {
        }
    }

    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            return Uri.TryCreate(value, UriKind.Absolute, out var uri) && uri.Scheme != "file"
                ? ImageSource.FromUri(uri)
                : ImageSource.FromFile(value);
        }
    }
}
