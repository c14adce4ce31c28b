/*
 * Collects named parameters for one event through chained calls, then hands the category and the
 * whole dictionary to the logger in End. The logger is the one Log held when the builder was
 * created, so a null logger only produces a warning at End.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
    public class EventLoggerBuilder
    {
        private IEventLogger m_logger;
        private string m_category;

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key. Calling AddPlatform twice,
        /// or reusing a parameter key, fails at that call.
        /// </summary>
        private Dictionary<string, object> m_parameters = new Dictionary<string, object>();

        public EventLoggerBuilder(IEventLogger logger, string category)
        {
            m_logger = logger;
            m_category = category;
        }

        public EventLoggerBuilder AddPlatform()
        {
            m_parameters.Add("platform", Application.platform.ToString());
            return this;
        }

        public EventLoggerBuilder AddParameter(string key, double value)
        {
            m_parameters.Add(key, value);
            return this;
        }

        public EventLoggerBuilder AddParameter(string key, long value)
        {
            m_parameters.Add(key, value);
            return this;
        }

        public EventLoggerBuilder AddParameter(string key, string value)
        {
            // A null string is stored as an empty string.
            m_parameters.Add(key, value == null ? string.Empty : value);
            return this;
        }

        public EventLoggerBuilder AddMessage(string format, params object[] args)
        {
            // The message number comes from the total parameter count, not the message count. With
            // two parameters already added, this message is stored as "Message 3".
            m_parameters.Add("Message " + (m_parameters.Count + 1), string.Format(format, args));
            return this;
        }

        public void End()
        {
            if (m_logger != null)
            {
                // The logger receives this builder's own dictionary, and End can be called more
                // than once.
                m_logger.OnEvent(m_category, m_parameters);
            }
            else
            {
                Log.Warning("Logger is null. Usage: Log.SetEventLogger(new YourEventLogger)");
            }
        }
    }
}
