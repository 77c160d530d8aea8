//-----------------------------------------------------------------------------
// <summary>
//   This file tests the jobs of the ElleLixLogger class over the logger stand-in
// </summary>
//-----------------------------------------------------------------------------
namespace Hosting.Logger.Tests
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// One test a job of ElleLixLogger; they share the process's log, counts and environment,
    /// so they stay in one class and run one after another.
    /// </summary>
    public class ElleLixLoggerTests
    {
        /// <summary>
        /// The log file that the stand-in appends to.
        /// </summary>
        private static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logger.log");

        /// <summary>
        /// Initializes static members of the <see cref="ElleLixLoggerTests"/> class.
        /// </summary>
        static ElleLixLoggerTests()
        {
            File.Delete(LogPath);
            Environment.SetEnvironmentVariable("LOGGER_LOG", LogPath);
        }

        /// <summary>
        /// The same name in any casing gives one instance; a missing name throws.
        /// </summary>
        [Fact]
        public void GetInstanceGivesOneInstancePerName()
        {
            Assert.Same(ElleLixLogger.GetInstance("Jobs"), ElleLixLogger.GetInstance("JOBS"));
            Assert.Same(ElleLixLogger.GlobalInstance, ElleLixLogger.GetInstance("ellelixlogger"));
            Assert.True(ElleLixLogger.IsLoaded);
            Assert.Throws<ArgumentNullException>(() => ElleLixLogger.GetInstance(null));
            Assert.Throws<ArgumentNullException>(() => ElleLixLogger.GetInstance(string.Empty));
            Assert.Throws<ArgumentNullException>(() => ElleLixLogger.GetInstance(" \t"));
        }

        /// <summary>
        /// Where the logger is not installed (no registry key), every member does nothing.
        /// </summary>
        [Fact]
        public void NothingHappensWhereTheLoggerIsNotInstalled()
        {
            string emptyRegistry = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "empty-registry");
            string registry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            Directory.CreateDirectory(emptyRegistry);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", emptyRegistry);
            AppDomain domain = AppDomain.CreateDomain("NotInstalled", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(UseAbsentLogger);
                Assert.Equal("False -1 -1 False False False False False 0 False []", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            }
        }

        /// <summary>
        /// Each writer puts its message under its tag while its flag is on, and nothing while it is off.
        /// </summary>
        [Fact]
        public void WritersLogUnderTheirTagsWhileTheirFlagIsOn()
        {
            string log = Written(() => WriteAll(ElleLixLogger.GetInstance("Writers")));
            Assert.Equal(
                "Writers ERROR! error 1\nWriters WARNING! warning 2\nWriters INFO1 info {0}\n" +
                "Writers TRACE1 [thread] trace 4\nWriters SQL sql 5\nWriters STARTSTOP startstop 6\n" +
                "Writers THREADSTARTSTOP [thread] thread 7\nWriters CONNECTION connection {0}\n" +
                "Writers CTORDTOR ctordtor\nWriters ENTRYEXIT entryexit\nWriters REFCOUNT refcount\n",
                Regex.Replace(log, @"\[thread \d+\]", "[thread]"));

            ElleLixLogger off = Started("WritersOff", "0");
            Assert.Empty(Written(() => WriteAll(off)));
        }

        /// <summary>
        /// The IsXxxEnabled checks follow the flags that the service turned on.
        /// </summary>
        [Fact]
        public void ChecksFollowTheFlags()
        {
            ElleLixLogger logger = Started("Checks", "5");
            Assert.True(logger.IsErrorEnabled);
            Assert.False(logger.IsWarnEnabled);
            Assert.True(logger.IsInfoEnabled);
            Assert.False(logger.IsTraceEnabled);
        }

        /// <summary>
        /// A custom flag is off unless registered with a value, whose bits the cookie tests.
        /// </summary>
        [Fact]
        public void CustomFlagsWriteAndTestByTheirValue()
        {
            ElleLixLogger logger = ElleLixLogger.GetInstance("Custom");
            IntPtr off = logger.RegisterCustomFlag("QUIET");
            IntPtr five = logger.RegisterCustomFlag("FIVE", 5);
            Assert.Equal("Custom FIVE on\n", Written(() =>
            {
                logger.Custom(off, "off");
                logger.Custom(five, "on");
            }));
            Assert.False(logger.IsCustomLogEnabled(off, 0));
            Assert.True(logger.IsCustomLogEnabled(five, 4));
            Assert.False(logger.IsCustomLogEnabled(five, 2));
        }

        /// <summary>
        /// The counts rise by the errors and warnings written.
        /// </summary>
        [Fact]
        public void CountsRiseByTheErrorsAndWarningsWritten()
        {
            ElleLixLogger logger = ElleLixLogger.GetInstance("Counts");
            int errors = logger.ErrorCount;
            int warnings = logger.WarningCount;
            logger.Error("one");
            logger.Error("two");
            logger.Warning("three");
            Assert.Equal(errors + 2, logger.ErrorCount);
            Assert.Equal(warnings + 1, logger.WarningCount);
        }

        /// <summary>
        /// Lines written after SetIdentityName carry the new name.
        /// </summary>
        [Fact]
        public void SetIdentityNameRenamesTheLines()
        {
            ElleLixLogger logger = ElleLixLogger.GetInstance("Before");
            Assert.True(logger.SetIdentityName("After"));
            Assert.Equal("After ERROR! renamed\n", Written(() => logger.Error("renamed")));
        }

        /// <summary>
        /// Uses every member of a logger in a domain that finds no registry key; stores what they give.
        /// </summary>
        private static void UseAbsentLogger()
        {
            ElleLixLogger logger = ElleLixLogger.GetInstance("Absent");
            IntPtr custom = logger.RegisterCustomFlag("ABSENT", 1);
            string log = Written(() =>
            {
                WriteAll(logger);
                logger.Custom(custom, "absent");
            });
            string result = string.Join(
                " ",
                ElleLixLogger.IsLoaded,
                logger.ErrorCount,
                logger.WarningCount,
                logger.IsErrorEnabled,
                logger.IsWarnEnabled,
                logger.IsInfoEnabled,
                logger.IsTraceEnabled,
                logger.IsCustomLogEnabled(custom, 0),
                custom,
                logger.SetIdentityName("Absent"),
                "[" + log + "]");
            AppDomain.CurrentDomain.SetData("result", result);
        }

        /// <summary>
        /// Writes through all eleven writers, formatting where arguments are given.
        /// </summary>
        /// <param name="logger">The logger to write to.</param>
        private static void WriteAll(ElleLixLogger logger)
        {
            logger.Error("error {0}", 1);
            logger.Warning("warning {0}", 2);
            logger.Info("info {0}");
            logger.Trace("trace {0}", 4);
            logger.SQL("sql {0}", 5);
            logger.StartStop("startstop {0}", 6);
            logger.ThreadStartStop("thread {0}", 7);
            logger.Connection("connection {0}");
            logger.CtorDtor("ctordtor");
            logger.EntryExit("entryexit");
            logger.RefCount("refcount");
        }

        /// <summary>
        /// Gets a logger of a new name, started with the given standard flags.
        /// </summary>
        /// <param name="name">A name no other test uses.</param>
        /// <param name="flags">LOGGER_FLAGS: bit N turns on LogFlagCategory N.</param>
        /// <returns>The started logger.</returns>
        private static ElleLixLogger Started(string name, string flags)
        {
            Environment.SetEnvironmentVariable("LOGGER_FLAGS", flags);
            try
            {
                return ElleLixLogger.GetInstance(name);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LOGGER_FLAGS", null);
            }
        }

        /// <summary>
        /// Runs an action and returns what it appended to the log.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>The text appended.</returns>
        private static string Written(Action action)
        {
            long start = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;
            action();
            using (FileStream stream = new FileStream(LogPath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(start, SeekOrigin.Begin);
                return new StreamReader(stream).ReadToEnd();
            }
        }
    }
}
