using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using ALTEREL.XMLSettings;

namespace ALTEREL.LogHandler
{
    /// <summary>
    /// Uses:
    /// <para>Log System Activity.</para>
    /// </summary>
    /// <remarks>
    /// Assembly \ Module: LogHandler.dll
    /// </remarks>
    public class Log
	{

        /// <summary>
        /// Constructor for Class.
        /// </summary>
        /// <param name="Message">Message to be logged, as a string.</param>
        /// <param name="EventType">Type of event, as a string.</param>
        /// <param name="EventNumber">Event Number used for tracking and logging, an ODS only.</param>
        public Log(string Message, string EventType, int EventNumber)
        {

            /******************************
            * Handling of error messages. *
            ******************************/
            if (EventType == "error")
            {
                // The settings file is reread on every call, so each comparison below loads it
                // again; a level of "error" suppresses information messages and "information"
                // suppresses errors, only "all" passes both. Matching is case-sensitive and any
                // other EventType is ignored.
                if (this.CurrentLogLevel() == "error" || this.CurrentLogLevel() == "all")
                {
                    // Event log and file are checked independently, so a message can go to both,
                    // either or neither.
                    if (this.CheckEventLogLogging() == true)
                    {
                        this.NewEventLogEntry(Message, EventLogEntryType.Error, EventNumber);
                    }

                    if (this.CheckFileLogging() == true)
                    {
                        // The file entry uses the enum name, so the type appears as "Error" rather
                        // than the lowercase EventType passed in.
                        this.NewLogEntry(Message, Convert.ToString(System.Diagnostics.EventLogEntryType.Error), EventNumber);
                    }
                }
            }

            /************************************
            * Handling of information messages. *
            ************************************/
            if (EventType == "information")
            {
                // Each CurrentLogLevel call loads settings.xml again, so a missing node can show
                // the error box twice for one message.
                if (this.CurrentLogLevel() == "information" || this.CurrentLogLevel() == "all")
                {
                    if (this.CheckEventLogLogging() == true)
                    {
                        this.NewEventLogEntry(Message, EventLogEntryType.Information, EventNumber);
                    }

                    if (this.CheckFileLogging() == true)
                    {
                        this.NewLogEntry(Message, Convert.ToString(System.Diagnostics.EventLogEntryType.Information), EventNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Writes entry to log file (* .log *) text format.
        /// </summary>
        /// <param name="LogMessage">Log Message, as a string.</param>
        /// <param name="EventType">Type of event, as a string.</param>
        /// <param name="EventNumber">Event number used for tracking and logging, an ODS only.</param>
        public void NewLogEntry(string LogMessage, string EventType, int EventNumber)
        {
            // The log file sits in the application's startup folder and is shared by every Log
            // instance; entries are appended, never truncated.
            string strLogName = "ODS.log";
            string strAppPath = Application.StartupPath;
            string sLogName = strAppPath + "\\" + strLogName;

            if (!Directory.Exists(strAppPath))
            {
                Directory.CreateDirectory(strAppPath);
            }

            // Opening in append mode creates the file if absent; an exception here (locked file,
            // no write access) is not caught and escapes the constructor.
            StreamWriter sLog = new StreamWriter(sLogName, true);
            try
            {
                StringBuilder sbLog = new StringBuilder();

                // The timestamp uses local time and the current culture's format, so line layout
                // varies by machine settings.
                sbLog.Append(System.DateTime.Now.ToString());
                sbLog.Append(" - ");
                sbLog.Append(EventNumber);
                sbLog.Append(" - ");
                sbLog.Append(EventType);
                sbLog.Append(" : ");
                sbLog.Append(LogMessage);

                sLog.WriteLine(sbLog.ToString());
            }
            finally
            {
                // Closing in finally releases the file even when building or writing the line
                // throws, so the next call can reopen it.
                sLog.Close();
            }
        }

        /// <summary>
        /// Writes entry to Windows Event Log.
        /// </summary>
        /// <param name="LogMessage">Log Message, as a string.</param>
        /// <param name="EventType">Type of event, as an EventLogEntryType.</param>
        /// <param name="EventNumber">Event number used for tracking and logging, an ODS only.</param>
        public void NewEventLogEntry(String LogMessage, EventLogEntryType EventType, int EventNumber)
        {
            try
            {
                // Checking or creating an event source needs administrative rights, and a newly
                // created source may not be usable until registration completes; failures fall to
                // the catch below.
                if (!EventLog.SourceExists("ODS Service"))
                {
                    EventLog.CreateEventSource("ODS Service", "Application");
                }

                EventLog objEventLog = new EventLog();
                objEventLog.Source = "ODS Service";
                // Event number is passed as the entry's event ID.
                objEventLog.WriteEntry(LogMessage, EventType, EventNumber);
            }
            // Catch All Errors.
            catch (Exception err)
            {
                // Event log failures are reported with a message box rather than rethrown, so the
                // caller continues and file logging still runs.
                MessageBox.Show("Event Log Error: " + err.Message + " - Please check the Event Logging Service.");
            }
        }

        /// <summary>
        /// Checks settings for current log level from settings.xml.
        /// </summary>
        /// <returns>Value from setting as string.</returns>
        protected string CurrentLogLevel()
        {
            // Returns an empty string when the node cannot be read, which matches no level and so
            // disables all logging.
            string LogLevel = "";
            string settingsPath = "";

            settingsPath = Application.StartupPath;

            Settings MySettings = new Settings(settingsPath, "settings.xml");
            // LoadFile sits outside the try, so a missing or unreadable settings.xml is not caught
            // here.
            MySettings.LoadFile();

            try
            {
                /****************************
                * Check log level from file *
                ****************************/
                LogLevel = MySettings.LoadNode("//LogLevel");
            }
            catch
            {
                MessageBox.Show("Error: Could not find all required node settings in settings.xml information file for logs.\nPlease re-install the application.", "Critical Error");                
            }

            return LogLevel;
        }

        /// <summary>
        /// Checks settings from settings.xml if logging to Event Log is on or off.
        /// </summary>
        /// <returns>Boolean value from setting as a bool value.</returns>
        protected bool CheckEventLogLogging()
        {
            bool EventLogging = false;
            string settingsPath = "";

            settingsPath = Application.StartupPath;

            Settings MySettings = new Settings(settingsPath, "settings.xml");
            MySettings.LoadFile();

            try
            {
                /***********************************
                * Check if logging is turned on or *
                * off from settings.xml.           *
                ***********************************/
                EventLogging = Convert.ToBoolean(MySettings.LoadNode("//LogToEventLog"));
            }
            catch
            {
                MessageBox.Show("Error: Could not find all required node settings in settings.xml information file for logs.\nPlease re-install the application.", "Critical Error");  
            }

            return EventLogging;
        }


        /// <summary>
        /// Checks settings from settings.xml file if logging to file is on or off.
        /// </summary>
        /// <returns>Boolean value from setting as a bool value.</returns>
        protected bool CheckFileLogging()
        {
            bool LogFileLogging = false;
            string settingsPath = "";

            settingsPath = Application.StartupPath;

            Settings MySettings = new Settings(settingsPath, "settings.xml");
            MySettings.LoadFile();

            try
            {
                /***********************************
                * Check if logging is turned on or *
                * off from settings.xml.           *
                ***********************************/
                LogFileLogging = Convert.ToBoolean(MySettings.LoadNode("//LogToFile"));
            }
            catch
            {
                MessageBox.Show("Error: Could not find a required node settings in settings.xml information file for logs.\nPlease re-install the application.", "Critical Error");
            }

            return LogFileLogging;
        }
	}
}
