//-----------------------------------------------------------------------------
// <summary>
//   This file describes the Ellelix logger dll's unmanaged interfaces
// </summary>
//-----------------------------------------------------------------------------
namespace Hosting.Logger
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// Internal Logger DLL native interop wrappers used internally.
    /// </summary>
    /// <remarks>
    /// This class is not exposed separately from ElleLixLogger but methods contained here are used internally. Except for
    /// registration interfaces all handles passed to these methods are device independent.
    /// This class acts as documentation for unmanaged interface sets.
    /// </remarks>
    internal static class NativeMethods
    {
        /// <summary>
        /// Load a library; use this to load the library and reduce EntryPoint search time, or to check for DLL validity
        /// </summary>
        /// <param name="fileModule">DLL name to load</param>
        /// <returns>Library handle or zero handle on failure.</returns>
        /// <remarks>
        /// Loading the logger DLL from its install path up front lets the later
        /// imports resolve against the already loaded module.
        /// </remarks>
        [DllImport("kernel32", EntryPoint = "LoadLibraryW")]
        internal static extern IntPtr LoadLibraryW([MarshalAs(UnmanagedType.LPWStr)] string fileModule);

        /// <summary>
        /// DLL name to be loaded;
        /// </summary>
        internal const string LoggerLibrary = "LoggerDLL.dll";

        /// <summary>
        /// Value returned by counters when the logger is not instantiated.
        /// </summary>
        internal const int LoggerNotInstantiated = -1;

        /// <summary>
        /// Value returned by counters when the logger statistics cannot be read.
        /// </summary>
        internal const int LoggerError = -1;

        /// <summary>
        /// Flag value that disables the bit check on a log flag test.
        /// </summary>
        internal const int NoCheckBitFlags = 0;

        /// <summary>
        /// Number of standard log flags cached per logger.
        /// </summary>
        internal const int NumberOfLogFlags = 11;

        #region Registration Interfaces

        /// <summary>
        /// Register this process as a logger client.
        /// </summary>
        /// <param name="hIdentity">The Outputid</param>
        /// <returns>0 on failure, non-zero otherwise.</returns>
        [DllImport(LoggerLibrary, EntryPoint = "REGISTERLOGGERCLIENT", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern int RegisterLoggerClient(ref int hIdentity);

        /// <summary>
        /// UnRegister as a logger client
        /// </summary>
        /// <param name="hIdentity">The Outputid</param>
        /// <returns>Zero on failure</returns>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Frivolous")]
        [DllImport(LoggerLibrary, EntryPoint = "UNREGISTERLOGGERCLIENT", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern int UnregisterLoggerClient(int hIdentity);

        /// <summary>
        /// Sets identity name for logger client
        /// </summary>
        /// <param name="hIdentity">The OutputId</param>
        /// <param name="strIdentity">The identity.</param>
        /// <returns>0 on failure, non-zero otherwise.</returns>
        [DllImport(LoggerLibrary, EntryPoint = "SETIDENTITYNAME", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern int SetIdentityName(int hIdentity, string strIdentity);

        #endregion

        #region Log Interfaces

        /// <summary>
        /// Log an error message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGERROR", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogError(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a warning message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGWARNING", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogWarning(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log an informational message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGINFO", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogInfo(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a trace message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGTRACE", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogTrace(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a start/stop message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGSTARTSTOP", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogStartStop(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log an entry/exit message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGENTRYEXIT", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogEntryExit(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a thread start/stop message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGTHREADSTARTSTOP", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogThreadStartStop(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a SQL response message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGSQL", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogSQL(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a connection message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGCONNECTION", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogConnection(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a constructor/destructor message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGCTORDTOR", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogCtorDtor(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        /// <summary>
        /// Log a reference count message in the log if the flag is enabled.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGREFCOUNT", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogRefCount(int hIdentity, [MarshalAs(UnmanagedType.LPWStr)] string message);

        #endregion

        #region Custom Flag Interfaces
        /// <summary>
        /// Register a custom flag.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="nCustomFlag">Type of custom flag (we only differentiate custom, only use this value)</param>
        /// <param name="strFlag">Debug flag name</param>
        /// <returns>
        /// Unique handle, cast to device handle for type safety or zero on error.
        /// </returns>
        [DllImport(LoggerLibrary, EntryPoint = "REGISTERLOGFLAG", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern IntPtr RegisterLogFlag(int hIdentity, int nCustomFlag, [MarshalAs(UnmanagedType.LPWStr)] string strFlag);

        /// <summary>
        /// Register a custom flag setting a default value.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="logFlagCategory">Type of custom flag</param>
        /// <param name="strFlag">Custom flag name (max 1024 chars)</param>
        /// <param name="nDefaultVal">Custom flag default value</param>
        /// <returns>
        /// Unique handle, cast to device handle for type safety or zero on error.
        /// </returns>
        [DllImport(LoggerLibrary, EntryPoint = "REGISTERLOGFLAGEX", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern IntPtr RegisterLogFlagEx(int hIdentity, int logFlagCategory, [MarshalAs(UnmanagedType.LPWStr)] string strFlag, int nDefaultVal);

        /// <summary>
        /// Output a custom log message, flag must be registered.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="customFlag">Custom log flag returned from RegisterLogFlagEx</param>
        /// <param name="message">Complete message to place in the log</param>
        [DllImport(LoggerLibrary, EntryPoint = "LOGCUSTOM2", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern void InternalLogCustom(int hIdentity, IntPtr customFlag, [MarshalAs(UnmanagedType.LPWStr)] string message);
        #endregion

        #region Method Interfaces

        /// <summary>
        /// Gets the loggers statistics.
        /// </summary>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="errorCount">The error count.</param>
        /// <param name="ftLastError">The ft last error.</param>
        /// <param name="warningCount">The warning count.</param>
        /// <param name="ftLastWarning">The ft last warning.</param>
        /// <returns>>0 on success, &lt;= 0 on error.</returns>
        [DllImport(LoggerLibrary, EntryPoint = "GETLOGGERSTATS", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern int GetLoggerStats([MarshalAs(UnmanagedType.LPWStr)] string hostName, ref int errorCount, ref long ftLastError, ref int warningCount, ref long ftLastWarning);

        /// <summary>
        /// Get a logger flag (by flag).
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="nFlag">The flag to get (standard or custom flag encoding)</param>
        /// <returns>Unique flag handle, cast to device handle for type safety or zero on error.</returns>
        [DllImport(LoggerLibrary, EntryPoint = "GETLOGFLAG", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern IntPtr GetLogFlag(int hIdentity, int nFlag);

        /// <summary>
        /// Test a log flag to see if it is checked.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <param name="logFlag">The previously retrieved device flag</param>
        /// <param name="nFlag">Optional log flag value must have bits set here to test true, zero ignored (no change in behavior).</param>
        /// <returns>True if the flag is checked, false on error or if the flag is unchecked</returns>
        [return: MarshalAs(UnmanagedType.I1)]
        [DllImport(LoggerLibrary, EntryPoint = "LOGFLAGLOG", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern bool LogFlagLog(int hIdentity, IntPtr logFlag, int nFlag);

        /// <summary>
        /// Register with the logger server and start logging, irrespective of whether already registered or not.
        /// </summary>
        /// <param name="hIdentity">Logger output id</param>
        /// <returns>Non-zero on success, zero on error</returns>
        [DllImport(LoggerLibrary, EntryPoint = "LOGSTART", CharSet = CharSet.Unicode, ExactSpelling = true)]
        internal static extern int LogStart(int hIdentity);
        #endregion
    }
}
