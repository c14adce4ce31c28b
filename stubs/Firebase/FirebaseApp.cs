// Stand-in for the Firebase Unity SDK core (Firebase.FirebaseApp) and its editor extension
// (Firebase.Unity.Editor.FirebaseEditorExtensions): the default app and its database url.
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

        internal string DatabaseUrl { get; set; }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl)
        {
            app.DatabaseUrl = databaseUrl;
        }
    }
}
