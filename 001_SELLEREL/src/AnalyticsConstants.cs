/*
 * Holds one compile-time constant, a Sentry DSN string for error reporting.
 */
namespace SELLEREL
{
    public static class AnalyticsConstants
    {
        public const string RavenDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/0";
    }
}
