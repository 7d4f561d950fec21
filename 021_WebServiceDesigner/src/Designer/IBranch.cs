/*
 * Lets a branch take a new BranchInfo model to refer to.
 */
namespace WebServiceDesigner.Designer
{
    #region Using ...

    using WebServiceDesigner.DataModels;

    #endregion

    #region IBranch

    internal interface IBranch
    {
        void UpdateModelReference(BranchInfo model);
    }

    #endregion
}
