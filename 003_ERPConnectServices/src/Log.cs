/*
 * Writes setup messages to a text writer and, once a file log is added, also to a Setup.log file
 * with a timestamp on each line.
 */
using System;
using System.IO;
namespace ERPConnectServices
{
    internal class Log : IDisposable
    {
        /// <summary>
        /// Owned by this log and closed on dispose; the text writer passed to the constructor is
        /// never closed here.
        /// </summary>
        private StreamWriter _streamWriter;
        private TextWriter _textWriter;
        private bool _disposed;
        public Log(TextWriter textWriter)
        {
            _streamWriter = null;
            _textWriter = textWriter;
            _disposed = false;
        }
        ~Log()
        {
            Dispose();
        }
        public void Dispose()
        {
            if (!_disposed)
            {
                if (_streamWriter != null)
                {
                    _streamWriter.Close();
                    _streamWriter = null;
                }
                _disposed = true;
            }
        }
        public void Close()
        {
            Dispose();
        }
        public void AddFileLog(string path)
        {
            if (Directory.Exists(path))
            {
                string logFile = Path.Combine(path, "Setup.log");
                // An existing Setup.log is appended to rather than replaced, so repeated runs
                // accumulate entries.
                _streamWriter = File.Exists(logFile) ? File.AppendText(logFile) : File.CreateText(logFile);
            }
            else
                _streamWriter = null;
            // Cleared so that a later Dispose or Close also closes the writer just opened.
            _disposed = false;
        }
        public void WriteLine(string message)
        {
            if (_streamWriter != null)
                _streamWriter.WriteLine(string.Format("[{0}] {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), message));
            if (_textWriter != null)
                _textWriter.WriteLine(message);
        }
        public void WriteLine(string format, params string[] arg)
        {
            this.WriteLine(string.Format(format, arg));
        }
    }
}
