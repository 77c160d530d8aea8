//-----------------------------------------------------------------------------
// <summary>
//   This file describes the categories of logger log flags
// </summary>
//-----------------------------------------------------------------------------
namespace Hosting.Logger
{
    /// <summary>
    /// Indices of log flags
    /// </summary>
    /// <remarks>
    /// The category values are passed through to the logger DLL
    /// and must match the categories it expects.
    /// </remarks>
    internal enum LogFlagCategory
    {
        /// <summary>
        /// Log error flag index.
        /// </summary>
        LogError = 0,

        /// <summary>
        /// Log warning flag index.
        /// </summary>
        LogWarning,

        /// <summary>
        /// Log informational flag index.
        /// </summary>
        LogInfo,

        /// <summary>
        /// Log trace flag index.
        /// </summary>
        LogTrace,

        /// <summary>
        /// Log start/stop flag index.
        /// </summary>
        LogStartStop,

        /// <summary>
        /// Log entry/exit flag are index.
        /// </summary>
        LogEntryExit,

        /// <summary>
        /// Log thread start/stop trace flag index.
        /// </summary>
        LogThreadStartStop,

        /// <summary>
        /// Log SQL trace flag index.
        /// </summary>
        LogSql,

        /// <summary>
        /// Log connection flag index.
        /// </summary>
        /// <remarks>
        /// These flags are used to improve log ordering and
        /// formatting within the log. They are not designed to
        /// block logging however the logging service does honor
        /// the state. This is a main display log control.
        /// </remarks>
        LogConnection,

        /// <summary>
        /// Log constructor/destructor flag index.
        /// </summary>
        /// <remarks>
        /// These flags are used to improve log ordering and
        /// formatting within the log. They are not designed to
        /// block logging however the logging service does honor
        /// the state. This is a main display log control.
        /// </remarks>
        LogCtorDtor,

        /// <summary>
        /// Log reference count flag index.
        /// </summary>
        /// <remarks>
        /// These flags are used to improve log ordering and
        /// formatting within the log. They are not designed to
        /// block logging however the logging service does honor
        /// the state. This is a main display log control.
        /// </remarks>
        LogRefCount,

        /// <summary>
        /// Custom log flag index.
        /// </summary>
        /// <remarks>
        /// More than one custom flag may be registered, for up to 20.
        /// These flags are application specific.
        /// </remarks>
        Custom
    }
}
