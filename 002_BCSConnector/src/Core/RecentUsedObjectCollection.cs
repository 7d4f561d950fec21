/*
 * Keeps recently used tables and functions in one collection and filters them by object type. The
 * whole set is saved through SettingsHelper whenever an item is added or a type is cleared. Tables
 * and Functions build a new list on every read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BCSConnector.Helper;
using BCSConnector.Objects;

namespace BCSConnector.Core
{
    internal class RecentUsedObjectCollection : Collection<RecentUsedObject>
    {
        public List<RecentUsedObject> Tables
        {
            get { return this.Where(o => o.ObjectType == ObjectTypes.Table).ToList(); }
        }

        public List<RecentUsedObject> Functions
        {
            get { return this.Where(o => o.ObjectType == ObjectTypes.Function).ToList(); }
        }

        public List<RecentUsedObject> GetByObjectType(ObjectTypes objectTypes)
        {
            switch (objectTypes)
            {
                case ObjectTypes.Table:
                    return Tables;
                case ObjectTypes.Function:
                    return Functions;
                // Any type other than Table, including unknown values, gets the function list.
                default:
                    return Functions;
            }
        }

        public void AddOrIgnore(RecentUsedObject item)
        {
            if (item != null)
            {
                foreach (var existItem in this)
                {
                    // Duplicates are matched on exact, case-sensitive Name plus ObjectType; a
                    // duplicate is dropped without saving, so settings are written only when
                    // something was actually added.
                    if (existItem.Name == item.Name && existItem.ObjectType == item.ObjectType)
                    {
                        return;
                    }
                }

                this.Add(item);
                SettingsHelper.SaveRecentUsedObjects(this);
            }
        }

        public void ClearAndSaveSettings(ObjectTypes objectTypeToDelete)
        {
            if (objectTypeToDelete == ObjectTypes.Table)
            {
                // Tables returns a separate list, so removing items from this collection inside
                // the loop does not disturb the enumeration.
                foreach (RecentUsedObject item in Tables)
                {
                    this.Remove(item);
                }
            }
            else if (objectTypeToDelete == ObjectTypes.Function)
            {
                foreach (RecentUsedObject item in Functions)
                {
                    this.Remove(item);
                }
            }
            else
            {
                // For any other type nothing is removed and nothing is saved.
                return;
            }

            SettingsHelper.SaveRecentUsedObjects(this);
        }
    }
}
