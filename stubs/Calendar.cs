// Stand-in for the Java Calendar of the phone's library: milliseconds into date and time
// fields, numbered 1 year, 2 month (1..12), 3 day, 4 hour, 5 minute, 6 second, 7 millisecond.
using System;

namespace com.nttdocomo.util
{
    public class Calendar
    {
        DateTime m_dt = new DateTime(1970, 1, 1);

        public static Calendar getInstance() { return new Calendar(); }

        public void setTimeInMillis(long t) { m_dt = new DateTime(1970, 1, 1).AddMilliseconds(t); }

        public int get(int n)
        {
            switch (n)
            {
                case 1: return m_dt.Year;
                case 2: return m_dt.Month;
                case 3: return m_dt.Day;
                case 4: return m_dt.Hour;
                case 5: return m_dt.Minute;
                case 6: return m_dt.Second;
                case 7: return m_dt.Millisecond;
            }
            return 0;
        }
    }
}
