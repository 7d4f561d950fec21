/*
 * Writes log messages to an optional text writer and, after AddFileLog is given an existing
 * directory, also to a Setup.log file there, with a local timestamp on each file entry. Dispose or
 * Close closes only the file writer, never the text writer passed to the constructor.
 */
using System.IO;
namespace ERPConnectServices
{
    internal class Log : System.IDisposable
    {
        #region Fields (3)

        StreamWriter _streamWriter;
        TextWriter _textWriter;
        bool _disposed;

        #endregion Fields

        #region Constructors (1)

        public Log(TextWriter textWriter)
        {
            this._streamWriter = null;
            this._textWriter = textWriter;
            _disposed = false;
        }

        #endregion Constructors

        #region Destructors (1)

        ~Log()
        {
            Dispose(false);
        }

        #endregion Destructors

        #region Methods (5)

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The file is closed only on explicit disposal; the finalizer path just marks the object
        /// as disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && this._streamWriter != null)
                {
                    this._streamWriter.Close();
                    this._streamWriter = null;
                }
                _disposed = true;
            }
        }

        public void Close()
        {
            Dispose();
        }

        /// <summary>
        /// If the path is not an existing directory, file logging is turned off; an existing
        /// Setup.log is appended to rather than overwritten.
        /// </summary>
        public void AddFileLog(string path)
        {
            if (System.IO.Directory.Exists(path))
            {
                string logPath = System.IO.Path.Combine(path, "Setup.log");

                // log-Datei öffnen.
                if (System.IO.File.Exists(logPath))
                {
                    this._streamWriter = System.IO.File.AppendText(logPath);
                }
                else
                {
                    this._streamWriter = System.IO.File.CreateText(logPath);
                }
            }
            else
            {
                this._streamWriter = null;
            }

            // Clearing the flag lets a later Dispose close this newly opened file even if the
            // object was disposed before.
            _disposed = false;
        }

        public void WriteLine(string message)
        {
            if (this._streamWriter != null)
            {
                // Add log entry before text
                this._streamWriter.WriteLine(string.Format("[{0}] {1}", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm.ss"), message));
            }

            if (this._textWriter != null)
            {
                this._textWriter.WriteLine(message);
            }
        }

        /// <summary>
        /// Formatting happens before routing, so a placeholder beyond the supplied arguments throws
        /// FormatException and nothing is written.
        /// </summary>
        public void WriteLine(string format, params string[] arg)
        {
            WriteLine(string.Format(format, arg));
        }

        #endregion Methods
    }
}
