// Stand-in for the obfuscated key classes that Unity IAP generates into a project
// (UnityEngine.Purchasing.Security.GooglePlayTangle / AppleTangle): the stand-in store's signing key
// and an empty Apple root certificate.
using System.Text;

namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        private static readonly byte[] s_key = Encoding.UTF8.GetBytes("Unity IAP stand-in Google Play signing key");

        public static byte[] Data()
        {
            return (byte[])s_key.Clone();
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
