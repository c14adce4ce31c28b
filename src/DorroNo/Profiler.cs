using System.Diagnostics;

namespace DorroNo
{
    /// <summary>
    /// Measures one named section and logs its elapsed time.
    /// </summary>
    public class Profiler
    {
        private readonly string m_name;
        private readonly Stopwatch m_watch;

        private Profiler(string name)
        {
            m_name = name;
            m_watch = Stopwatch.StartNew();
        }

        public static Profiler Start(string name)
        {
            return new Profiler(name);
        }

        public void StopAndReport()
        {
            m_watch.Stop();
            // The watch is stopped before logging, so calling this again logs the same total a
            // second time.
            Log.Trace("[Profiler] {0}: {1} ms", m_name, m_watch.Elapsed.TotalMilliseconds.ToString("0.00"));
        }
    }
}
