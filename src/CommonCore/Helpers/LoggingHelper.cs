using System;
using System.IO;

namespace Intel.DSA.CommonCore.Helpers
{
    /// <summary>
    /// Writes timestamped trace lines to one log file. Initialize may be called again to move the
    /// output to another folder or file; lines are written under a lock, so any thread may trace.
    /// </summary>
    public class LoggingHelper : IDisposable
    {
        private readonly object _lock = new object();
        private StreamWriter _writer;

        /// <summary>
        /// True between a successful Initialize and Dispose.
        /// </summary>
        public bool IsActive
        {
            get
            {
                lock (_lock)
                {
                    return _writer != null;
                }
            }
        }

        /// <summary>
        /// Opens the log file in the directory, creating the directory when it is missing, and
        /// closes any file opened before.
        /// </summary>
        /// <param name="overwrite">true starts the file empty; false appends to what it holds</param>
        /// <param name="autoFlush">true writes each line to disk at once; false lets lines wait in
        /// the buffer until it fills or the log is closed</param>
        public void Initialize(string directory, string fileName, bool overwrite, bool autoFlush)
        {
            Directory.CreateDirectory(directory);
            var stream = new FileStream(Path.Combine(directory, fileName), overwrite ? FileMode.Create : FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
            lock (_lock)
            {
                _writer?.Dispose();
                _writer = new StreamWriter(stream) { AutoFlush = autoFlush };
            }
        }

        public void TraceInformation(string message, Type type, string method)
        {
            Write("INFO", message, null, type, method);
        }

        public void TraceWarning(string message, Type type, string method)
        {
            Write("WARNING", message, null, type, method);
        }

        public void TraceError(string message, Exception exception, Type type, string method)
        {
            Write("ERROR", message, exception, type, method);
        }

        /// <summary>
        /// A line traced while the log is not active is dropped.
        /// </summary>
        private void Write(string level, string message, Exception exception, Type type, string method)
        {
            lock (_lock)
            {
                _writer?.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}.{3}: {4}{5}", DateTime.Now, level, type?.FullName, method, message,
                    exception == null ? string.Empty : Environment.NewLine + exception);
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _writer?.Dispose();
                _writer = null;
            }
        }
    }
}
