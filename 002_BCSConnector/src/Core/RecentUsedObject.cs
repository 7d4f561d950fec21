/*
 * Holds one recently used entry: a name, a description, and whether it is a table or a function.
 */
using BCSConnector.Objects;

namespace BCSConnector.Core
{
    internal class RecentUsedObject
    {
        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public ObjectTypes ObjectType
        {
            get;
            set;
        }
    }
}
