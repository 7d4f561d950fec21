/*
 * Reads a BCS administration Property's value as T only when its name and its declared Type both
 * match exactly; a derived or different type yields false and default(T).
 */
using System;
using Microsoft.SharePoint.BusinessData.Administration.Client;

namespace BCSConnector.Core
{
    internal static class PropertyExtensions
    {
        public static bool TryGetValue<T>(this Microsoft.SharePoint.BusinessData.Administration.Client.Property property, string name, out T value)
        {
            if (property.Name == name && property.Type == typeof(T))
            {
                value = (T)property.Value;
                return true;
            }

            value = default(T);
            return false;
        }
    }
}
