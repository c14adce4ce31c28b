namespace DorroNo.Cipher
{
    /// <summary>
    /// A long kept masked in memory; Value reads and writes it in the clear.
    /// </summary>
    public struct Int64x
    {
        private static long m_seed = System.Environment.TickCount64;

        private long m_mask;
        private long m_masked;

        public long Value
        {
            get { return m_masked ^ m_mask; }
            set
            {
                m_mask = m_seed = m_seed * 6364136223846793005L + 1442695040888963407L;
                m_masked = value ^ m_mask;
            }
        }

        public static explicit operator Int64x(long value)
        {
            return new Int64x { Value = value };
        }
    }
}
