/*
 * Common base for the actions run on matched log entries; each action type implements Validate and
 * Execute. ExecuteStart takes an untyped parameter, which fits a thread start delegate, and casts
 * it to LogData. It records success or the exception message through ActionLogger, so errors do
 * not reach the caller. Reflection helpers read the public Name constant and copy public
 * properties for cloning or listing.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.Reflection;
using EWatch.Models;
using EWatch.Utils;
using Newtonsoft.Json;

namespace EWatch.Actions
{
    public abstract class BaseAction
    {
        protected ILog log;

        public BaseAction()
        {
            // The logger is named after the concrete subclass, not after BaseAction.
            log = LogManager.GetLogger(this.GetType().FullName);
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Validates properties
        /// </summary>
        public abstract bool Validate();

        /// <summary>
        /// Executes action
        /// </summary>
        public abstract void Execute(LogData param);

        /// <summary>
        /// The parameter is cast to LogData. Exceptions from Execute are logged with their message
        /// only, and nothing is rethrown.
        /// </summary>
        public void ExecuteStart(object param)
        {
            try
            {
                log.Debug("start");

                Execute((LogData)param);

                ActionLogger.Info(GetName(), (LogData)param);
            }
            catch (Exception ex)
            {
                ActionLogger.Error(GetName(), ex.Message, (LogData)param);
            }
            finally
            {
                log.Debug("end");
            }
        }

        public Dictionary<string, object> GetProperties()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            PropertyInfo[] props = this.GetType().GetProperties();

            foreach(PropertyInfo prop in props)
            {
                dic.Add(prop.Name, prop.GetValue(this, null));
            }

            return dic;
        }

        public string GetName()
        {
            try
            {
                // Reads a public field named Name, which each action declares as a const. A type
                // without it throws here, which is caught, and the method returns null.
                FieldInfo info = this.GetType().GetField("Name");
                object name = info.GetValue(this);

                if (name is string)
                {
                    return (string)name;
                }
            }
            catch (Exception) { }

            return null;
        }

        public BaseAction Clone()
        {
            // Needs a public parameterless constructor. Each public property value is assigned to
            // the copy as it is, and the logger comes from the copy's own constructor.
            BaseAction cloned = (BaseAction) Activator.CreateInstance(GetType());

            PropertyInfo[] props = this.GetType().GetProperties();

            foreach (PropertyInfo prop in props)
            {
                prop.SetValue(cloned, prop.GetValue(this, null), null);
            }

            return cloned;
        }
    }
}
