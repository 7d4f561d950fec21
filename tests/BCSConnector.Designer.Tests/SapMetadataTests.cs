/*
 * Tests the wizards' SAP side. That covers table and function search through SAPHelper, entities
 * and methods built by ObjectHelper, copying and deleting entities on the LOB system, and
 * TypeHelper's checks of values against ABAP types. Models come from Designer and are checked with
 * Designer.Validate. One test also publishes to a fresh site, to show that methods rebuilt after a
 * field rename still save.
 */
using System.Data;
using System.Linq;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;
using ERPConnect;
using Xunit;

namespace BCSConnector.Designer.Tests
{
    /// <summary>Job 3: the new entity and new method wizards on SAP metadata, and the method edits they rest on.</summary>
    public class SapMetadataTests
    {
        [Fact]
        public void TableEntity_FromSearch_GetsFieldsKeyAndReadMethods_AndCopies()
        {
            // The "SC*" pattern returns a DataTable whose Name column lists matching tables, SCARR
            // among them.
            DataTable tables = SAPHelper.SearchTables(Designer.Sap(), "SC*");
            Assert.Contains(tables.Rows.Cast<DataRow>(), r => (string)r["Name"] == "SCARR");

            ModelInfo model = Designer.NewModelWithAirlines();
            EntityInfo airlines = model.LobSystem.Entities[0];
            Assert.Equal(ObjectTypes.Table, airlines.ObjectType);
            Assert.Equal("System.String", airlines.Fields["CARRNAME"].TypeName);
            Assert.Equal(new[] { "CARRID" }, airlines.Identifiers.Select(f => f.FieldName));
            // The finder is looked up by the default method name from the StringTable resources,
            // so this test follows that resource text.
            MethodInfo finder = airlines.Methods[StringTable("DefaultMethodReadTableName")];
            Assert.Equal(MethodTypes.Finder, finder.MethodType);
            // The table finder gets exactly one filter, and it is mapped to the key field CARRID.
            Assert.Equal("CARRID", finder.FilterDescriptors.Single().MappingName);

            model.LobSystem.CopyEntity(airlines);
            model.LobSystem.CopyEntity(airlines);
            // The first copy is named "Copy of SCARR". Because that name is taken, the second copy
            // gets a " (2)" suffix.
            Assert.Equal(new[] { "SCARR", "Copy of SCARR", "Copy of SCARR (2)" }, model.LobSystem.Entities.Select(e => e.Name));
            // Removing the first copy leaves the original and the second copy.
            model.LobSystem.DeleteEntity(model.LobSystem.Entities[1]);
            Assert.Equal(2, model.LobSystem.Entities.Count);
        }

        [Fact]
        public void FunctionEntity_GetsAMethodOfEachType()
        {
            DataTable functions = SAPHelper.SearchFunction(Designer.Sap(), "BAPI_AIRLINE*");
            // The BAPI_AIRLINE* pattern matches five functions.
            Assert.Equal(5, functions.Rows.Count);

            EntityInfo airlines = Designer.AirlineFunctionEntity();
            // The entity is built from the AIRLINE_LIST table parameter, so its structure is SCARR
            // and its fields are SCARR's columns.
            Assert.Equal("SCARR", airlines.StructureName);
            Assert.Equal(new[] { "CARRID", "CARRNAME", "CURRCODE", "URL" }, airlines.Fields.Select(f => f.FieldName));

            MethodInfo finder = airlines.Methods.Single(m => m.MethodType == MethodTypes.Finder);
            Assert.Equal(new[] { "AIRLINE", "CURRENCY", "MAX_ROWS" }, finder.InputParameters.Select(p => p.Name));
            Assert.Equal("AIRLINE_LIST", finder.ReturnParameter.Name);
            Assert.Equal(RFCTYPE.INT, finder.InputParameters["MAX_ROWS"].ABAPType.Type);
            Assert.Equal("Import", airlines.Methods.Single(m => m.MethodType == MethodTypes.SpecificFinder).ReturnParameter.Type);
            // The creator maps the whole AIRLINE_DATA structure to the entity through the
            // "<<ENTITY>>" marker rather than to a single field.
            Assert.Equal("<<ENTITY>>", airlines.Methods.Single(m => m.MethodType == MethodTypes.Creator).InputParameters["AIRLINE_DATA"].MappingName);
            Assert.Equal(new[] { "AIRLINEID", "AIRLINE_DATA" }, airlines.Methods.Single(m => m.MethodType == MethodTypes.Updater).InputParameters.Select(p => p.Name));

            ModelInfo model = Designer.NewModelWithAirlines();
            model.LobSystem.Entities.Add(airlines);
            Assert.Empty(Designer.Validate(model).Errors);

            // Asking for a creator built from the delete BAPI throws FunctionException instead of
            // returning a method.
            Assert.Throws<FunctionException>(() => ObjectHelper.CreateNewCreatorMethod(Designer.Sap().ToR3ConnectionString(), airlines, "BAPI_AIRLINE_DELETE"));
        }

        [Fact]
        public void NewTableMethods_MapTheKeyByItsSapFieldName()
        {
            ModelInfo model = Designer.NewModelWithAirlines();
            EntityInfo airlines = model.LobSystem.Entities[0];
            // Only the display name changes, so CARRID stays the SAP field name.
            airlines.Fields["CARRID"].Name = "AirlineCode";
            airlines.Methods.Clear();
            string connection = Designer.Sap().ToR3ConnectionString();
            // With no function name, the builders make table read methods. Validation and Publish
            // both succeed only if these methods map the key by the SAP field name CARRID, not by
            // the display name "AirlineCode".
            airlines.Methods.Add(ObjectHelper.CreateNewFinderMethod(connection, airlines, null));
            airlines.Methods.Add(ObjectHelper.CreateNewSpecificFinderMethod(connection, airlines, null));

            Assert.Empty(Designer.Validate(model).Errors);
            Designer.Publish(model, Designer.SharePoint());
        }

        [Fact]
        public void MethodEdits_CheckValuesAgainstAbapTypesAndFilterFields()
        {
            string message;
            object converted;
            // "LUFT" has four characters and the CHAR type allows three, so the check fails and
            // its message names that limit.
            Assert.False(TypeHelper.ValidateValueForABAPTypeCompatibility("LUFT", new ABAPType(RFCTYPE.CHAR, 3, 0), "AIRLINE", "input parameter", false, out message, out converted));
            Assert.Contains("Maximum characters allowed: 3", message);
            // Eight digits fit a DATE of length 8, so this check passes.
            Assert.True(TypeHelper.ValidateValueForABAPTypeCompatibility("20240110", new ABAPType(RFCTYPE.DATE, 8, 0), "DATE", "input parameter", false, out message, out converted));
            // "x" cannot be read as an INT.
            Assert.False(TypeHelper.ValidateValueForABAPTypeCompatibility("x", new ABAPType(RFCTYPE.INT, 4, 0), "MAX_ROWS", "input parameter", false, out message, out converted));

            ModelInfo model = Designer.NewModelWithAirlines();
            EntityInfo airlines = model.LobSystem.Entities[0];
            MethodInfo finder = airlines.Methods.Single(m => m.MethodType == MethodTypes.Finder);
            // An equality filter on the CARRNAME field of the table finder still validates without
            // errors.
            finder.FilterDescriptors.Add(new FilterDescriptorInfo { Name = "Name", Type = FilterTypes.ComparisonEqual, MappingName = "CARRNAME", MappingType = MappingTypes.Field, ParameterName = "name", DefaultValue = "Lufthansa" });
            Assert.Empty(Designer.Validate(model).Errors);

            model.LobSystem.Entities.Add(Designer.AirlineFunctionEntity());
            MethodInfo list = model.LobSystem.Entities[1].Methods.Single(m => m.MethodType == MethodTypes.Finder);
            list.FilterDescriptors.Add(new FilterDescriptorInfo { Name = "Rows", Type = FilterTypes.ComparisonGreaterThan, MappingName = "MAX_ROWS", MappingType = MappingTypes.InputParameter, ParameterName = "rows", DefaultValue = "5" });
            // A greater-than filter mapped to the MAX_ROWS input parameter of the function finder,
            // named ReadList, gives a validation error about that filter.
            Assert.Contains(Designer.Validate(model).Errors, m => m.Message.StartsWith("The filter 'Rows' of method 'ReadList'"));

            // "-/-" contains no character that is valid in an identifier, so the converted name is
            // empty.
            Assert.Equal(string.Empty, ConvertHelper.ConvertNameToValidIdentifier("-/-"));
        }

        private static string StringTable(string key)
        {
            // ResourceManager.GetString returns null for a key the resources do not have.
            return Resources.StringTable.ResourceManager.GetString(key);
        }
    }
}
