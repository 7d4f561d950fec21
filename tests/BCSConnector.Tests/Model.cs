/*
 * Builds BDC metadata objects in memory for the connector tests. Method creates an entity and a
 * method that carry the SAP object properties, In and Return append parameters in signature order,
 * and Instance supplies the connection properties. Context wraps a method instance, a system
 * instance and an argument array. Run invokes a named non-public body of the connector on that
 * context by reflection and then reads the result from the last argument slot. Airline and Codes
 * write and read entity objects by the field names declared in AirlineFields.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Context = BCSConnector.Objects.Context;
using Microsoft.BusinessData.Host;
using Microsoft.BusinessData.MetadataModel;
using Xunit;

namespace BCSConnector.Tests
{
    /// <summary>
    /// Builds BDC models as the designer writes them, against the SAP stand-in's data file, and runs a
    /// method the way ExecuteStatic does past its licence check: the context, then the method body.
    /// </summary>
    internal static class Model
    {
        /// <summary>
        /// Entries are separated by '|' and the parts of each entry by '#'. The parts are the SAP
        /// field, the .NET type and the field name that Airline and Codes use, followed by two
        /// numbers.
        /// </summary>
        public const string AirlineFields = "CARRID#System.String#AirlineCode#1#6|CARRNAME#System.String#Name#1#40|CURRCODE#System.String#Currency#1#10|URL#System.String#Url#0#510";

        public static EntityObject Airline(string code, string name, string currency)
        {
            var airline = new EntityObject();
            airline.SetFieldValue("AirlineCode", code);
            airline.SetFieldValue("Name", name);
            airline.SetFieldValue("Currency", currency);
            return airline;
        }

        public static string[] Codes(object result)
        {
            // The cast throws InvalidCastException for any other result type. The codes come back
            // in the collection's enumeration order.
            return ((EntityObjectCollection)result).Select(e => (string)e.GetFieldValue("AirlineCode")).ToArray();
        }

        public static LobSystemInstance Instance(string password = "Welcome1")
        {
            // Only the password can be varied by callers; client, language, user, host, system and
            // connection type stay fixed.
            var instance = new LobSystemInstance();
            instance.Properties["Client"] = "800";
            instance.Properties["Language"] = "EN";
            instance.Properties["UserName"] = "ECSUSER";
            instance.Properties["Password"] = password;
            instance.Properties["ConnectionType"] = "ApplicationServer";
            instance.Properties["Host"] = "localhost";
            instance.Properties["System"] = "00";
            return instance;
        }

        public static Method Method(string objectType, string objectName, string fields, string methodObject = null, string inputParameters = "", string returnParameters = null)
        {
            var entity = new DataClass { Name = "Entity", Namespace = "SAP" };
            entity.Properties["ObjectType"] = objectType;
            entity.Properties["ObjectName"] = objectName;
            entity.Properties["StructureFields"] = fields;
            var method = new Method { Name = "Method", DataClass = entity };
            // A null methodObject falls back to the entity's object name. InputParameters is
            // always set (empty by default), while ReturnParameters is set only when given, so it
            // is otherwise absent rather than empty.
            method.Properties["ObjectName"] = methodObject ?? objectName;
            method.Properties["InputParameters"] = inputParameters;
            if (returnParameters != null)
                method.Properties["ReturnParameters"] = returnParameters;
            return method;
        }

        public static Method In(this Method method, string name, string typeName = "System.String", string lobName = null, FilterType? filter = null, string op = null, string mapping = "Field")
        {
            // The ordinal is the count of parameters already added, so calls must be chained in
            // signature order. For example, Method(...).In("A").Return() gives A ordinal 0 and the
            // result ordinal 1.
            var parameter = new Parameter { Name = name, Direction = DirectionType.In, OrdinalNumber = (byte)method.Parameters.Count };
            parameter.Properties["MappingType"] = mapping;
            parameter.RootTypeDescriptor = new TypeDescriptor { Name = name, LobName = lobName, TypeName = typeName };
            // A filter descriptor is attached only when a filter type is given, and the Operator
            // property is set only within that case.
            if (filter != null)
            {
                parameter.RootTypeDescriptor.FilterDescriptor = new FilterDescriptor { Type = filter.Value };
                if (op != null)
                    parameter.RootTypeDescriptor.FilterDescriptor.Properties["Operator"] = op;
            }
            method.Parameters.Add(parameter);
            return method;
        }

        public static Method Return(this Method method)
        {
            // Return must be the last call so that its ordinal, and so its position in the
            // argument array, matches the last slot that Run reads back.
            method.Parameters.Add(new Parameter { Name = "result", Direction = DirectionType.Return, OrdinalNumber = (byte)method.Parameters.Count, RootTypeDescriptor = new TypeDescriptor { Name = "result" } });
            return method;
        }

        public static Context Context(Method method, MethodInstanceType type, object[] args, LobSystemInstance instance = null)
        {
            // A null instance is replaced by Instance() with its default password.
            return new Context(new MethodInstance { Name = "Instance", MethodInstanceType = type, Method = method }, instance ?? Instance(), args);
        }

        /// <summary>Runs the connector's body for the method type and returns the return slot (the last argument).</summary>
        public static object Run(object connector, string body, Context context)
        {
            try
            {
                // Only non-public instance methods are found by this lookup, so the body name must
                // match such a method on the connector's runtime type.
                connector.GetType().GetMethod(body, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(connector, new object[] { context });
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps anything the body throws in TargetInvocationException.
                // Rethrowing the inner exception through ExceptionDispatchInfo keeps its stack
                // trace, so tests see the connector's own exception type.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            // The body is expected to have written its result into this final slot of the argument
            // array it was given.
            return context.MethodSignatureArgs[context.MethodSignatureArgs.Length - 1];
        }

        public static object Run(object connector, string body, Method method, MethodInstanceType type, params object[] args)
        {
            // The args array becomes the context's MethodSignatureArgs and must include the return
            // slot. For example, one input plus the result means two elements.
            return Run(connector, body, Context(method, type, args));
        }
    }
}
