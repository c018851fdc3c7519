// Stand-in for the platform's general helpers and error handler (framework_library).
using System;
using System.Globalization;

namespace framework_library
{
    public static class utils
    {
        public static bool IsNull(object o)
        {
            return o == null || o is DBNull;
        }

        public static string formatDateToString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }
    }

    public static class exception
    {
        /// <summary>Records the error against the user; the caller decides whether to throw.</summary>
        public static void HandleException(string source, string method, Exception ex, int userId, bool notify = false)
        {
            framework_business.xData.Execute("INSERT INTO pal_Exceptions (source, method, message, stackTrace, userId) VALUES (@p0, @p1, @p2, @p3, @p4)",
                source, method, ex.Message, ex.ToString(), userId);
        }

        public static void HandleException(string source, string method, Exception ex, framework_business.oUser user, bool notify = false)
        {
            HandleException(source, method, ex, user == null ? 0 : user.recId, notify);
        }

        /// <summary>For a user record of the calling module, such as its view of the shared users.</summary>
        public static void HandleException(string source, string method, Exception ex, object user, bool notify = false)
        {
            HandleException(source, method, ex, user == null ? 0 : WELSAVO.Custom.Extensions.GetPropertyValue<int>(user, "recId"), notify);
        }
    }
}
