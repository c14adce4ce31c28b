namespace DorroNo.Cipher
{
    /// <summary>
    /// An int kept masked in memory; Value reads and writes it in the clear.
    /// </summary>
    public struct Int32x
    {
        private static int m_seed = System.Environment.TickCount;

        private int m_mask;
        private int m_masked;

        public int Value
        {
            get { return m_masked ^ m_mask; }
            set
            {
                m_mask = m_seed = m_seed * 1103515245 + 12345;
                m_masked = value ^ m_mask;
            }
        }

        public static implicit operator Int32x(int value)
        {
            return new Int32x { Value = value };
        }
    }
}
