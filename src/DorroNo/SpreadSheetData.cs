/*
 * A table of rows of type T keyed by string id, whose lookups return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DorroNo
{
    public class SpreadSheetData<T> : Dictionary<string, T>, ISpreadSheetData where T : class
    {
        public SpreadSheetData()
        { }

        public object Find(string key)
        {
            if (this.ContainsKey(key))
                return this[key];
            return null;
        }

        public T FindFirst(Func<T, bool> pred)
        {
            // First throws when nothing matches; catching every exception turns that case, and any
            // exception thrown by pred, into null.
            try {
                return this.Values.First(pred);
            } catch (Exception) {
                return null;
            }
        }
    }
}
