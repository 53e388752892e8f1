using System;

namespace ns
{
    /// <summary>
    /// Shared logger. Each level builds a Message with the current time and writes it to the
    /// console; LogFile replaces the instance to write a file as well.
    /// </summary>
    public class Log
    {
        protected static Log instance;

        public static Log Instance
        {
            get
            {
                if (instance == null)
                    instance = new Log();
                return instance;
            }
        }

        public class Message
        {
            public DateTime time;
            public string text;
        }

        protected Log.Message Write(string level, string text)
        {
            Log.Message m = new Log.Message();
            m.time = DateTime.Now;
            m.text = text;
            Console.WriteLine(m.time + " - [" + level + "] " + m.text);
            return m;
        }

        public virtual Log.Message Trace(string message) { return Write("TRACE", message); }
        public virtual Log.Message Debug(string message) { return Write("DEBUG", message); }
        public virtual Log.Message Info(string message) { return Write("INFO", message); }
        public virtual Log.Message Warn(string message) { return Write("WARN", message); }
        public virtual Log.Message Error(string message) { return Write("ERROR", message); }
        public virtual Log.Message Fatal(string message) { return Write("FATAL", message); }
    }
}
