using System;
using System.Collections.Generic;
using System.Linq;

namespace DorroNo
{
    /// <summary>
    /// Positional constructor arguments are stored under "0", "1", and so on, so GameEventArgs(a,
    /// b) puts a at "0" and b at "1".
    /// </summary>
    public class GameEventArgs : Dictionary<string, object>
    {
        public static readonly GameEventArgs Empty = new GameEventArgs();


        public GameEventArgs(params object[] args)
        {
            for (int i = 0; i < args.Length; i++) {
                this[i.ToString()] = args[i];
            }
        }


        public int EventID { get; set; }

        /// <summary>
        /// Hides the base indexer only when used through GameEventArgs. Reading a missing key logs
        /// and returns null instead of throwing. Writing an existing key logs but still overwrites.
        /// </summary>
        public new object this[string key]
        {
            get {
                try {
                    return base[key];
                } catch (Exception e) {
                    Log.Warning(e.Message);
                    return null;
                }
            }
            set {
                if (this.ContainsKey(key)) {
                    Log.Warning("Key overlapped. {0}", key);
                }
                base[key] = value;
            }
        }

        public T GetValueAt<T>(int index)
        {
            if (!this.ContainsKey(index.ToString())) {
                return default(T);
            }

            var value = this[index.ToString()];
            if (value == null) {
                if (index < this.Values.Count) {
                    return (T)this.Values.ElementAt(index);
                }
                else {
                    return default(T);
                }
            }
            else {
                return (T)value;
            }

        }

        /// <summary>
        /// Returns default for missing or null values. The cast unboxes exactly, so a stored int
        /// read as float throws.
        /// </summary>
        public T GetValue<T>(string key)
        {
            if (!this.ContainsKey(key)) {
                return default(T);
            }

            var value = this[key];
            if (value == null) {
                return default(T);
            }
            else {
                return (T)value;
            }
        }

        public enum EventId
        {
            UpdateConnectState = 19501,
            ChangeLanguage = GameEventId.LOCALE_CHANGED,
        }
    }
}
