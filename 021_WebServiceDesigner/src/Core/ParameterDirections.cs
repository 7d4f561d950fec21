/*
 * Directions a parameter can take: input, output, both, or return value.
 */
namespace WebServiceDesigner.Core
{
    #region Using ...


    #endregion

    #region ParameterDirections

    internal enum ParameterDirections
    {
        Input,
        Output,
        InputOutput,
        Return
    }

    #endregion
}
