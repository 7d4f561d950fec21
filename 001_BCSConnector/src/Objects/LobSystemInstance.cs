/*
 * Builds the SAP connection settings of a BCS LOB system instance from its custom properties, plus
 * the optional ECS service application name. Client, language, user name, password, Unicode flag,
 * secure store ID and connection type are read for every instance; the connection type then
 * decides which address properties are read. The assembled SAPConnection must pass its own
 * Validate check, or CreateFrom throws and returns no instance.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.MetadataModel.Collections;
using System;

namespace BCSConnector.Objects
{
    internal class LobSystemInstance
    {
        public SAPConnection SAPConnection { get; set; }

        public String ECSServiceApplication { get; set; }

        /// <summary>
        /// Creates the SAPConnection up front so CreateFrom can assign its properties directly.
        /// </summary>
        public LobSystemInstance()
        {
            SAPConnection = new SAPConnection();
        }

        /// <summary>
        /// Create an object of type by a LOB system instance object.
        /// </summary>
        public static LobSystemInstance CreateFrom(ILobSystemInstance lobSystemInstance)
        {
            //
            // Check arguments.
            //
            if (lobSystemInstance == null)
            {
                throw new ArgumentNullException("lobSystemInstance");
            }

            LobSystemInstance result = new LobSystemInstance();

            Object propertyValue;
            INamedPropertyDictionary properties = lobSystemInstance.GetProperties();

            // Each property is taken only when present and a string; otherwise the SAPConnection
            // keeps whatever value it had after construction.
            if (properties.TryGetValue("Client", out propertyValue) && (propertyValue is String))
            {
                result.SAPConnection.Client = propertyValue as String;
            }
            if (properties.TryGetValue("Language", out propertyValue) && (propertyValue is String))
            {
                result.SAPConnection.Language = propertyValue as String;
            }
            if (properties.TryGetValue("UserName", out propertyValue) && (propertyValue is String))
            {
                result.SAPConnection.Username = propertyValue as String;
            }
            if (properties.TryGetValue("Password", out propertyValue) && (propertyValue is String))
            {
                // The stored value goes through CryptoHelper.Decrypt before use, so the property
                // must hold the password in the form that helper accepts.
                result.SAPConnection.Password = CryptoHelper.Decrypt((String)propertyValue);
            }
            if (properties.TryGetValue("Unicode", out propertyValue) && (propertyValue is String))
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case, with surrounding
                // white space; any other text throws FormatException.
                result.SAPConnection.IsUnicode = Convert.ToBoolean(propertyValue as String);
            }
            if (properties.TryGetValue("SecureStoreID", out propertyValue) && (propertyValue is String))
            {
                result.SAPConnection.SecureStoreID = propertyValue as String;
            }

            if (properties.TryGetValue("ConnectionType", out propertyValue) && (propertyValue is String))
            {
                // When ConnectionType is missing or not a string, the type set by the
                // SAPConnection constructor stays and drives the switch below.
                result.SAPConnection.ConnectionType = TypeHelper.GetEnumValue<ConnectionTypes>((String)propertyValue);
            }

            // Only the chosen type's properties are read: ApplicationServer reads Host and System,
            // MessageServer reads MessageServer, Group and Sid, HttpUrl reads HttpUrl. Any other
            // type reads none of them, and properties of the other types are ignored even when
            // present.
            switch (result.SAPConnection.ConnectionType)
            {
                case ConnectionTypes.ApplicationServer:
                    {
                        if (properties.TryGetValue("Host", out propertyValue) && (propertyValue is String))
                        {
                            result.SAPConnection.Host = propertyValue as String;
                        }
                        if (properties.TryGetValue("System", out propertyValue) && (propertyValue is String))
                        {
                            result.SAPConnection.System = propertyValue as String;
                        }
                        break;
                    }
                case ConnectionTypes.MessageServer:
                    {
                        if (properties.TryGetValue("MessageServer", out propertyValue) && (propertyValue is String))
                        {
                            result.SAPConnection.MessageServer = propertyValue as String;
                        }
                        if (properties.TryGetValue("Group", out propertyValue) && (propertyValue is String))
                        {
                            result.SAPConnection.Group = propertyValue as String;
                        }
                        if (properties.TryGetValue("Sid", out propertyValue) && (propertyValue is String))
                        {
                            result.SAPConnection.SID = propertyValue as String;
                        }
                        break;
                    }
                case ConnectionTypes.HttpUrl:
                    {
                        if (properties.TryGetValue("HttpUrl", out propertyValue) && (propertyValue is String))
                        {
                            result.SAPConnection.HTTPURL = propertyValue as String;
                        }
                        break;
                    }
            }

            // Validation runs before ECSServiceApplication is read, so an invalid connection
            // throws whatever that optional setting holds.
            if (!result.SAPConnection.Validate())
            {
                throw new InvalidOperationException(StringTable.SAPConnectionIsNotValid);
            }

            if (properties.TryGetValue("ECSServiceApplication", out propertyValue) && (propertyValue is String))
            {
                result.ECSServiceApplication = propertyValue as String;
            }

            return result;
        }
    }
}
