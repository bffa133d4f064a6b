/*
 * Decides whether a log entry satisfies one rule and carries the actions tied to that rule. The
 * filter properties are compared against an entry's level, code, source, host name and message in
 * IsMatch. The rule's actions are held in a private list that the Actions setter replaces with a
 * copy and AddAction appends to. The copy constructor duplicates the filters and clones each
 * action.
 */
using System;
using System.Collections.Generic;
using EWatch.Utils;
using EWatch.Actions;
using System.Text.RegularExpressions;

namespace EWatch.Models.Configurations
{
    /// <summary>
    /// One rule: every filter that is set must pass for an entry, and then Actions run.
    /// </summary>
    public class ActionTable
    {
        public string LogLevel { get; set; }

        public string EventSource { get; set; }

        public int? EventId { get; set; }

        public string HostName { get; set; }

        public string MatchPattern { get; set; }

        public string IgnorePattern { get; set; }

        public DateTime? TimeStart { get; set; }

        public DateTime? TimeEnd { get; set; }

        private List<BaseAction> _actions = new List<BaseAction>();

        public IEnumerable<BaseAction> Actions
        {
            get 
            { 
                return _actions; 
            }
            set 
            {
                // The incoming sequence is copied, so later changes to the caller's collection do
                // not reach this table, while the getter hands out the live list.
                _actions = new List<BaseAction>(value); 
            }
        }

        public ActionTable() { }

        /// <summary>
        /// Copy constructor that clones each action so the copy does not share action instances
        /// with the source.
        /// </summary>
        public ActionTable(ActionTable source)
        {
            this.LogLevel = source.LogLevel;
            this.EventSource = source.EventSource;
            this.EventId = source.EventId;
            this.HostName = source.HostName;
            this.MatchPattern = source.MatchPattern;
            this.IgnorePattern = source.IgnorePattern;
            this.TimeStart = source.TimeStart;
            this.TimeEnd = source.TimeEnd;
            
            List<BaseAction> cloned = new List<BaseAction>();

            // A source with no actions gives the copy an empty list rather than null.
            if (!Util.IsNullOrEmpty(source.Actions))
            {
                foreach (BaseAction action in source.Actions)
                {
                    cloned.Add(action.Clone());
                }
            }

            this.Actions = cloned;
        }

        public void AddAction(BaseAction action)
        {
            this._actions.Add(action);
        }

        /// <summary>
        /// Filters run in a fixed order and the first one that fails returns false.
        /// </summary>
        public bool IsMatch(LogData data)
        {
            // log level
            if (!Util.IsNullOrEmpty(data.Level) && !Util.IsNullOrEmpty(this.LogLevel))
            {
                // The level filter applies only when both the entry and the rule have a level, and
                // it compares case-sensitively, so LogLevel "Error" rejects an entry with level
                // "error".
                if (!this.LogLevel.Equals(data.Level))
                {
                    return false;
                }
            }

            // code
            if (!Util.IsNullOrEmpty(data.Code) && !Util.IsNullOrEmpty(this.EventId))
            {
                // For example, EventId 5 against an entry with Code 7 returns false here.
                if (!this.EventId.Value.Equals(data.Code))
                {
                    return false;
                }
            }

            // source
            if (!Util.IsNullOrEmpty(data.Source) && !Util.IsNullOrEmpty(this.EventSource))
            {
                if (!this.EventSource.Equals(data.Source))
                {
                    return false;
                }
            }

            // hostName
            if (!Util.IsNullOrEmpty(this.HostName))
            {
                // HostName is tried as an exact string and then as a regular expression, so an
                // unanchored pattern matches substrings.
                if (!this.HostName.Equals(data.HostName) && !Regex.IsMatch(data.HostName, this.HostName))
                {
                    return false;
                }
            }

            // match
            if (!Util.IsNullOrEmpty(this.MatchPattern))
            {
                if (!Regex.IsMatch(data.Message, this.MatchPattern))
                {
                    return false;
                }
            }

            // ignore
            if (!Util.IsNullOrEmpty(this.IgnorePattern))
            {
                // The ignore check runs after the match check, so a message matching both patterns
                // is rejected.
                if (Regex.IsMatch(data.Message, this.IgnorePattern))
                {
                    return false;
                }
            }

            // A rule whose filters are all empty reaches this line for every entry.
            return true;
        }
    }
}
