/*
 * Distinguishes assigning a whole instance from assigning a single property.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...


    #endregion

    #region AssignmentTypes

    internal enum AssignmentTypes
    {
        Instance,
        Property,
    }

    #endregion
}
