using System;
using System.Collections.Concurrent;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace ERPConnectServices.Designer {
    /// <summary>
    /// Represents an error.
    /// </summary>
    internal class Error : IEquatable<Error> {
        /// <summary>
        /// Gets the error text.
        /// </summary>
        public string Text { get; protected set; }
        /// <summary>
        /// Gets the error category.
        /// </summary>
        public TaskErrorCategory Category { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the Error class with the specified type and text.
        /// </summary>
        /// <param name="text">Error text.</param>
        /// <param name="category">ErrorTask category.</param>
        public Error(string text, TaskErrorCategory category = TaskErrorCategory.Error) {
            Text = text;
            Category = category;
        }

        /// <summary>
        /// Indicates whether the current Error is equal to another Error.
        /// </summary>
        /// <param name="other">An Error to compare with this error.</param>
        /// <returns>true if the other parameter is equal to this error; otherwise, false.</returns>
        public bool Equals(Error other) {
            // Equality uses category and text only; the project item is ignored, so the same text
            // in two files counts as one entry. GetHashCode is not overridden, so dictionary
            // lookups by key use reference identity, and the handler searches the entries linearly
            // with Equals instead.
            return other != null && Category == other.Category && Text == other.Text;
        }
    }

    /// <summary>
    /// Helper class that manages the errors delegated to the visual studio error list provider.
    /// </summary>
    internal static class ErrorHandler {
        /// <summary>
        /// ErrorListProvider instance.
        /// </summary>
        private static ErrorListProvider _errorProvider = new ErrorListProvider(ServiceProvider.GlobalProvider);
        /// <summary>
        /// Error cache.
        /// </summary>
        private static ConcurrentDictionary<Error, ErrorTask> _errorStore = new ConcurrentDictionary<Error, ErrorTask>();

        /// <summary>
        /// Writes a message to the message category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the message.</param>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An array of objects to format.</param>
        public static void WriteMessage(ProjectItem projectItem, string format, params object[] args) {
            WriteMessage(projectItem, string.Format(format, args));
        }

        /// <summary>
        /// Writes a message to the message category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the message.</param>
        /// <param name="text">Message text.</param>
        public static void WriteMessage(ProjectItem projectItem, string text) {
            WriteEntry(projectItem, new Error(text, TaskErrorCategory.Message));
        }

        /// <summary>
        /// Writes a message to the warning category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the warning.</param>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An array of objects to format.</param>
        public static void WriteWarning(ProjectItem projectItem, string format, params object[] args) {
            WriteWarning(projectItem, string.Format(format, args));
        }

        /// <summary>
        /// Writes a warning to the warning category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the warning.</param>
        /// <param name="text">Warning text.</param>
        public static void WriteWarning(ProjectItem projectItem, string text) {
            WriteEntry(projectItem, new Error(text, TaskErrorCategory.Warning));
        }

        /// <summary>
        /// Writes a error to the error category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the error.</param>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An array of objects to format.</param>
        public static void WriteError(ProjectItem projectItem, string format, params object[] args) {
            WriteError(projectItem, string.Format(format, args));
        }

        /// <summary>
        /// Writes a error to the error category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the error.</param>
        /// <param name="text">Error text.</param>
        public static void WriteError(ProjectItem projectItem, string text) {
            WriteEntry(projectItem, new Error(text, TaskErrorCategory.Error));
        }

        /// <summary>
        /// Removed a message from the message category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the message.</param>
        /// <param name="text">Message text.</param>
        public static void RemoveMessage(ProjectItem projectItem, string text) {
            Remove(projectItem, new Error(text, TaskErrorCategory.Message));
        }

        /// <summary>
        /// Removed a warning from the warning category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the warning.</param>
        /// <param name="text">Warning text.</param>
        public static void RemoveWarning(ProjectItem projectItem, string text) {
            Remove(projectItem, new Error(text, TaskErrorCategory.Warning));
        }

        /// <summary>
        /// Removed a error from the error category of the visual studio error list.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the error.</param>
        /// <param name="text">Error text.</param>
        public static void RemoveError(ProjectItem projectItem, string text) {
            Remove(projectItem, new Error(text, TaskErrorCategory.Error));
        }

        /// <summary>
        /// Adds an error to the visual studio error list provider.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the error.</param>
        /// <param name="error">Error text.</param>
        private static void WriteEntry(ProjectItem projectItem, Error error) {
            try {
                if(projectItem == null || error == null)
                    return;

                // The linear Equals search stands in for a key lookup, since each call creates a
                // new Error instance that is never the same reference as a stored key.
                if(_errorStore.FirstOrDefault(i => i.Key.Equals(error)).Key == null) {
                    // get_FileNames(0) is the first file of the project item, which the error list
                    // uses to navigate from the entry.
                    var errorTask = new ErrorTask() { Text = error.Text, ErrorCategory = error.Category, Document = projectItem.get_FileNames(0), HierarchyItem = ProjectHelper.GetHierarchy(projectItem) };
                    // The task is cached before it is shown so that Remove can find the same
                    // ErrorTask instance later.
                    _errorStore.AddOrUpdate(error, errorTask, (e, t) => errorTask);
                    _errorProvider.Tasks.Add(errorTask);
                }
            }
            catch { }
        }

        /// <summary>
        /// Remove an error from the visual studio error list provider.
        /// </summary>
        /// <param name="projectItem">EnvDTE.ProjectItem associated with the error.</param>
        /// <param name="error">Error text.</param>
        private static void Remove(ProjectItem projectItem, Error error) {
            try {
                if(projectItem == null || error == null)
                    return;

                // An entry matches on text and category only, so removing it takes it off the list
                // for every file.
                var cacheEntry = _errorStore.FirstOrDefault(i => i.Key.Equals(error));
                if(cacheEntry.Key != null) {
                    // The task is removed from the list before the cache entry, using the cached
                    // instance that was added.
                    _errorProvider.Tasks.Remove(cacheEntry.Value);
                    ErrorTask removed;
                    _errorStore.TryRemove(cacheEntry.Key, out removed);
                }
            }
            catch { }
        }
    }
}
