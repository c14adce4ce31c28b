/*
 * Caches spreadsheet tables deserialized from JSON, one table per row type, keyed by the row
 * type's simple name. Load reads a file through ResourceManager and Reload parses a JSON string
 * already in hand; both store a SpreadSheetData<T>. The lookup methods cast back to that same type
 * under the same name key. Initialize must run before any other call because it creates the map,
 * and Release empties it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorroNo
{
    public class DataService : ServiceBase<DataService>
    {
        /// <summary>
        /// Keyed by typeof(T).Name without the namespace, so two row types with the same simple
        /// name share one slot, and the second Load of that name is skipped.
        /// </summary>
        private Dictionary<string, ISpreadSheetData> m_mapData;


        public DataService()
        {}

        public override void Initialize()
        {
            m_mapData = new Dictionary<string, ISpreadSheetData>();
        }

        public override void Release()
        {
            m_mapData.Clear();
        }

        public override void Update()
        {}

        public void Load<T>(string fileName) where T : class
        {
            string key = typeof(T).Name;

            // A table that is already loaded is kept as it is; Reload is the way to replace it.
            if (m_mapData.ContainsKey(key)) {
                return;
            }

            string buffer = ResourceManager.ReadAllText(fileName);
            // A null buffer leaves the table unloaded, so later lookups for T return null.
            if (buffer != null) {
                var data = JsonConvert.DeserializeObject<SpreadSheetData<T>>(buffer);
                m_mapData.Add(key, data);
            }
        }

        public void Reload<T>(string chunk) where T : class
        {
            string key = typeof(T).Name;

            // Removing first lets the Add below succeed; a null chunk just drops the table.
            if (m_mapData.ContainsKey(key)) {
                m_mapData.Remove(key);
            }

            if (chunk != null) {
                var data = JsonConvert.DeserializeObject<SpreadSheetData<T>>(chunk);
                m_mapData.Add(key, data);
            }
        }

        public T Find<T>(int key) where T : class
        {
            // Row keys are the JSON property names, so an int id of 7 is looked up as "7".
            return Find<T>(key.ToString());
        }

        public T Find<T>(string key) where T : class
        {
            string sheetName = typeof(T).Name;
            if (m_mapData.ContainsKey(sheetName)) {
                var sheet = m_mapData[sheetName];
                // Also null for a missing row, and the as cast gives null if the stored row is not
                // a T.
                return sheet.Find(key) as T;
            }
            return null;
        }

        public T FindFirst<T>(Func<T, bool> pred) where T : class
        {
            string sheetName = typeof(T).Name;
            if (m_mapData.ContainsKey(sheetName)) {
                var sheet = m_mapData[sheetName] as SpreadSheetData<T>;
                return sheet.FindFirst(pred);
            }
            return null;
        }

        public T[] GetValues<T>() where T : class
        {
            string sheetName = typeof(T).Name;
            if (m_mapData.ContainsKey(sheetName)) {
                var sheet = m_mapData[sheetName] as SpreadSheetData<T>;
                // Builds a new array on each call; returns null, not an empty array, when T was
                // never loaded.
                return sheet.Values.ToArray();
            }
            return null;
        }
    }
}
