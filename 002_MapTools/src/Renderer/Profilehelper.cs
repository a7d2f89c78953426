using System;
using System.Diagnostics;
using System.Text;

namespace Renderer
{
    /// <summary>
    /// Times each ProfileTypes section with its own Stopwatch. GenerateOutput writes the latest
    /// time of every section timed so far (a section still running shows its time until now).
    /// </summary>
    public static class Profilehelper
    {
        private static Stopwatch[] m_timers;
        private static string m_output = "";

        public static void Init()
        {
            m_timers = new Stopwatch[Enum.GetValues(typeof(ProfileTypes)).Length];
            m_output = "";
        }

        public static void StartTimer(ProfileTypes type)
        {
            if (m_timers[(int)type] == null)
            {
                m_timers[(int)type] = new Stopwatch();
            }
            m_timers[(int)type].Restart();
        }

        public static void EndTimer(ProfileTypes type)
        {
            m_timers[(int)type].Stop();
        }

        public static void GenerateOutput()
        {
            StringBuilder text = new StringBuilder();
            foreach (ProfileTypes type in Enum.GetValues(typeof(ProfileTypes)))
            {
                if (m_timers[(int)type] != null)
                {
                    text.AppendLine(type + ": " + m_timers[(int)type].Elapsed.TotalMilliseconds.ToString("0.00") + " ms");
                }
            }
            m_output = text.ToString();
        }

        public static string GetOutput()
        {
            return m_output;
        }
    }
}
