/*
 * Sealed class that inherits all behavior from ECSDirectiveProcessorBase unchanged.
 */
namespace ERPConnectServices.Designer
{
    public sealed class ECSDirectiveProcessor : ECSDirectiveProcessorBase
    {
    }
}
