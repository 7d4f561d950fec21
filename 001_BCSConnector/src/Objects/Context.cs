/*
 * Gathers everything one BCS method call needs into one object: the raw method instance with its
 * method, call arguments, parameters and filter descriptors, the LOB system instance,
 * connector-side wrappers for the method, entity and LOB system instance, and an R3Connection from
 * SAPConnectionManager. The constructor does all of this eagerly, so a model error raised by
 * Method.CreateFrom, Entity.CreateFrom or LobSystemInstance.CreateFrom surfaces as an exception
 * from construction and no partly built Context is returned.
 */
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;
using ERPConnect;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.MetadataModel.Collections;
using System;

namespace BCSConnector.Objects
{
    internal class Context
    {
        public IMethodInstance MethodInstanceInternal { get; private set; }

        public IMethod MethodInternal { get; private set; }

        public Object[] MethodSignatureArgs { get; private set; }

        public ParameterCollection MethodParameters { get; private set; }

        public IFilterDescriptorCollection MethodFilterDescriptors { get; private set; }

        public ILobSystemInstance LobSystemInstanceInternal { get; private set; }

        public Entity Entity { get; private set; }

        public Method Method { get; private set; }

        public MethodTypes MethodType { get; private set; }

        public LobSystemInstance LobSystemInstance { get; private set; }

        public R3Connection R3Connection { get; private set; }

        public String ECSServiceApplication { get; private set; }

        public Context(IMethodInstance methodInstance, ILobSystemInstance lobSystemInstance, Object[] methodSignatureArgs)
        {
            // All three arguments are checked before any of them is dereferenced, so a null fails
            // with an ArgumentNullException that names it rather than a NullReferenceException
            // further in.
            if (methodInstance == null)
            {
                throw new ArgumentNullException("methodInstance");
            }
            if (lobSystemInstance == null)
            {
                throw new ArgumentNullException("lobSystemInstance");
            }
            if (methodSignatureArgs == null)
            {
                throw new ArgumentNullException("methodSignatureArgs");
            }
            MethodInstanceInternal = methodInstance;
            MethodInternal = methodInstance.GetMethod();
            MethodSignatureArgs = methodSignatureArgs;
            MethodParameters = new ParameterCollection(MethodInternal.GetParameters());
            MethodFilterDescriptors = MethodInternal.GetFilterDescriptors();
            LobSystemInstanceInternal = lobSystemInstance;

            Method = Method.CreateFrom(MethodInternal, methodInstance.MethodInstanceType);
            MethodType = MethodHelper.ConvertToMethodTypes(methodInstance.MethodInstanceType);
            Entity = Entity.CreateFrom(MethodInternal.GetDataClass());
            // Must run before the next line: the connection is looked up from the SAPConnection
            // that this wrapper builds and validates.
            LobSystemInstance = LobSystemInstance.CreateFrom(LobSystemInstanceInternal);
            R3Connection = SAPConnectionManager.Instance.GetR3Connection(LobSystemInstance.SAPConnection);

            // A missing ECS service application becomes an empty string, so readers can test its
            // length without a null check.
            ECSServiceApplication = LobSystemInstance.ECSServiceApplication ?? String.Empty;
        }
    }
}
