/*
 * Plain record of a recently used object's name, description and ObjectTypes kind.
 */
namespace WebServiceDesigner.Core
{
    internal class RecentUsedObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ObjectTypes ObjectType { get; set; }
    }
}
