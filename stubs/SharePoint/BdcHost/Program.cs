// BDC host example: the SharePoint BDC runtime's part for the BCS connector, and no more. It builds a
// model in memory as the BCS designer (002) writes it: a LobSystemInstance that signs on to the SAP
// stand-in, the entity "Airline" on table SCARR, a Finder with a wildcard and a limit filter, and a
// SpecificFinder on the function BAPI_AIRLINE_GETDETAIL. It loads the connector named by the LobSystem's
// SystemUtilityTypeName (Connector, or ConnectorECS with "ecs" as argument), calls ExecuteStatic and
// enumerates what the connector put into the return slot. Without a licence in the farm (ECS_FARM_FILE,
// or a farm in memory) the connector refuses with the BDC runtime exception, which is printed. Last it
// calls Runtime.Activate, the gate of generated connectors.
using System;
using System.Collections;
using Microsoft.BusinessData.Host;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.Runtime;

namespace BCSConnector.BdcHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string systemUtilityTypeName = args.Length > 0 && args[0] == "ecs"
                ? "BCSConnector.ConnectorECS, BCSConnector"
                : "BCSConnector.Connector, BCSConnector";
            var connector = (ISystemUtility)Activator.CreateInstance(Type.GetType(systemUtilityTypeName, true));
            Console.WriteLine("Connector: " + connector.GetType().FullName);

            var instance = new LobSystemInstance();
            instance.Properties["Client"] = "800";
            instance.Properties["Language"] = "EN";
            instance.Properties["UserName"] = "ECSUSER";
            instance.Properties["Password"] = "Welcome1";
            instance.Properties["ConnectionType"] = "ApplicationServer";
            instance.Properties["Host"] = "localhost";
            instance.Properties["System"] = "00";
            instance.Properties["Unicode"] = "True";
            instance.Properties["ECSServiceApplication"] = "ERPConnect Services";

            var airline = new DataClass { Name = "Airline", Namespace = "SAP" };
            airline.Properties["ObjectType"] = "Table";
            airline.Properties["ObjectName"] = "SCARR";
            airline.Properties["StructureFields"] = "CARRID#System.String#AirlineCode#1#6|CARRNAME#System.String#Name#1#40";
            airline.Properties["StructureFields2"] = "CURRCODE#System.String#Currency#1#10|URL#System.String#Url#0#510";

            var finder = new Method { Name = "ReadList", DataClass = airline };
            finder.Properties["ObjectName"] = "SCARR";
            finder.Properties["InputParameters"] = string.Empty;
            finder.Parameters.Add(Filter("name", 0, "CARRNAME", FilterType.Wildcard));
            finder.Parameters.Add(Filter("limit", 1, "Limit", FilterType.Limit));
            finder.Parameters.Add(new Parameter { Name = "airlines", Direction = DirectionType.Return, OrdinalNumber = 2, RootTypeDescriptor = new TypeDescriptor { Name = "Airlines", TypeName = "BCSConnector.EntityObjectCollection, BCSConnector" } });
            Run(connector, new MethodInstance { Name = "ReadList", MethodInstanceType = MethodInstanceType.Finder, Method = finder }, instance, new object[] { "*Air*", 10, null });

            var detail = new DataClass { Name = "AirlineDetail", Namespace = "SAP" };
            detail.Properties["ObjectType"] = "Function";
            detail.Properties["ObjectName"] = "BAPI_AIRLINE_GETDETAIL";
            detail.Properties["StructureFields"] = airline.Properties["StructureFields"];
            var specificFinder = new Method { Name = "ReadItem", DataClass = detail };
            specificFinder.Properties["ObjectName"] = "BAPI_AIRLINE_GETDETAIL";
            specificFinder.Properties["InputParameters"] = "AIRLINEID#System.String#CHAR,6,0##CARRID";
            specificFinder.Properties["ReturnParameters"] = "AIRLINE_DATA|Import~AIRLINE_DATA#Import~RETURN";
            specificFinder.Parameters.Add(new Parameter { Name = "AIRLINEID", Direction = DirectionType.In, OrdinalNumber = 0, RootTypeDescriptor = new TypeDescriptor { Name = "AIRLINEID", LobName = "CARRID", TypeName = "System.String" } });
            specificFinder.Parameters.Add(new Parameter { Name = "airline", Direction = DirectionType.Return, OrdinalNumber = 1, RootTypeDescriptor = new TypeDescriptor { Name = "Airline", TypeName = "BCSConnector.EntityObject, BCSConnector" } });
            Run(connector, new MethodInstance { Name = "ReadItem", MethodInstanceType = MethodInstanceType.SpecificFinder, Method = specificFinder }, instance, new object[] { "LH", null });

            try
            {
                Runtime.Activate();
                Console.WriteLine("Runtime.Activate: licensed");
            }
            catch (Exception e)
            {
                Console.WriteLine("Runtime.Activate refused: " + e.GetType().FullName + ": " + e.Message);
            }
            return 0;
        }

        private static Parameter Filter(string name, byte ordinal, string field, FilterType type)
        {
            var parameter = new Parameter { Name = name, Direction = DirectionType.In, OrdinalNumber = ordinal };
            parameter.Properties["MappingType"] = "Field";
            parameter.RootTypeDescriptor = new TypeDescriptor
            {
                Name = field,
                TypeName = type == FilterType.Limit ? "System.Int32" : "System.String",
                FilterDescriptor = new FilterDescriptor { Type = type }
            };
            return parameter;
        }

        /// <summary>What the BDC runtime does for one method instance: executes it and reads the return slot.</summary>
        private static void Run(ISystemUtility connector, MethodInstance methodInstance, LobSystemInstance instance, object[] args)
        {
            Console.WriteLine();
            Console.WriteLine(methodInstance.MethodInstanceType + " '" + methodInstance.Name + "' on " + methodInstance.Method.DataClass.Name);
            try
            {
                connector.ExecuteStatic(methodInstance, instance, args, null);
            }
            catch (RuntimeException e)
            {
                Console.WriteLine("  " + e.GetType().FullName + ": " + e.Message);
                Console.WriteLine("  caused by " + e.InnerException.GetType().FullName + ": " + e.InnerException.Message);
                return;
            }
            object result = args[args.Length - 1];
            IEnumerable items = result as IEnumerable ?? new[] { result };
            foreach (IFieldAccessor item in items)
                Console.WriteLine("  " + item.GetFieldValue("AirlineCode") + "  " + item.GetFieldValue("Name") + "  " + item.GetFieldValue("Currency"));
        }
    }
}
