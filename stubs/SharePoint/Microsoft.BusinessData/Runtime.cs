// Stand-in for the BDC runtime contracts of Microsoft.BusinessData.dll (SharePoint Business Connectivity
// Services): what a custom connector implements and what the BDC runtime hands it. Only the members the
// connectors call.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.BusinessData.MetadataModel;

namespace Microsoft.BusinessData.Runtime
{
    /// <summary>The connector the BDC runtime loads by the LobSystem's SystemUtilityTypeName.</summary>
    public interface ISystemUtility
    {
        ITypeReflector DefaultTypeReflector { get; }

        IConnectionManager DefaultConnectionManager { get; }

        IEnumerator CreateEntityInstanceDataEnumerator(object rawAdapterEntityInstanceStream, ISharedEntityState sharedEntityState);

        void ExecuteStatic(IMethodInstance methodInstance, ILobSystemInstance lobSystemInstance, object[] methodSignatureArgs, IExecutionContext ec);
    }

    public interface IAdministrableSystem
    {
        IList<AdministrableProperty> AdministrableLobSystemProperties { get; }

        IList<AdministrableProperty> AdministrableLobSystemInstanceProperties { get; }
    }

    public interface ISystemPropertyValidator
    {
        void ValidateLobSystemProperty(string name, ref object value, string metadataObjectName, Type metadataObjectType);

        void ValidateLobSystemInstanceProperty(string name, ref object value, string metadataObjectName, Type metadataObjectType);
    }

    /// <summary>A property an administrator may set on a LobSystem or its instance.</summary>
    public class AdministrableProperty
    {
    }

    public interface ITypeReflector
    {
    }

    public interface IConnectionManager
    {
    }

    public interface IExecutionContext
    {
    }

    public interface ISharedEntityState
    {
    }

    /// <summary>Field access the BDC runtime uses on the objects a connector returns.</summary>
    public interface IFieldAccessor
    {
        object GetFieldValue(string fieldName);

        void SetFieldValue(string fieldName, object fieldValue);
    }

    /// <summary>The error a connector reports to the BDC runtime.</summary>
    public class RuntimeException : Exception
    {
        public RuntimeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>The caller could not be authenticated against the external system.</summary>
    public class AuthenticationException : RuntimeException
    {
        public AuthenticationException(string message, Exception innerException, Uri credentialManagementUrl)
            : base(message, innerException)
        {
        }
    }
}
