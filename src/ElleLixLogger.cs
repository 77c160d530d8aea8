//-----------------------------------------------------------------------------
// <summary>
//   This file implements the ElleLixLogger class
// </summary>
//-----------------------------------------------------------------------------
namespace Hosting.Logger
{
    using System;
    using System.Collections.Concurrent;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Security;
    using System.Security.Permissions;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32;

    /// <summary>
    /// Reference to .Net ElleLixLogger class
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ElleLixLogger
    {
        /// <summary>
        /// Lock for instance access (guards GlobalInstance and instances dictionary access).
        /// </summary>
        private static readonly object InstanceLock = new object();

        /// <summary>
        /// Map of .NET API instances that wrap unmanaged logger instances
        /// </summary>
        private static ConcurrentDictionary<string, ElleLixLogger> instances;

        /// <summary>
        /// The global logger instance handle, don't use this unless you NEED to.
        /// </summary>
        /// <remarks>
        /// If you need the ability to log without constructing the class that contains
        /// the logger use of this logger is useful. However you have no control over
        /// the way each client may use this logger and can adversly impact its behavior.
        /// Create specific loggers in your class instead and pass around the handle as required.
        /// The logger name for this instance with be "ElleLixLogger".
        /// </remarks>
        private static ElleLixLogger globalInstance;

        /// <summary>
        /// Device independent reference to LoggerDLL
        /// </summary>
        private int identity;

        /// <summary>
        /// Cached logger flags
        /// </summary>
        /// <remarks>
        /// Since results of IsXxxEnabled calls on core logger are very simple we can cache the values
        /// for the standard log flag indicators.
        /// </remarks>
        private readonly IntPtr[] logFlags = new IntPtr[NativeMethods.NumberOfLogFlags];

        /// <summary>
        /// Constructor initializes logging for this handle.
        /// </summary>
        /// <param name="loggerIdentity">CLI client name for logger registration.</param>
        private ElleLixLogger(string loggerIdentity)
        {
            // The boolean result of Initialize is discarded; callers learn about failure only
            // through identity staying zero, which turns every member into a no-op.
            this.Initialize(loggerIdentity);
        }

        /// <summary>
        /// Gets a value indicating whether logger has successfully loaded library.
        /// </summary>
        public static bool IsLoaded { get; private set; }

        /// <summary>
        /// Gets an instance of global logger object.
        /// </summary>
        public static ElleLixLogger GlobalInstance
        {
            get 
            {
                // GlobalInstance takes InstanceLock and then calls GetInstance, which takes it
                // again; this works only because Monitor locks are re-entrant on the same thread.
                lock (InstanceLock)
                {
                    if (globalInstance == null)
                    {
                        // The global logger is an ordinary dictionary entry under
                        // "ElleLixLogger", so GetInstance("ellelixlogger") from any caller
                        // returns this same object.
                        globalInstance = GetInstance("ElleLixLogger");
                    }

                    return globalInstance;
                }
            }
        }

        /// <summary>
        /// Gets the error count
        /// </summary>
        public int ErrorCount
        {
            get
            {
                // If logger does not exist, it is disabled
                if (this.identity == 0)
                {
                    return NativeMethods.LoggerNotInstantiated;                    
                }

                // Get stats for the entire log application not just for this logger
                int errorCount = 0;
                int warningCount = 0;
                long lastError = 0;
                long lastWarning = 0;

                // An empty host name is passed, so the counts cover the whole logging application
                // and not only this client; any result at or below zero is treated as failure.
                if (NativeMethods.GetLoggerStats(string.Empty, ref errorCount, ref lastError, ref warningCount, ref lastWarning) <= 0)
                {
                    // LoggerError and LoggerNotInstantiated are both -1, so a caller cannot tell a
                    // disabled logger from a failed stats read by this value alone.
                    return NativeMethods.LoggerError;
                }

                // Only the error count is returned; the warning count and the last error and
                // warning times are read and then dropped.
                return errorCount;
            }
        }

        /// <summary>
        /// Gets a value indicating whether error output is enabled.
        /// </summary>
        public bool IsErrorEnabled
        {
            get
            {
                if (this.identity == 0)
                {
                    return false;
                }

                // NoCheckBitFlags (zero) turns off the bit mask, so the result depends only on
                // whether the cached flag is checked; a flag left at IntPtr.Zero because LogStart
                // failed is passed through as is.
                return NativeMethods.LogFlagLog(this.identity, this.logFlags[(int)LogFlagCategory.LogError], NativeMethods.NoCheckBitFlags);
            }
        }

        /// <summary>
        /// Gets a value indicating whether informational output is enabled.
        /// </summary>
        public bool IsInfoEnabled
        {
            get
            {
                if (this.identity == 0)
                {
                    return false;
                }

                return NativeMethods.LogFlagLog(this.identity, this.logFlags[(int)LogFlagCategory.LogInfo], NativeMethods.NoCheckBitFlags);
            }
        }

        /// <summary>
        /// Gets a value indicating whether trace output is enabled.
        /// </summary>
        public bool IsTraceEnabled
        {
            get
            {
                if (this.identity == 0)
                {
                    return false;
                }

                return NativeMethods.LogFlagLog(this.identity, this.logFlags[(int)LogFlagCategory.LogTrace], NativeMethods.NoCheckBitFlags);
            }
        }

        /// <summary>
        /// Gets a value indicating whether warning output is enabled.
        /// </summary>
        public bool IsWarnEnabled
        {
            get
            {
                if (this.identity == 0)
                {
                    return false;
                }

                return NativeMethods.LogFlagLog(this.identity, this.logFlags[(int)LogFlagCategory.LogWarning], NativeMethods.NoCheckBitFlags);
            }
        }

        /// <summary>
        /// Gets the warning count
        /// </summary>
        public int WarningCount
        {
            get
            {
                // If logger does not exist, it is disabled
                if (this.identity == 0)
                {
                    return NativeMethods.LoggerNotInstantiated;
                }

                // Get stats for the entire log application not just for this logger
                int errorCount = 0;
                int warningCount = 0;
                long lastError = 0;
                long lastWarning = 0;

                // The same application-wide stats call as ErrorCount; each property makes its own
                // native call, so reading both counts can give values from two different moments.
                if (NativeMethods.GetLoggerStats(string.Empty, ref errorCount, ref lastError, ref warningCount, ref lastWarning) <= 0)
                {
                    return NativeMethods.LoggerError;
                }

                // Only the warning count is returned from the full stats read.
                return warningCount;
            }
        }

        /// <summary>
        /// Create or return the logger instance for this name.
        /// </summary>
        /// <param name="loggerIdentity">CLI client registered name.</param>
        /// <returns>ElleLixLogger instance.</returns>
        /// <remarks>
        /// If the named logger instance already exists then the existing instance
        /// is returned. If the instance does not exist a new logger will be created
        /// registered with the logger service. The logger identity is case-insensitive
        /// so instances created with this method are normalized to upper-case.
        /// </remarks>
        public static ElleLixLogger GetInstance(string loggerIdentity)
        {
            // Empty and whitespace-only names are rejected as well as null, yet the exception type
            // is ArgumentNullException in all three cases.
            if (string.IsNullOrWhiteSpace(loggerIdentity))
            {
                throw new ArgumentNullException("loggerIdentity");
            }

            ElleLixLogger logger;
            lock (InstanceLock)
            {
                // The dictionary is created lazily under the lock, so the first GetInstance call
                // from any thread creates it exactly once.
                if (instances == null)
                {
                    instances = new ConcurrentDictionary<string, ElleLixLogger>();
                }

                // Names are upper-cased with the invariant culture, so "Main" and "MAIN" share one
                // instance, and the key does not change with the current culture.
                string key = loggerIdentity.ToUpperInvariant();
                // The lookup and add both happen inside InstanceLock, so two threads asking for
                // the same name cannot each construct and register a native client; TryAdd
                // therefore cannot find the key already present here.
                if (!instances.TryGetValue(key, out logger))
                {
                    // The logger is built with the caller's original casing, so the name sent to
                    // SetIdentityName is not upper-cased even though the dictionary key is.
                    logger = new ElleLixLogger(loggerIdentity);
                    instances.TryAdd(key, logger);
                }
            }

            return logger;
        }

        /// <summary>
        /// Log a connection message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <remarks>
        /// This method uses the LogConnection log flag to control output. The
        /// flag text will be stripped and replaced by the message. If a Trace
        /// has already been started the trace will print before the output.
        /// </remarks>
        public void Connection(string message)
        {
            if (this.identity == 0)
            {
                return;
            }

            // The message is sent unformatted; unlike Error or Trace this method takes no
            // arguments, so braces in the text need no escaping.
            NativeMethods.InternalLogConnection(this.identity, message);
        }

        /// <summary>
        /// Log a constructor/destructor message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <remarks>
        /// This method uses the LogCtorDtor flag to control output. The
        /// flag text will be stripped and replaced by the message. If a Trace
        /// has already been started the trace will print before the output.
        /// </remarks>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Ctor", Justification = "Frivolous")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Dtor", Justification = "Frivolous")]
        public void CtorDtor(string message)
        {
            if (this.identity == 0)
            {
                return;
            }

            NativeMethods.InternalLogCtorDtor(this.identity, message);
        }

        /// <summary>
        /// Log a custom message.
        /// </summary>
        /// <param name="customLogHandle">Custom log flag.</param>
        /// <param name="message">The message.</param>
        /// <remarks>
        /// This method uses the specified custom flag to control output. The
        /// flag text will be stripped and replaced by the message. If a Trace
        /// has already been started the trace will print before the output.
        /// </remarks>
        public void Custom(IntPtr customLogHandle, string message)
        {
            if (this.identity == 0)
            {
                return;
            }

            // The handle is passed unchecked, so it must come from RegisterCustomFlag on a logger;
            // IntPtr.Zero from a disabled logger is passed through as is.
            NativeMethods.InternalLogCustom(this.identity, customLogHandle, message);
        }

        /// <summary>
        /// Log an entry/exit message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <remarks>
        /// This method uses the LogEntryExit flag to control output. The
        /// flag text will be stripped and replaced by the message. If a Trace
        /// has already been started the trace will print before the output.
        /// </remarks>
        public void EntryExit(string message)
        {
            if (this.identity == 0)
            {
                return;
            }

            NativeMethods.InternalLogEntryExit(this.identity, message);
        }

        /// <summary>
        /// Log an error message.
        /// </summary>
        /// <param name="format">This method uses formatted write style. This is the format string.</param>
        /// <param name="args">The message parameters.</param>
        /// <remarks>
        /// This method uses the LogError flag to control output. The
        /// message will be prefixed by 'ERROR!' if placed in the log.
        /// </remarks>
        public void Error(string format, params object[] args)
        {
            if (this.identity == 0)
            {
                return;
            }

            // String.Format runs only when arguments are present, so a message with no arguments
            // may contain literal braces; once arguments are given, a malformed format string
            // throws FormatException before anything is logged.
            string message = (args == null) || (args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
            NativeMethods.InternalLogError(this.identity, message);
        }

        /// <summary>
        /// Log an information message.
        /// </summary>
        /// <param name="format">This method uses formatted write style. This is the format string.</param>
        /// <param name="args">The message parameters.</param>
        /// <remarks>
        /// This method uses the LogInfo flag to control output. The
        /// message will be prefixed by 'INFO1'.
        /// </remarks>
        public void Info(string format, params object[] args)
        {
            if (this.identity == 0)
            {
                return;
            }

            // Same rule as Error: with no arguments the format text is logged verbatim, and with
            // arguments it is formatted with the current culture.
            string message = (args == null) || (args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
            NativeMethods.InternalLogInfo(this.identity, message);
        }

        /// <summary>
        /// Determine if a custom flag is checked.
        /// </summary>
        /// <param name="custom">The custom flag.</param>
        /// <param name="cookie">If the custom flag allows it we can mask out bits.</param>
        /// <returns>True if this custom flag is checked/enabled, false otherwise.</returns>
        /// <remarks>
        /// Custom flags have no context to the logger and are element based only.
        /// If the custom flag allows it the cookie can indicate that only a specific
        /// bit combination is required to test positive.
        /// </remarks>
        public bool IsCustomLogEnabled(IntPtr custom, int cookie)
        {
            if (this.identity == 0)
            {
                return false;
            }

            // The cookie is passed as the native bit mask; zero means any checked state tests
            // true, matching NoCheckBitFlags.
            return NativeMethods.LogFlagLog(this.identity, custom, cookie);
        }

        /// <summary>
        /// Log a reference count message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <remarks>
        /// This method uses the LogRefCount flag to control output. The
        /// flag text will be stripped and replaced by the message. If a Trace
        /// has already been started the trace will print.
        /// </remarks>
        public void RefCount(string message)
        {
            if (this.identity == 0)
            {
                return;
            }

            NativeMethods.InternalLogRefCount(this.identity, message);
        }

        /// <summary>
        /// Register a custom logging flag.
        /// </summary>
        /// <param name="customName">A custom log flag name.</param>
        /// <returns>Returns a handle to the flag.</returns>
        /// <remarks>
        /// You may only register an entry once (returns the existing
        /// handle if requested again). Only up to 20 custom flags may
        /// be registered. Name length is valid up to 1024 characters.
        /// Custom logging flags are always disabled by default.
        /// </remarks>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag", Justification = "Frivolous")]
        public IntPtr RegisterCustomFlag(string customName)
        {
            if (this.identity == 0)
            {
                return IntPtr.Zero;
            }

            // Always registers under the Custom category with the native default value; a disabled
            // logger returns IntPtr.Zero, which callers may later pass back to Custom or
            // IsCustomLogEnabled.
            return NativeMethods.RegisterLogFlag(this.identity, (int)LogFlagCategory.Custom, customName);
        }

        /// <summary>
        /// Register a custom logging flag.
        /// </summary>
        /// <param name="customName">A custom log flag name.</param>
        /// <param name="defaultValue">An initial default value.</param>
        /// <returns>Returns a handle to the flag.</returns>
        /// <remarks>
        /// You may only register an entry once (returns the existing
        /// handle if requested again). Only up to 20 custom flags may
        /// be registered. Name length is valid up to 1024 characters.
        /// </remarks>
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flag", Justification = "Reviewed")]
        public IntPtr RegisterCustomFlag(string customName, int defaultValue)
        {
            if (this.identity == 0)
            {
                return IntPtr.Zero;
            }

            // Same as the one-argument overload, but the native side also receives an initial
            // value for the flag.
            return NativeMethods.RegisterLogFlagEx(this.identity, (int)LogFlagCategory.Custom, customName, defaultValue);
        }

        /// <summary>
        /// Log a SQL response message.
        /// </summary>
        /// <param name="format">This method uses formatted write style. This is the format string.</param>
        /// <param name="args">The message parameters.</param>
        /// <remarks>
        /// This method uses the LogSQL flag to control output. The
        /// flag text will be stripped and replaced by the message. If a Trace
        /// has already been started the trace will print before the output.
        /// </remarks>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "SQL", Justification = "Frivolous")]
        public void SQL(string format, params object[] args)
        {
            if (this.identity == 0)
            {
                return;
            }

            // Formatting happens before the native call, so a FormatException here means nothing
            // reaches the log.
            string message = (args == null) || (args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
            NativeMethods.InternalLogSQL(this.identity, message);
        }

        /// <summary>
        /// Set the identity name for this client
        /// </summary>
        /// <param name="identityName">Identity name</param>
        /// <returns>True on success</returns>
        public bool SetIdentityName(string identityName)
        {
            if (this.identity == 0)
            {
                return false;
            }

            // Returns false both for a disabled logger and for a native failure; a name set here
            // replaces the one given at construction.
            return NativeMethods.SetIdentityName(this.identity, identityName) != 0;
        }

        /// <summary>
        /// Log a start/stop message.
        /// </summary>
        /// <param name="format">This method uses formatted write style. This is the format string.</param>
        /// <param name="args">The message parameters.</param>
        /// <remarks>
        /// This method uses the LogStartStop flag to control output. The
        /// flag text will be stripped and replaced by the message. If a Trace
        /// has already been started the trace will print before the output.
        /// </remarks>
        public void StartStop(string format, params object[] args)
        {
            if (this.identity == 0)
            {
                return;
            }

            // Same rule as the other formatted writers: with no arguments the format text is
            // logged verbatim.
            string message = (args == null) || (args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
            NativeMethods.InternalLogStartStop(this.identity, message);
        }

        /// <summary>
        /// Log a thread start/stop message.
        /// </summary>
        /// <param name="format">This method uses formatted write style. This is the format string.</param>
        /// <param name="args">The message parameters.</param>
        /// <remarks>
        /// This method uses the LogThreadStartStop flag to control output. The
        /// flag text will be stripped and replaced by formatted message. If a Trace
        /// has already been started the trace will print before the output. A thread
        /// id will also be added to the output.
        /// </remarks>
        public void ThreadStartStop(string format, params object[] args)
        {
            if (this.identity == 0)
            {
                return;
            }

            // Same formatting rule as the other writers; the thread id is added on the native
            // side, not here.
            string message = (args == null) || (args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
            NativeMethods.InternalLogThreadStartStop(this.identity, message);
        }

        /// <summary>
        /// Log a trace message.
        /// </summary>
        /// <param name="format">This method uses formatted write style. This is the format string.</param>
        /// <param name="args">The message parameters.</param>
        /// <remarks>
        /// This method uses the LogTrace flag to control output. The
        /// message will be prefixed by 'TRACE1'. A thread id will also
        /// be added to the output.
        /// </remarks>
        public void Trace(string format, params object[] args)
        {
            if (this.identity == 0)
            {
                return;
            }

            // Same formatting rule as the other writers; the thread id is added on the native
            // side, not here.
            string message = (args == null) || (args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
            NativeMethods.InternalLogTrace(this.identity, message);
        }

        /// <summary>
        /// Log a warning message.
        /// </summary>
        /// <param name="format">This method uses formatted write style. This is the format string.</param>
        /// <param name="args">The message parameters.</param>
        /// <remarks>
        /// This method uses the LogWarning flag to control output. The
        /// message will be prefixed by 'WARNING!' if placed in the log.
        /// </remarks>
        public void Warning(string format, params object[] args)
        {
            if (this.identity == 0)
            {
                return;
            }

            // Same formatting rule as the other writers; a null format with no arguments reaches
            // the native call as null.
            string message = (args == null) || (args.Length == 0) ? format : string.Format(CultureInfo.CurrentCulture, format, args);
            NativeMethods.InternalLogWarning(this.identity, message);
        }

        /// <summary>
        /// This is a static method that will initialize the logger DLL on the first instance
        /// regardless of the way in which it is used (global, statically, explicitly).
        /// </summary>
        /// <returns>True on success, false on failure.</returns>
        /// <remarks>
        /// Called from Initialize, this method will load the logger DLL from the
        /// install path found in the registry. In the case of error this method will return false.
        /// </remarks>
        [SuppressMessage("Microsoft.Security", "CA2106:SecureAsserts", Justification = "Reviewed")]
        private static bool InitLoggerDll()
        {
            if (IsLoaded)
            {
                return true;
            }

            IntPtr loggerDLL = IntPtr.Zero;

            // Access to standard install path for this DLL only.
            new RegistryPermission(RegistryPermissionAccess.Read, @"HKEY_LOCAL_MACHINE\Software\ElleLix\Framework\Logger").Assert();
            try
            {
                // The key is disposed when this block ends, so no registry handle outlives this
                // method, whether the load succeeds, fails or is retried on the next logger.
                using (RegistryKey hKey = Registry.LocalMachine.OpenSubKey(@"Software\ElleLix\Framework\Logger", false))
                {
                    if (hKey != null)
                    {
                        // A missing InstallPath value yields the empty default, which the next check
                        // turns into "not loaded" rather than combining an empty directory with the
                        // DLL name.
                        string strLoggerDLLPath = Convert.ToString(hKey.GetValue("InstallPath", string.Empty), CultureInfo.InvariantCulture);
                        if (!string.IsNullOrEmpty(strLoggerDLLPath))
                        {
                            // LoadLibraryW is called with the full install path so that the later
                            // DllImport calls on LoggerDLL.dll bind to this already loaded module
                            // instead of searching the default DLL paths; if it fails, no native
                            // logger entry point is called by Initialize.
                            loggerDLL = NativeMethods.LoadLibraryW(Path.Combine(strLoggerDLLPath, "LoggerDll.dll"));
                        }
                    }
                }
            }
            finally 
            {                
                // RevertAssert runs in finally so the registry read assertion never outlives this
                // method, even when OpenSubKey or GetValue throws.
                CodeAccessPermission.RevertAssert();
            }

            // IsLoaded is set only from the LoadLibraryW result, so a missing registry key, an
            // empty InstallPath or a failed load all leave it false and the next logger
            // construction retries the registry lookup and load.
            IsLoaded = loggerDLL != IntPtr.Zero;
            return IsLoaded;
        }

        /// <summary>
        /// Initialize logger object, loading the logger DLL first if required.
        /// </summary>
        /// <param name="loggerName">The name of this logger client.</param>
        /// <remarks>
        /// The act of constructing an object of this class performs a blocking registration with
        /// the logger service. If the service is running the result is immediate and the object
        /// will have the properties of the logger DLL service. Note that failure here does not imply
        /// that logging won't work, query the identity of the object (non-zero means success).
        /// </remarks>
        private bool Initialize(string loggerName)
        {
            // Library loading happens before registration because RegisterLoggerClient lives in
            // the DLL located through the registry.
            if (!InitLoggerDll())
            {
                return false;
            }

            int id = 0;
            int result = NativeMethods.RegisterLoggerClient(ref id);
            // The identity is stored even when registration reports failure; every public member
            // treats identity zero as "disabled" and returns early, so this field is the single
            // switch between live and no-op behavior.
            this.identity = id;

            // Either a zero result or a zero identity counts as failure; the object is still
            // returned by GetInstance and simply logs nothing.
            if ((result == 0) || (this.identity == 0))
            {
                return false;
            }

            // set the identity name for the Logger service so that maintenance and admin can use it
            if (NativeMethods.SetIdentityName(this.identity, loggerName) == 0)
            {
                // This fails if the Logger (MessageService) DLL is not loaded on the system.
                System.Diagnostics.Trace.TraceWarning("Unable to SetIdentityName.");
            }

            // start the Service Logs. if not this client will not be logging to the service even though
            // it is still registered.
            if (NativeMethods.LogStart(this.identity) > 0)
            {
                // Flag handles are cached only when LogStart succeeds; otherwise every slot stays
                // IntPtr.Zero and the IsXxxEnabled properties pass a zero handle to LogFlagLog.
                for (int index = 0; index < this.logFlags.Length; ++index)
                {
                    // The loop index is passed straight to GetLogFlag, so slot order must follow
                    // LogFlagCategory: with NumberOfLogFlags at 11, indices 0 through 10 cover
                    // LogError through LogRefCount, and Custom (11) is never cached.
                    this.logFlags[index] = NativeMethods.GetLogFlag(this.identity, index);
                }
            }

            return true;
        }

        /// <summary>
        /// Deinitialize the logger, unregister logger client.
        /// </summary>
        /// <remarks>
        /// Since the object has no physical reference for all purposes the logging
        /// client lifetime is the lifetime of this class instance. The DLL is the
        /// same lifetime meaning that if any client in the process with the LoggerDLL
        /// loaded unregisters after deciding the client we may be surprised that
        /// logging stops.
        /// </remarks>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Frivolous")]
        private void UnInitialize()
        {
            if (this.identity == 0)
            {
                return;
            }

            // Unregister if it still exists yet
            if (NativeMethods.UnregisterLoggerClient(this.identity) == 0)
            {
                // The way we refcount and layer this means this could fail in an
                // unexpected way.
                System.Diagnostics.Trace.TraceWarning("Unable to unregister logger.");
            }

            // Clearing the identity makes a second UnInitialize call, and every later log call on
            // this object, return early; the native DLL stays loaded and IsLoaded stays true.
            this.identity = 0;
        }
    }
}
