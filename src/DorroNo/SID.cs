using System.Threading;

namespace DorroNo
{
    /// <summary>
    /// A runtime id, unique within the run.
    /// </summary>
    public struct SID
    {
        private static long m_last;

        public long Value;

        public static SID Generate()
        {
            // Interlocked keeps ids from concurrent threads distinct. The first id is 1, so a
            // default SID with Value 0 matches no generated id until the counter wraps.
            return new SID { Value = Interlocked.Increment(ref m_last) };
        }

        public static bool operator ==(SID a, SID b)
        {
            return a.Value == b.Value;
        }

        public static bool operator !=(SID a, SID b)
        {
            return a.Value != b.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is SID && ((SID)obj).Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
