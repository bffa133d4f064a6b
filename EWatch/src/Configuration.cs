/*
 * Loads the JSON configuration that maps watched sources to rules and to the actions those rules
 * trigger. The file lives in an etc directory next to the executing assembly and defaults to
 * EWatch.config.json. Loading first builds a table from each action class's Name constant to its
 * type. It then reads three sections, EventLog, File and Syslog, each mapping a name to a list of
 * rules. Each rule's actions are created by type name, filled with string values for matching
 * public properties and kept only if Validate passes, so a bad action is logged and dropped
 * instead of stopping the load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using EWatch.Utils;
using EWatch.Actions;
using EWatch.Models.Configurations;
using System.Reflection;

namespace EWatch
{
    public class Configuration
    {
        protected log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Keyed by event log name; each value lists that log's rules in file order.
        /// </summary>
        private Dictionary<string, List<ActionTable>> _eventLogs;
        public Dictionary<string, List<ActionTable>> EventLog
        {
            get
            {
                return _eventLogs;
            }
        }

        /// <summary>
        /// Keyed by the names under the File section, with rules in file order.
        /// </summary>
        private Dictionary<string, List<ActionTable>> _files;
        public Dictionary<string, List<ActionTable>> File
        {
            get
            {
                return _files;
            }
        }

        /// <summary>
        /// Keyed by the names under the Syslog section, with rules in file order.
        /// </summary>
        private Dictionary<string, List<ActionTable>> _syslogs;
        public Dictionary<string, List<ActionTable>> Syslog
        {
            get
            {
                return _syslogs;
            }
        }

        private string _path;

        public string FilePath
        {
            get
            {
                return _path;
            }
        }

        private string FileName
        {
            set
            {
                // Path.Combine returns an absolute value unchanged, so a full path given as the
                // name bypasses the etc directory.
                _path = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "etc"), value);
            }
        }

        public Configuration () : this(true) { }

        public Configuration (bool load) : this(load, null) {}

        public Configuration (bool load, string filename)
        {
            this.FileName = filename ?? "EWatch.config.json";

            if (load)
            {
                // Action classes are found by namespace, so any action type has to live in
                // EWatch.Actions.
                Type[] actions = Util.ListTypeInNameSpace(Assembly.GetExecutingAssembly(), "EWatch.Actions");

                Load(actions);
            }
            else
            {
                // do not load
                this._eventLogs = new Dictionary<string, List<ActionTable>>();
                this._files = new Dictionary<string, List<ActionTable>>();
                this._syslogs = new Dictionary<string, List<ActionTable>>();
            }
        }

        /// <summary>
        /// Returns empty configuration
        /// </summary>
        public static Configuration EmptyConfiguration()
        {
            return new Configuration(false);
        }
        
        public void Load(Type[] actionTypes)
        {
            // The type table has to exist before parsing, because GetActions looks action names up
            // in it.
            _actionTypeDic = GetActionDictionary(actionTypes);
			
            // Fresh tables on each load, so calling Load again replaces the earlier rules instead
            // of adding to them.
            _eventLogs = new Dictionary<string, List<ActionTable>>();
            _files = new Dictionary<string, List<ActionTable>>();
            _syslogs = new Dictionary<string, List<ActionTable>>();

            ParseJson(ReadJson());
        }

        private string ReadJson()
        {
            string cont = null;

            // FileShare.ReadWrite lets the file be read while another program has it open for
            // writing.
            using (StreamReader sr = new StreamReader(new FileStream(_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                cont = sr.ReadToEnd();
            }

            return cont;
        }

        private void ParseJson(string json)
        {
            var jobj = JsonUtil.Parse(json);
            
            // event log
            var elog = JsonUtil.GetObject(jobj, "EventLog");
            // A missing section is skipped, and its table stays empty.
            if (elog != null)
            {
                foreach(string logName in JsonUtil.GetPropertyNames(elog))
                {
                    var o = JsonUtil.GetObject(elog, logName);

                    this.EventLog.Add(logName, GetActionTable(o));
                }
            }

            // file
            var files = JsonUtil.GetObject(jobj, "File");
            if (files != null)
            {
                foreach (string name in JsonUtil.GetPropertyNames(files))
                {
                    var o = JsonUtil.GetObject(files, name);

                    this.File.Add(name, GetActionTable(o));
                }
            }

            // syslog
            var syslogs = JsonUtil.GetObject(jobj, "Syslog");
            if (syslogs != null)
            {
                foreach (string name in JsonUtil.GetPropertyNames(syslogs))
                {
                    var o = JsonUtil.GetObject(syslogs, name);

                    this.Syslog.Add(name, GetActionTable(o));
                }
            }
        }

        /// <summary>
        /// Returns list of ActionTable.
        /// </summary>
        private List<ActionTable> GetActionTable (object j) 
        {
            List<ActionTable> list = new List<ActionTable>();

            for (int i = 0; i < JsonUtil.GetCount(j); i++)
            {
                var o = JsonUtil.GetObject(j, i);

                // Entries that JsonUtil.IsComment accepts are skipped, so the rule array can hold
                // notes between rules.
                if (!JsonUtil.IsComment(o))
                {
                    ActionTable at = new ActionTable
                    {
                        LogLevel = JsonUtil.GetString(o, "logLevel"),
                        EventSource = JsonUtil.GetString(o, "source"),
                        EventId = Util.StringToInt(JsonUtil.GetString(o, "eventId")),
                        HostName = JsonUtil.GetString(o, "hostname"),
                        MatchPattern = JsonUtil.GetString(o, "match"),
                        IgnorePattern = JsonUtil.GetString(o, "ignore"),
                        Actions = GetActions(JsonUtil.GetArray(o, "actions")),
                    };

                    list.Add(at);
                }
            }

            return list;
        }

        private List<BaseAction> GetActions(object j)
        {
            List<BaseAction> actions = new List<BaseAction>();

            if (j != null)
            {
                for (int i = 0; i < JsonUtil.GetCount(j); i++)
                {
                    BaseAction ba = null;
                    var actObj = JsonUtil.GetObject(j, i);

                    string type = JsonUtil.GetString(actObj, "type");

                    // A missing or unknown type leaves ba null, which is reported below as an
                    // invalid action type.
                    if (type != null && _actionTypeDic.ContainsKey(type))
                    {
                        ba = (BaseAction) Activator.CreateInstance(_actionTypeDic[type]);

                        // set properties
                        PropertyInfo[] props = ba.GetType().GetProperties();
                        
                        foreach(PropertyInfo prop in props)
                        {
                            object val = JsonUtil.GetObject(actObj, prop.Name);
                            if (val != null)
                            {
                                // Values are assigned in string form, so a JSON number such as 514
                                // arrives as "514". ActionForward's Destination setter then splits
                                // its host and port from that string.
                                prop.SetValue(ba, val.ToString(), null);
                            }
                        }
                    }

                    if (ba != null)
                    {
                        // Validation runs only after all properties are set.
                        if (ba.Validate())
                        {
                            actions.Add(ba);
                        }
                        else
                        {
                            log.WarnFormat("Validation failed : type={0}, {1}", type, ba.ToString());
                        }
                    }
                    else
                    {
                        log.WarnFormat("Invalid action type : {0}", type);
                    }
                }
            }

            return actions;
        }

        private Dictionary<string, Type> _actionTypeDic;

        /// <summary>
        /// Creates dictionary of action name and action type
        /// </summary>
        private Dictionary<string, Type> GetActionDictionary(Type[] actionTypes)
        {
            Dictionary<string, Type> dic = new Dictionary<string, Type>();

            // A null or empty type list gives an empty table, so every action in the file is then
            // reported as an invalid type.
            if (!Util.IsNullOrEmpty(actionTypes))
            {
                foreach (Type type in actionTypes)
                {
                    try
                    {
                        // A type with no public static Name field, or with a non-string Name,
                        // throws here and is skipped. A duplicate name throws in Add, so the first
                        // type with that name stays.
                        FieldInfo info = type.GetField("Name");
                        string name = (string)info.GetValue(null);

                        if (!Util.IsNullOrEmpty(name))
                        {
                            dic.Add(name, type);
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }
            }

            return dic;
        }
    }
}
