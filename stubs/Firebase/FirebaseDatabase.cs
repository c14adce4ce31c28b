// Stand-in for the Firebase Realtime Database (Firebase.Database): a local, empty database; a
// ValueChanged listener is raised once, on a later frame, with the value at its path (".info/connected"
// is true: the local database is always reachable; other paths hold nothing).
using System;
using StandIn.Sdk;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        private static readonly FirebaseDatabase s_default = new FirebaseDatabase();

        public static FirebaseDatabase DefaultInstance
        {
            get { return s_default; }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(path.Trim('/'));
        }

        internal object ValueAt(string path)
        {
            return path == ".info/connected" ? (object)true : null;
        }
    }

    public sealed class DatabaseReference
    {
        private readonly string m_path;

        internal DatabaseReference(string path)
        {
            m_path = path;
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                var snapshot = new DataSnapshot(FirebaseDatabase.DefaultInstance.ValueAt(m_path));
                SdkUpdater.NextFrame(() => value(this, new ValueChangedEventArgs(snapshot)));
            }
            remove
            {
            }
        }
    }

    public sealed class DataSnapshot
    {
        internal DataSnapshot(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public sealed class DatabaseError
    {
        public string Message { get; private set; }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; private set; }
        public DatabaseError DatabaseError { get; private set; }
    }
}
