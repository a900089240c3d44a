/*
 * Holds one captured log entry: its message, stack trace and Unity LogType. The copy constructor
 * duplicates the fields, so the copies LogManager hands out are separate objects from its buffer.
 */
using UnityEngine;

namespace MelriRia
{
    public class LogData
    {
        public string message;
        public string stack;
        public LogType type;

        public LogData(string message, string stack, LogType type)
        {
            this.message = message;
            this.stack = stack;
            this.type = type;
        }

        public LogData(LogData other)
        {
            this.message = other.message;
            this.stack = other.stack;
            this.type = other.type;
        }
    }
}
