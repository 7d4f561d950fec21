using System;
using System.IO;
namespace ERPConnectServices
{
    internal class Log : IDisposable
    {
        private StreamWriter _streamWriter;
        private TextWriter _textWriter;
        private bool _disposed;
        public Log(TextWriter textWriter)
        {
            _streamWriter = (StreamWriter)null;
            _textWriter = textWriter;
            _disposed = false;
        }
        ~Log()
        {
            Dispose();
        }
        /// <summary>
        /// Only the file writer is closed. The console writer passed in is left open.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                if (_streamWriter != null)
                {
                    _streamWriter.Close();
                    _streamWriter = (StreamWriter)null;
                }
                _disposed = true;
            }
        }
        public void Close()
        {
            Dispose();
        }
        /// <summary>
        /// Appends to an existing Setup.log in the directory or creates it. A missing directory
        /// leaves console output only. Resetting _disposed lets a closed log write to a file again.
        /// </summary>
        public void AddFileLog(string path)
        {
            if (Directory.Exists(path))
            {
                string path1 = Path.Combine(path, "Setup.log");
                _streamWriter = File.Exists(path1) ? File.AppendText(path1) : File.CreateText(path1);
            }
            else
                _streamWriter = (StreamWriter)null;
            _disposed = false;
        }
        public void WriteLine(string message)
        {
            // File lines get a local-time stamp prefix, while console lines are written bare.
            if (_streamWriter != null)
                _streamWriter.WriteLine(string.Format("[{0}] {1}", (object)DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), (object)message));
            if (_textWriter != null)
                _textWriter.WriteLine(message);
        }
        public void WriteLine(string format, params string[] arg)
        {
            this.WriteLine(string.Format(format, arg));
        }
    }
}
