namespace WebServiceDesigner.Activities
{
    #region Usings Directives

    using System.Collections.ObjectModel;

    #endregion

    /// <summary>
    /// Specialized collection of activities.
    /// </summary>
    internal class ActivityCollection : Collection<Activity>
    {
    }
}
