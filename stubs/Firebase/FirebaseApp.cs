// Stand-in for the Firebase Unity SDK core (Firebase.FirebaseApp) and its editor extension
// (Firebase.Unity.Editor.FirebaseEditorExtensions): the default app; the database is local, so its
// url is not kept.
namespace Firebase
{
    public sealed class FirebaseApp
    {
        private static readonly FirebaseApp s_default = new FirebaseApp();

        private FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get { return s_default; }
        }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl)
        {
        }
    }
}
