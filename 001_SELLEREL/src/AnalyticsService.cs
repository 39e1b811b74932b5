using System;
using System.Threading.Tasks;

namespace SELLEREL
{
    /// <summary>
    /// Error reports. AnalyticsConstants.RavenDsn names the error service of the shop; here each report
    /// is written to the program's log (standard error), with the place it came from when the caller gives it.
    /// </summary>
    public static class AnalyticsService
    {
        public static Task Report(this Exception exception, string methodName = null, int lineNumber = 0, string filePath = null)
        {
            var place = methodName == null ? "" : " in " + methodName + (lineNumber > 0 ? ":" + lineNumber : "") + (filePath == null ? "" : " (" + filePath + ")");
            Console.Error.WriteLine("error report" + place + ": " + exception);
            return Task.CompletedTask;
        }
    }
}
