//-----------------------------------------------------------------------------
// <summary>
//   This file implements a console example of the ElleLixLogger class
// </summary>
//-----------------------------------------------------------------------------
namespace Hosting.Logger.Example
{
    using System;
    using System.Linq;

    /// <summary>
    /// Writes one message through every writer of a named logger, then prints its checks and counts.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Entry point.
        /// </summary>
        /// <param name="args">Logger name, format string and the format's arguments.</param>
        /// <returns>Zero on success, 1 when the arguments are missing.</returns>
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example.exe <logger name> <format> [argument ...]");
                return 1;
            }

            ElleLixLogger logger = ElleLixLogger.GetInstance(args[0]);
            string format = args[1];
            object[] formatArgs = args.Skip(2).ToArray<object>();
            string message = formatArgs.Length == 0 ? format : string.Format(format, formatArgs);

            logger.Error(format, formatArgs);
            logger.Warning(format, formatArgs);
            logger.Info(format, formatArgs);
            logger.Trace(format, formatArgs);
            logger.SQL(format, formatArgs);
            logger.StartStop(format, formatArgs);
            logger.ThreadStartStop(format, formatArgs);
            logger.Connection(message);
            logger.CtorDtor(message);
            logger.EntryExit(message);
            logger.RefCount(message);
            logger.Custom(logger.RegisterCustomFlag("EXAMPLE", 1), message);

            Console.WriteLine("IsLoaded: {0}", ElleLixLogger.IsLoaded);
            Console.WriteLine("IsErrorEnabled: {0}", logger.IsErrorEnabled);
            Console.WriteLine("IsWarnEnabled: {0}", logger.IsWarnEnabled);
            Console.WriteLine("IsInfoEnabled: {0}", logger.IsInfoEnabled);
            Console.WriteLine("IsTraceEnabled: {0}", logger.IsTraceEnabled);
            Console.WriteLine("ErrorCount: {0}", logger.ErrorCount);
            Console.WriteLine("WarningCount: {0}", logger.WarningCount);
            return 0;
        }
    }
}
