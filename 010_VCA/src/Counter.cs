/*
 * Named tally that starts at zero, goes up by one per Inc call and drops back to zero on Reset.
 */
using System;

namespace VCA
{
    public class Counter
    {
        private String m_name;
        /// <summary>
        /// Unsigned 64-bit, so the tally can never be negative.
        /// </summary>
        private UInt64 m_count;

        public Counter(String name)
        {
            m_name = name;
            m_count = 0;
        }

        public String Name
        {
            get { return (m_name); }
        }
        public UInt64 Count
        {
            get { return (m_count); }
        }

        public void Reset()
        {
            m_count = 0;
        }

        public void Inc()
        {
            m_count++;
        }
    }
}
