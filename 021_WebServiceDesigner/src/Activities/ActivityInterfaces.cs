/*
 * Declares three small contracts for designer activities: exposing an ActivityInfo model,
 * refreshing the model references of their branches, and reporting whether a stop activity may be
 * added.
 */
namespace WebServiceDesigner.Activities
{
    #region Using ...

    using ERPConnectServices;
    using WebServiceDesigner.DataModels;

    #endregion

    #region IActivityModel

    internal interface IActivityModel
    {
        ActivityInfo ModelBase { get; }
    }

    #endregion

    #region IBranchingActivity

    internal interface IBranchingActivity
    {
        void UpdateModelReferencesForBranches();
    }

    #endregion

    #region IStopActivityHandling

    interface IStopActivityHandling
    {
        bool CanAddStopActivity();
    }

    #endregion
}
