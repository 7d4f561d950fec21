/*
 * Shows messages, warnings and errors in the Visual Studio error list for project items, keeping
 * one task per distinct text and category. Each public overload builds an Error of the matching
 * category and passes it to WriteEntry or Remove. Those two methods share a static dictionary,
 * which maps each Error to the ErrorTask created for it, and the provider whose task list is
 * displayed. Writing the same text and category again adds nothing, and a remove finds the stored
 * task by value and drops it from both places.
 */
using System.Collections.Concurrent;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace ERPConnectServices.Designer
{
    static class ErrorHandler
    {
        /// <summary>
        /// Created once from the global service provider when the class is first used; its Tasks
        /// collection is what the error list shows.
        /// </summary>
        private static ErrorListProvider _errorProvider = new ErrorListProvider(ServiceProvider.GlobalProvider);
        /// <summary>
        /// Lookups scan the pairs with Error.Equals instead of using key hashing, so an entry is
        /// found by its text and category rather than by the instance.
        /// </summary>
        private static ConcurrentDictionary<Error, ErrorTask> _errorStore = new ConcurrentDictionary<Error, ErrorTask>();

        public static void WriteMessage(ProjectItem projectItem, string format, params object[] args)
        {
            // string.Format runs here, outside WriteEntry's try block, so a malformed format
            // string throws to the caller instead of being swallowed.
            ErrorHandler.WriteMessage(projectItem, string.Format(format, args));
        }

        public static void WriteMessage(ProjectItem projectItem, string text)
        {
            ErrorHandler.WriteEntry(projectItem, new Error(text, TaskErrorCategory.Message));
        }

        public static void WriteWarning(ProjectItem projectItem, string format, params object[] args)
        {
            ErrorHandler.WriteWarning(projectItem, string.Format(format, args));
        }

        public static void WriteWarning(ProjectItem projectItem, string text)
        {
            ErrorHandler.WriteEntry(projectItem, new Error(text, TaskErrorCategory.Warning));
        }

        public static void WriteError(ProjectItem projectItem, string format, params object[] args)
        {
            ErrorHandler.WriteError(projectItem, string.Format(format, args));
        }

        public static void WriteError(ProjectItem projectItem, string text)
        {
            ErrorHandler.WriteEntry(projectItem, new Error(text, TaskErrorCategory.Error));
        }

        public static void RemoveMessage(ProjectItem projectItem, string text)
        {
            ErrorHandler.Remove(projectItem, new Error(text, TaskErrorCategory.Message));
        }

        public static void RemoveWarning(ProjectItem projectItem, string text)
        {
            ErrorHandler.Remove(projectItem, new Error(text, TaskErrorCategory.Warning));
        }

        public static void RemoveError(ProjectItem projectItem, string text)
        {
            ErrorHandler.Remove(projectItem, new Error(text, TaskErrorCategory.Error));
        }

        private static void WriteEntry(ProjectItem projectItem, Error error)
        {
            try
            {
                if (projectItem == null || error == null) return;

                // A default pair with a null Key means no equal entry exists; only then is a task
                // created, so repeated writes of the same entry are ignored.
                var pair = ErrorHandler._errorStore.FirstOrDefault(i => i.Key.Equals(error));
                if (pair.Key == null)
                {
                    var errorTask = new ErrorTask()
                    {
                        Text = error.Text,
                        ErrorCategory = error.Category,
                        Document = projectItem.FileNames[1],
                        HierarchyItem = ProjectHelper.GetHierarchy(projectItem)
                    };

                    ErrorHandler._errorStore.AddOrUpdate(
                        error, errorTask, (e,t) => errorTask);

                    ErrorHandler._errorProvider.Tasks.Add(errorTask);
                }
            }
            catch { }
        }

        private static void Remove(ProjectItem projectItem, Error error)
        {
            try
            {
                if (projectItem == null || error == null) return;

                var pair = ErrorHandler._errorStore.FirstOrDefault(i => i.Key.Equals(error));
                // The task leaves the visible list first and then the dictionary; any exception in
                // either step is swallowed by the empty catch.
                if (pair.Key != null)
                {
                    ErrorHandler._errorProvider.Tasks.Remove(pair.Value);
                    ErrorTask task;
                    ErrorHandler._errorStore.TryRemove(pair.Key, out task);
                }
            }
            catch { }
        }
    }
}
