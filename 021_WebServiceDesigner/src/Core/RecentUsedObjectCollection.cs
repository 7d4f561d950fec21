using System.Collections.Generic;
using System.Linq;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.Core
{
	/// <summary>
	/// The recently used SAP functions and tables, stored in the user settings.
	/// </summary>
	internal class RecentUsedObjectCollection : List<RecentUsedObject>
	{
		public List<RecentUsedObject> GetByObjectType(ObjectTypes objectType)
		{
			return this.Where(o => o.ObjectType == objectType).ToList();
		}

		/// <summary>
		/// Adds the object unless one of the same type and name is there, and saves the list.
		/// </summary>
		public void AddOrIgnore(RecentUsedObject recentUsedObject)
		{
			if (!this.Any(o => o.ObjectType == recentUsedObject.ObjectType && o.Name == recentUsedObject.Name))
			{
				Add(recentUsedObject);
				SettingsHelper.SaveRecentUsedObjects(this);
			}
		}

		/// <summary>
		/// Removes all objects of the given type and saves the list.
		/// </summary>
		public void ClearAndSaveSettings(ObjectTypes objectType)
		{
			RemoveAll(o => o.ObjectType == objectType);
			SettingsHelper.SaveRecentUsedObjects(this);
		}
	}
}
