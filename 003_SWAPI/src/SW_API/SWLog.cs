/*
 * SWLog wraps one NLog logger by name and forwards each level call to it. SWLogger is a static
 * facade over a lazily created "SWAPI" logger. It also has helpers that change NLog's loaded
 * configuration: redirecting the file target, disposing targets, and attaching a rich-text log
 * window. Those helpers read NLog.LogManager.Configuration, so a configuration containing a
 * "fileLog" FileTarget must already be loaded.
 */
using System;
using System.Linq;
using NLog;


namespace SW_API
{
    public class SWLog
    {
        internal Logger Log { get; private set; }

        public SWLog(string logName)
        {
            Log = NLog.LogManager.GetLogger(logName);
        }

        public void Info(string message)
        {
            Log.Info(message);
        }
        /// <summary>
        /// NLog calls the delegate only when Info is enabled, so the cost of building the message
        /// is skipped otherwise.
        /// </summary>
        public void Info(Func<string> logFunction)
        {
            Log.Info(new LogMessageGenerator(logFunction));
        }
        /// <summary>
        /// The message is an NLog format string filled from args.
        /// </summary>
        public void Info(string message, params object[] args)
        {
            Log.Info(message, args);
        }
        public void Debug(string message)
        {
            Log.Debug(message);
        }
        public void Error(string message)
        {
            Log.Error(message);
        }
        public void Error(Exception e, string message)
        {
            Log.Error(e, message);
        }
        public void Error(string message, params object[] args)
        {
            Log.Error(message, args);

        }
        public void Warn(string message)
        {
            Log.Warn(message);
        }
        public void Warn(string format, params object[] args)
        {
            Log.Warn(format, args);
        }
        public void Trace(string message)
        {
            Log.Trace(message);
        }
    }

    public static class SWLogger
    {
        /// <summary>
        /// Created on the first read of Instance, or replaced through its setter.
        /// </summary>
        private static SWLog _instance;
        /// <summary>
        /// Every failure, including the two thrown here, is caught and rethrown as an
        /// SWAPIException with the path appended. Because SWAPIException logs in its constructor,
        /// such a failure is logged twice.
        /// </summary>
        public static void setLogLocation(string path)
        {
            try
            {
                var logTargetBase = NLog.LogManager.Configuration.FindTargetByName("fileLog");
                if (logTargetBase == null)
                {
                    throw new SWAPIException("Failed to retrieve fileLog from configuration!");
                }
                var logTarget = logTargetBase as NLog.Targets.FileTarget;
                if (logTarget == null)
                {
                    throw new SWAPIException("Retrieved fileLog is not of type FileTarget");
                }
                // FileName is an NLog layout, so the path string may contain layout renderers.
                logTarget.FileName = path;
            }
            catch (Exception e)
            {
                throw new SWAPIException(ExceptionEx.FunctionFailedError + " " + path, e);
            }
        }

        /// <summary>
        /// Disposes the UI target if there is one, then the file target. Unlike setLogLocation, its
        /// errors are thrown directly without being wrapped. The targets stay registered in the
        /// configuration.
        /// </summary>
        public static void cleanLogs()
        {
            var uiLog = NLog.LogManager.Configuration.FindTargetByName("logUI") as NLog.Windows.Forms.RichTextBoxTarget;
            if (uiLog != null)
            {
                uiLog.Dispose();
            }
            var logTargetBase = NLog.LogManager.Configuration.FindTargetByName("fileLog");
            if (logTargetBase == null)
            {
                throw new SWAPIException("Failed to retrieve fileLog from configuration!");
            }
            var logTarget = logTargetBase as NLog.Targets.FileTarget;
            if (logTarget == null)
            {
                throw new SWAPIException("Retrieved fileLog is not of type FileTarget");
            }
            logTarget.Dispose();
        }

        public static void showLogForm(System.Windows.Forms.Form parentForm)
        {
            var uiLog = NLog.LogManager.Configuration.FindTargetByName("logUI") as NLog.Windows.Forms.RichTextBoxTarget;
            if (uiLog != null)
            {
                // The existing "logUI" target is removed first, so repeated calls do not register
                // it twice.
                NLog.LogManager.Configuration.RemoveTarget("logUI");
            }

            var logTarget = new NLog.Windows.Forms.RichTextBoxTarget();
            logTarget.ToolWindow = true;
            logTarget.Name = "logUI";
            logTarget.AutoScroll = true;
            logTarget.ControlName = "String";
            logTarget.FormName = "String";
            logTarget.Width = 640;
            logTarget.Height = 480;
            logTarget.ShowMinimized = false;
            // The log window is attached to the given form.
            logTarget.TargetForm = parentForm;
            logTarget.UseDefaultRowColoringRules = true;

            NLog.LogManager.Configuration.AddTarget(logTarget);
            // Routes every level from the logger named "SWAPI", the name Instance uses, to the new
            // window.
            NLog.LogManager.Configuration.AddRuleForAllLevels("logUI", "SWAPI");
            // Needed so loggers that already exist pick up the new rule.
            NLog.LogManager.ReconfigExistingLoggers();
        }
        public static SWLog Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SWLog("SWAPI");
                }
                return _instance;
            }
            // Assigning null makes the next read create a fresh "SWAPI" logger.
            set
            {
                _instance = value;
            }
        }
        /// <summary>
        /// These static methods all forward to Instance, which creates it if needed.
        /// </summary>
        public static void Info(string message)
        {
            Instance.Info(message);
        }
        public static void Info(Func<string> logFunction)
        {
            Instance.Info(logFunction);
        }
        public static void Info(string message, params object[] args)
        {
            Instance.Info(message, args);
        }
        public static void Debug(string message)
        {
            Instance.Debug(message);
        }
        public static void Error(string message)
        {
            Instance.Error(message);
        }
        public static void Error(Exception e, string message)
        {
            Instance.Error(e, message);
        }
        public static void Error(string message, params object[] args)
        {
            Instance.Error(message, args);

        }
        public static void Warn(string message)
        {
            Instance.Warn(message);
        }
        public static void Warn(string format, params object[] args)
        {
            Instance.Warn(format, args);
        }
        public static void Trace(string message)
        {
            Instance.Trace(message);
        }
    }
}
