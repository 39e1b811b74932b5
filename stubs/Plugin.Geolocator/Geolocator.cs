// Stand-in for the Xam.Plugin.Geolocator package (not served by any registry here). The device's position is
// the setting SELLEREL_POSITION ("latitude,longitude"); without it the device has no fix, as with GPS off.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class ListenerSettings
    {
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new SettingGeolocator();

        class SettingGeolocator : IGeolocator
        {
            public double DesiredAccuracy { get; set; } = 100;

            /// <summary>
            /// Unlike the plugin, this stub ignores the timeout, token, heading flag and
            /// DesiredAccuracy, and returns at once from SELLEREL_POSITION instead of waiting for a
            /// real fix.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                var parts = (Environment.GetEnvironmentVariable("SELLEREL_POSITION") ?? "").Split(',');
                if (parts.Length == 2
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                    return Task.FromResult(new Position { Latitude = lat, Longitude = lng });
                return Task.FromResult<Position>(null);
            }
        }
    }
}
