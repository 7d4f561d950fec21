/*
 * A name-keyed store for objects that other code needs to share. Set(object) files an object under
 * its runtime type's full name, and Get<T>() looks up typeof(T)'s full name. Retrieval by type
 * therefore only works when the stored object's runtime type is exactly T, because a derived
 * instance sits under its own type name. The named overloads allow several objects of one type
 * under different keys.
 */
using BCSConnector.Resources;
using Microsoft.BusinessData.Infrastructure;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using System;
using System.Collections.Generic;

namespace BCSConnector.Core
{
    internal class DataContext
    {
        private Dictionary<string, object> _data;

        public DataContext()
        {
            _data = new Dictionary<string, object>();
        }

        public DataContext(AdministrationMetadataCatalog catalog)
            : this()
        {
            // The catalog is stored under its runtime type name, so
            // Get<AdministrationMetadataCatalog>() finds it only when the instance is not of a
            // derived type.
            this.Set(catalog);
        }

        public T Get<T>()
        {
            return Get<T>(typeof(T).ToString());
        }

        public T Get<T>(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            object value;
            // A key that holds null, or an object of another type, fails the `is T` test and is
            // reported as an invalid name rather than returned.
            if (_data.TryGetValue(name, out value) && value is T)
            {
                return (T)value;
            }
            else
            {
                throw new ArgumentException(string.Format(StringTable.DataContextObjectNameInvalid, name));
            }
        }

        /// <summary>
        /// On any failure the exception is swallowed and the caller's value is left as it was, so
        /// callers can preset a default before calling.
        /// </summary>
        public bool TryGet<T>(ref T value)
        {
            try
            {
                value = this.Get<T>();
                return true;
            }
            catch { }
            return false;
        }

        public void Set(object o)
        {
            if (o == null)
            {
                throw new ArgumentNullException("o");
            }
            // For example, a string is stored under "System.String", replacing any earlier string
            // stored this way.
            Set(o.GetType().ToString(), o);
        }

        public void Set(string name, object o)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            // Setting an existing key replaces its value instead of throwing, so the last Set for
            // a name wins.
            if (_data.ContainsKey(name))
            {
                _data[name] = o;
            }
            else
            {
                _data.Add(name, o);
            }
        }

        /// <summary>
        /// Gives the metadata object the permissions read with the model; without any it keeps its
        /// own.
        /// </summary>
        public void SetAccessControlList(IndividuallySecurableMetadataObject metadataObject, IAccessControlList acl)
        {
            if (metadataObject == null)
            {
                throw new ArgumentNullException("metadataObject");
            }
            if (acl != null)
            {
                metadataObject.SetAccessControlList(acl);
            }
        }
    }
}
