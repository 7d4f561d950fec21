/*
 * Keeps open SAP connections in the ASP.NET runtime cache under the key 'ERPConnectServices-' plus
 * a new GUID, which is returned to the caller as an ERPConnectionScope. An entry expires after 8
 * minutes without access. When it leaves the cache, the removal callback closes the connection if
 * it still answers Ping.
 */
using System;
using System.Web;
using System.Web.Caching;
using System.ServiceModel;

namespace ERPConnectServices
{
	internal static class SAPConnectionCache
	{
		public static SAPConnection Get(string id)
		{
			if (string.IsNullOrEmpty(id)) throw new ArgumentNullException("id");

			return HttpRuntime.Cache["ERPConnectServices-" + id] as SAPConnection;
		}

		public static ERPConnectionScope Add(SAPConnection connection)
		{
			if (connection == null) throw new ArgumentNullException("connection");

			string localServiceAddressUri = null;
			if (OperationContext.Current != null)
			{
				// Inside a WCF operation the scope records the local service address; otherwise
				// the address stays null.
				localServiceAddressUri = OperationContext.Current.Channel.LocalAddress.Uri.ToString();
			}
			ERPConnectionScope connectionScope = new ERPConnectionScope(Guid.NewGuid().ToString(), localServiceAddressUri);
			// The expiration is sliding, so each Get restarts the 8-minute window. The callback
			// runs on any removal, including expiry and Remove below.
			HttpRuntime.Cache.Add("ERPConnectServices-" + connectionScope.ID, connection, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(8), CacheItemPriority.High, (k, v, r) =>
			{
				try
				{
					SAPConnection c = v as SAPConnection;
					if (c != null && c.Ping())
					{
						c.Close();
					}
				}
				catch { }
			});
			return connectionScope;
		}

		public static void Remove(ERPConnectionScope connectionScope)
		{
			if (connectionScope == null) throw new ArgumentNullException("connectionScope");

			// Removing the entry fires the removal callback registered in Add, which closes the
			// connection.
			HttpRuntime.Cache.Remove("ERPConnectServices-" + connectionScope.ID);
		}
	}
}
