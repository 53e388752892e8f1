/*
 * Log subclass that also writes every message to log.txt. Each level override lets the base class
 * build the Message, then writes its time, level tag and text as one line and flushes at once, so
 * the file stays current even if the process stops abruptly.
 */
using System.IO;

namespace ns
{
    public class LogFile : Log
    {
        TextWriter textWriter;
        public LogFile()
        {
            // Opens log.txt relative to the working directory, replacing any earlier contents.
            textWriter = new StreamWriter("log.txt");
        }

        public static void Create()
        {
            // Stores a new LogFile in the inherited static instance field so that later logging
            // goes through this class.
            instance = new LogFile();
        } 

        public override Log.Message Trace(string message)
        {
            Log.Message m = base.Trace(message);
            // Each line has the form time - [TRACE] text; the other levels differ only in the tag.
            textWriter.WriteLine(m.time + " - [TRACE] " + m.text);

            textWriter.Flush();

            return m;
        }

        public override Log.Message Debug(string message)
        {
            Log.Message m = base.Debug(message);
            textWriter.WriteLine(m.time + " - [DEBUG] " + m.text);

            textWriter.Flush();

            return m;
        }
        
        public override Log.Message Info(string message)
        {
            Log.Message m = base.Info(message);
            textWriter.WriteLine(m.time + " - [INFO] " + m.text);

            textWriter.Flush();

            return m;
        }

        public override Log.Message Warn(string message)
        {
            Log.Message m = base.Warn(message);
            textWriter.WriteLine(m.time + " - [WARN] " + m.text);

            textWriter.Flush();

            return m;
        }

        public override Log.Message Error(string message)
        {
            Log.Message m = base.Error(message);
            textWriter.WriteLine(m.time + " - [ERROR] " + m.text);

            textWriter.Flush();

            return m;
        }

        public override Log.Message Fatal(string message)
        {
            Log.Message m = base.Fatal(message);
            textWriter.WriteLine(m.time + " - [FATAL] " + m.text);

            textWriter.Flush();

            return m;
        }

    }
}
