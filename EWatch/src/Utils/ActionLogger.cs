/*
 * Writes one line per action run, naming the action and giving the entry's string form: at info
 * level on success, and at error level with the exception message on failure. Both methods use one
 * logger named after this class.
 */
using EWatch.Models;

namespace EWatch.Utils
{
    public class ActionLogger
    {
        private static log4net.ILog GetLogger()
        {
            return log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        }

        public static void Info(string actionName, LogData data)
        {
            GetLogger().InfoFormat("action:{0} success log={1}", actionName, data.ToString());
        }

        public static void Error(string actionName, string errorMessage, LogData data)
        {
            GetLogger().ErrorFormat("action:{0} {1} log={2}", actionName, errorMessage, data.ToString());
        }
    }
}
