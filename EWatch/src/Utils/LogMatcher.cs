/*
 * Finds the first action table in list order whose IsMatch accepts a log entry, so earlier tables
 * take priority; returns null when none matches.
 */
using System.Collections.Generic;
using EWatch.Models;
using EWatch.Models.Configurations;

namespace EWatch.Utils
{
    public static class LogMatcher
    {
        public static ActionTable Match(List<ActionTable> actionTable, LogData data)
        {
            if (!Util.IsNullOrEmpty(actionTable))
            {
                foreach (var table in actionTable)
                {
                    if (table.IsMatch(data))
                    {
                        return table;
                    }
                }
            }
            return null;
        }
    }
}
