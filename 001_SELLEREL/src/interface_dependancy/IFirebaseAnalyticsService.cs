/*
 * Analytics logging contract: log an event alone, with one named parameter, or with a string
 * dictionary, and set the user id.
 */
using System.Collections.Generic;

namespace SELLEREL.interface_dependancy
{
    public interface IFirebaseAnalyticsService
    {
        void LogEvent(string eventId);

        void LogEvent(string eventId, string paramName, string value);

        void LogEvent(string eventId, IDictionary<string, string> parameters);

        void SetUserId(string userId);
    }
}
