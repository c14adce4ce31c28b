using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
    public class LogWriter
    {
        private string m_categoryName;
        private string m_prefix;

        /// <summary>
        /// The filter is static, so ignoring a category silences every writer with that name. Names
        /// are only ever added to it, never removed.
        /// </summary>
        private static HashSet<string> IgnoreFilter = new HashSet<string>();

        public LogWriter(string categoryName)
        {
            CategoryName = categoryName;
        }

        public static void SetIgnoreFilter(string[] ignores)
        {
            foreach (string ignore in ignores)
            {
                if (!IgnoreFilter.Contains(ignore))
                {
                    IgnoreFilter.Add(ignore);
                }
            }
        }

        public string CategoryName
        {
            get { return m_categoryName; }
            set
            {
                m_categoryName = value;
                // The prefix is kept in step with the name, so renaming a writer changes the
                // prefix on later messages.
                m_prefix = "[" + CategoryName + "] ";
            }
        }

        public void Trace(string format, params object[] args)
        {
            if (IgnoreFilter.Contains(CategoryName)) return;
            // The prefix becomes part of the format string. With category "Net", Trace("id {0}",
            // 5) logs "[Net] id 5". Braces inside the category name would be read as format items.
            Log.Trace(string.Format(m_prefix + format, args));
        }

        public void Debug(string format, params object[] args)
        {
            // Only the filter check runs here, so this method logs nothing.
            if (IgnoreFilter.Contains(CategoryName)) return;
        }

        public void Warning(string format, params object[] args)
        {
            if (IgnoreFilter.Contains(CategoryName)) return;
            Log.Warning(string.Format(m_prefix + format, args));
        }

        public void ToDo(string format, params object[] args)
        {
            Log.Warning(string.Format(m_prefix + ">> ToDo << " + format, args));
        }

        public void Error(string format, params object[] args)
        {
            if (IgnoreFilter.Contains(CategoryName)) return;
            Log.Error(string.Format(m_prefix + format, args));
        }
    }
}
