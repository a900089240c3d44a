/*
 * Captures Unity log output in a bounded in-memory buffer and passes each entry to subscribers.
 * The constructor hooks OnDebugLog into Application.RegisterLogCallback and subscribes
 * addLogToQueue first, so every message that reaches onLogReceived is buffered. RegisterForLogs
 * and deregisterForLogs add and remove further handlers. Log, LogError and LogWarnning write
 * through Debug, and the entry comes back through the callback. getRecentLogs and getLogsAsString
 * read the buffer as copies or formatted text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace MelriRia

{
    public class LogManager
    {
        /// <summary>
        /// At most this many entries are kept; older ones are dropped first.
        /// </summary>
        public static readonly int MAX_NUMBER_OF_LOGS = 200;

        private List<LogData> logs = new List<LogData>();

		public static LogManager instance;

		/// <summary>
		/// Nothing in this class assigns it after initialization, so the Log methods take the Debug
		/// branch.
		/// </summary>
		private bool _enabled = true;

        private event Action<string, string, LogType> OnLogReceived
        {
            add { onLogReceived += value; }
            remove { onLogReceived -= value; }
        }
        private Action<string, string, LogType> onLogReceived;

        public static LogManager sharedManager
        {
            get
            {
                if (instance == null)
                {
                    instance = new LogManager();

                }
                return instance;
            }
        }

        private LogManager()
        {
            logs = new List<LogData>();
            Application.RegisterLogCallback(OnDebugLog);

            // onLogReceived is invoked without a null check, which relies on this handler staying
            // subscribed.
            this.onLogReceived += addLogToQueue;
        }

        public void RegisterForLogs(Action<string, string, LogType> action)
        {
            this.onLogReceived += action;
        }
        public void deregisterForLogs(Action<string, string, LogType> action)
        {
            this.onLogReceived -= action;
        }

        private void OnDebugLog(string message, string stack, LogType type)
        {
            onLogReceived(message, stack, type);
        }

        private void addLogToQueue(string message, string stack, LogType type)
        {
            this.logs.Add(new LogData(message, stack, type));
            // Example: the 201st entry makes the count 201, and RemoveAt(0) drops the oldest to
            // return to 200. Each removal shifts the whole list.
            if (this.logs.Count > MAX_NUMBER_OF_LOGS)
                this.logs.RemoveAt(0);
        }

        public List<LogData> getRecentLogs()
        {
            List<LogData> toReturn = new List<LogData>();
            for (int i = 0; i < logs.Count; i++)
            {
                // Each entry is copied, so callers can change the returned objects without
                // affecting the buffer.
                toReturn.Add(new LogData(logs[i]));
            }
            return toReturn;
        }

        public string getLogsAsString()
        {
            StringBuilder logsText = new StringBuilder();
            for (int i = 0; i < this.logs.Count; i++)
            {
                // Entries are numbered from 1 in buffer order, oldest first.
                printLog(logsText, logs[i], i + 1);
            }
            return logsText.ToString();
        }

        private void printLog(StringBuilder logsText, LogData log, int logNumber)
        {
            string text;
            // Stack traces are printed only for errors, exceptions and warnings; Log and Assert
            // entries omit them.
            if (log.type == LogType.Error || log.type == LogType.Exception || log.type == LogType.Warning)
                text = string.Format("log{0}:\nmessage:  {1}\nstack trace:\n{2}\nLog Type:  {3}\n\n", logNumber, log.message, log.stack, log.type.ToString());
            else
                text = string.Format("log{0}:\nmessage:  {1}\nLog Type:  {2}\n\n", logNumber, log.message, log.type.ToString());
            logsText.Append(text);
        }

        /// <summary>
        /// In the else branch the entry skips the Unity console and goes straight to subscribers
        /// with "N/A" as its stack, and a null message would throw in ToString.
        /// </summary>
        public void Log(object message)
        {
            if (_enabled)
            {
                Debug.Log(message);
            }
            else
            {
                onLogReceived(message.ToString(), "N/A", LogType.Log);
            }
        }
        public void LogError(object message)
        {
            if (_enabled)
            {
                Debug.LogError(message);
            }
            else
            {
                onLogReceived(message.ToString(), "N/A", LogType.Error);
            }
        }
        public void LogWarnning(object message)
        {
            if (_enabled)
            {
                Debug.LogWarning(message);
            }
            else
            {
                onLogReceived(message.ToString(), "N/A", LogType.Warning);
            }
        }

    }
}
