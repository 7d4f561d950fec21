/*
 * Maps a field's FieldName to its EntityObjectNameInfo; filled by FieldCollection.CreateMapping.
 */
using System.Collections.Generic;

namespace BCSConnector
{
    internal class EntityObjectNameMapping : Dictionary<string, EntityObjectNameInfo>
    {
    }
}
