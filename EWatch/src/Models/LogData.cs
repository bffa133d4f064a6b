/*
 * Carries one log entry from watchers to actions. ToString gives the JsonUtil string form that
 * ActionForward sends and ActionLogger writes.
 */
using System;
using EWatch.Utils;

namespace EWatch.Models
{
    public class LogData
    {
        public string HostName { get; set; }
        public DateTime? TimeStamp { get; set; }
        public string Source { get; set; }
        public int Code { get; set; }
        public string Message { get; set; }
        public string Level { get; set; }

        public LogData() { }

        public override string ToString()
        {
            return JsonUtil.ObjectToString(this);
        }
    }
}
