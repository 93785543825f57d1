/*
 * Static logger that writes timestamped lines to the console and to ValmetecLog.txt, filtered by a
 * bitmask: a message is kept only when its flag shares a bit with debugLevel. The writer is opened
 * on the first Log, flushed every 101 calls and closed by Dispose. After Dispose, each later Log
 * reopens the file in append mode and closes it again.
 */
using System;
using System.IO;

namespace Valmetec.Debug
{
    public class ValmetecDebug
    {
        /// <summary>
        /// All bits are set, so assigning this to debugLevel lets every flag pass.
        /// </summary>
        public static readonly uint ALL = 0xffffffff;

        public static uint debugLevel
        {
            get
            {
                return _debugLevel;
            }
            set
            {
                _debugLevel = value;
            }
        }

        /// <summary>
        /// Zero by default, so nothing passes the filter until debugLevel is set.
        /// </summary>
        private static uint _debugLevel = 0;

        private static StreamWriter _logFile = null;
        /// <summary>
        /// Passed as StreamWriter's append argument: false on the first open truncates the file,
        /// and true after Dispose appends to it.
        /// </summary>
        private static bool _dispose = false;

        private static bool _hideConsole = false;
        public static bool hideConsole
        {
            get { return _hideConsole; }
            set { _hideConsole = value; }
        }

        private static int _numLine = 0;

        private static bool _hideLog = false;
        public static bool hideLog
        {
            get { return _hideLog; }
            set { _hideLog = value; }
        }


        public static void Log(string message, ValmetecLogType flag, LogLevel logLevel )
        {
            if (_logFile == null)
            {
                _logFile = new StreamWriter("ValmetecLog.txt", _dispose);
            }
            // Example: with debugLevel 0b0110, a flag of 0b0100 passes and a flag of 0b1000 is
            // dropped.
            if (((uint)flag & _debugLevel) != 0)
            {
                DateTime now = System.DateTime.Now;
                // The placeholders are reordered so the line reads time, level, flag, then
                // message.
                string str = string.Format("{0} {1} {3} : {2}", now, logLevel, message, flag);
                if (logLevel == LogLevel.LOG)
                {
                    if(!_hideConsole) Console.WriteLine(str);
                    if (!_hideLog) _logFile.WriteLine(str);
                }
                else if (logLevel == LogLevel.WARNING)
                {
                    if (!_hideConsole) Console.WriteLine(str);
                    if (!_hideLog) _logFile.WriteLine(str);
                }
                else if (logLevel == LogLevel.ERROR)
                {
                    if (!_hideConsole) Console.WriteLine(str);
                    if (!_hideLog) _logFile.WriteLine(str);
                }
                else if (logLevel == LogLevel.EXCEPTION)
                {
                    // The exception level skips the console and throws after writing, so the
                    // counter and flush below are not reached for it.
                    if (!_hideLog) _logFile.WriteLine(str);
                    throw new Exception(str);
                }
            }

            // Counts every call, filtered ones included; on the 101st call the counter resets and
            // buffered lines are flushed.
            ++_numLine;
            if(_numLine > 100)
            {
                _numLine = 0;
                _logFile.Flush();
            }

            if (_dispose) Dispose();
        }

        internal static void Dispose()
        {
            _dispose = true;
            if (_logFile != null)
            {
                _logFile.Close();
                _logFile.Dispose();
                _logFile = null;
            }
        }
    }
}
