/*
 * Runs the direct-RFC connector through each method type against the SAP system the model's
 * instance names: finders on functions and tables, specific finders, creators, updaters and
 * deleters. It also covers the checks that refuse bad models, arguments and sign-ons. Each test
 * builds a method definition with Model.Method and adds its inputs and filters. It then calls
 * Model.Run with the connector, the entry point name, the method type and the arguments in
 * parameter order. The constructor sets the invariant culture so dates and decimals compare as
 * written; the one test that switches culture restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using BCSConnector.Helper;
using ERPConnect;
using Microsoft.BusinessData.Host;
using Microsoft.BusinessData.Infrastructure.SecureStore;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.Runtime;
using Microsoft.Office.SecureStoreService.Server;
using Microsoft.SharePoint;
using Xunit;

namespace BCSConnector.Tests
{
    /// <summary>
    /// Jobs 1-5 and 7 of the direct-RFC connector, behind the licence check, against the SAP stand-in:
    /// airlines (SCARR, BAPI_AIRLINE_*) and flights (SFLIGHT).
    /// </summary>
    public class ConnectorTests
    {
        /// <summary>
        /// SFLIGHT fields in the model's format: entries separated by pipes, parts by hashes, with
        /// the third part the name the entity uses, such as Flight for CONNID and Occupied for
        /// SEATSOCC.
        /// </summary>
        private const string FlightFields = "CARRID#System.String#Airline#1#6|CONNID#System.String#Flight#1#4###NRLZ|FLDATE#System.String#Date#1#16###DTFd|PRICE#System.Decimal#Price#1#15###DCFN|SEATSOCC#System.Int32#Occupied#1#4";

        private readonly Connector _connector = new Connector();

        public ConnectorTests()
        {
            // Fixes this thread's culture so formatted values such as 422.94 and 01/10/2024
            // compare the same on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Builds a BAPI_AIRLINE_GETLIST definition whose CURRENCY input maps to CURRCODE and whose
        /// MAX_ROWS carries 10 in its description; the rows come from the AIRLINE_LIST table, and
        /// RETURN is also named as an import.
        /// </summary>
        private static Method AirlineList()
        {
            return Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_GETLIST",
                "CURRENCY#System.String#CHAR,10,0##CURRCODE|MAX_ROWS#System.Int32#INT,4,0#10#", "AIRLINE_LIST|Table~AIRLINE_LIST#Import~RETURN");
        }

        [Fact]
        public void FinderOnFunctionSendsInputFiltersToSapAndFiltersFieldsInMemory()
        {
            Method method = AirlineList()
                .In("CURRENCY", filter: FilterType.Comparison, op: "ComparisonEqual", mapping: "InputParameter")
                .In("CARRNAME", filter: FilterType.Wildcard)
                .In("Limit", "System.Int32", filter: FilterType.Limit)
                .Return();

            // CURRENCY goes to SAP as an input parameter, while CARRNAME's wildcard filters the
            // returned rows in memory: EUR, then *Air*, leaves only AF. A limit of 0 does not
            // empty the result.
            Assert.Equal(new[] { "AF" }, Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethod", method, MethodInstanceType.Finder, "EUR", "*Air*", 0, null)));
            // The limit caps the rows left by the filter: four airlines match.
            Assert.Equal(2, Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethod", method, MethodInstanceType.Finder, null, "*Air*", 2, null)).Length);
        }

        [Fact]
        public void FinderOnFunctionRefusesAnInputWithoutAUsableFilter()
        {
            // ComparisonLike is not a usable filter for a parameter mapped as input, so the
            // connector refuses the definition.
            Method method = AirlineList().In("CURRENCY", filter: FilterType.Comparison, op: "ComparisonLike", mapping: "InputParameter").Return();

            var e = Assert.Throws<SPException>(() => Model.Run(_connector, "ExecuteStaticFinderMethod", method, MethodInstanceType.Finder, "EUR", null));
            Assert.Equal("Parameter 'CURRENCY' does not contain a filter description for method definition 'Method' for method type 'Finder'.", e.Message);
        }

        [Fact]
        public void FinderOnTableReadsWithTheFiltersAndTheModelsWhereClause()
        {
            Method method = Model.Method("Table", "SCARR", Model.AirlineFields)
                .In("CARRNAME", filter: FilterType.Wildcard)
                .In("CARRID", filter: FilterType.Comparison, op: "ComparisonGreaterThanOrEqual")
                .In("Limit", "System.Int32", filter: FilterType.Limit)
                .Return();
            method.Properties["TableWhereClause"] = "CURRCODE <> 'EUR'";

            // Names containing Air, codes from B upward and a currency other than EUR together
            // leave SQ and UA.
            Assert.Equal(new[] { "SQ", "UA" }, Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethodForTable", method, MethodInstanceType.Finder, "*Air*", "B", 0, null)));
            // From A upward with a limit of 1, the first match is AA.
            Assert.Equal(new[] { "AA" }, Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethodForTable", method, MethodInstanceType.Finder, "*Air*", "A", 1, null)));
            // A quote in a value is doubled, so it stays inside the literal.
            Assert.Empty(Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethodForTable", method, MethodInstanceType.Finder, "O'Hare*", "A", 0, null)));
            // An OR in the model's clause stays inside it: Lufthansa's name has no "Air".
            method.Properties["TableWhereClause"] = "CURRCODE = 'SGD' OR CARRID = 'LH'";
            // Because the model's clause is parenthesised, the wildcard and the comparison apply
            // to both of its branches, so only SQ remains.
            Assert.Equal(new[] { "SQ" }, Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethodForTable", method, MethodInstanceType.Finder, "*Air*", "A", 0, null)));
        }

        [Fact]
        public void NumericDefaultValuesReadTheSameUnderAnyServerCulture()
        {
            // A string-typed parameter with a decimal default written with a dot. Under de-DE the
            // comma is the decimal separator, yet asking for System.Decimal must still give
            // 422.94.
            var price = new Parameter { Name = "PRICE", Direction = DirectionType.In, RootTypeDescriptor = new TypeDescriptor { Name = "PRICE", TypeName = "System.String" } };
            price.Properties["DefaultValue"] = "422.94";
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(422.94m, BCSConnector.Objects.Parameter.CreateFrom(price).GetValueOrDefault(null, "System.Decimal"));
            }
            finally
            {
                // Restores the culture so later tests on this thread keep the invariant one.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FinderOnTableRefusesLongWildcardsAndPassesOnSapWhereClauseErrors()
        {
            Method method = Model.Method("Table", "SCARR", Model.AirlineFields).In("CARRNAME", filter: FilterType.Wildcard).Return();

            // Without its stars the value is 21 characters, so it exceeds the 20 the message names
            // whether or not the wildcards count.
            var tooLong = Assert.Throws<InvalidOperationException>(() => Model.Run(_connector, "ExecuteStaticFinderMethodForTable", method, MethodInstanceType.Finder, "*Airlines of the world*", null));
            Assert.Equal("Value for LIKE condition is longer than 20 characters.", tooLong.Message);

            // SAP does not know the COUNTRY column, so SAP's ERPException reaches the caller as it
            // is rather than as an SPException.
            method.Properties["TableWhereClause"] = "COUNTRY = 'US'";
            var sap = Assert.Throws<ERPException>(() => Model.Run(_connector, "ExecuteStaticFinderMethodForTable", method, MethodInstanceType.Finder, "*", null));
            Assert.Equal("A dynamically specified column name is unknown.", sap.Message);
        }

        [Fact]
        public void SpecificFinderOnFunctionReturnsTheImportStructureOrTheFirstTableRow()
        {
            // AIRLINEID takes its value from the entity's CARRID identifier, and the entity is
            // read from the AIRLINE_DATA import structure.
            Method detail = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_GETDETAIL",
                "AIRLINEID#System.String#CHAR,6,0##CARRID", "AIRLINE_DATA|Import~AIRLINE_DATA#Import~RETURN").In("AIRLINEID", lobName: "CARRID").Return();
            var airline = (EntityObject)Model.Run(_connector, "ExecuteStaticSpecificFinderMethod", detail, MethodInstanceType.SpecificFinder, "LH", null);
            Assert.Equal("Lufthansa", airline.GetFieldValue("Name"));
            Assert.Equal("EUR", airline.GetFieldValue("Currency"));

            // With a table as the result, the specific finder takes the first row of AIRLINE_LIST,
            // and the AIRLINE input selects SQ.
            Method list = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_GETLIST",
                "AIRLINE#System.String#CHAR,6,0##CARRID", "AIRLINE_LIST|Table~AIRLINE_LIST").In("AIRLINE", lobName: "CARRID").Return();
            airline = (EntityObject)Model.Run(_connector, "ExecuteStaticSpecificFinderMethod", list, MethodInstanceType.SpecificFinder, "SQ", null);
            Assert.Equal("Singapore Airlines", airline.GetFieldValue("Name"));

            // XX matches no airline, so there is no row to return.
            var e = Assert.Throws<SPException>(() => Model.Run(_connector, "ExecuteStaticSpecificFinderMethod", list, MethodInstanceType.SpecificFinder, "XX", null));
            Assert.StartsWith("No record is returned for the given parameters", e.Message);
        }

        [Fact]
        public void SpecificFinderOnTableMatchesTheIdentifiersInSapFormat()
        {
            Method method = Model.Method("Table", "SFLIGHT", FlightFields).In("CARRID").In("CONNID").In("FLDATE").Return();

            // The arguments come in display form, which the test's name says is matched in SAP
            // format; the flight number reads back as 400.
            var flight = (EntityObject)Model.Run(_connector, "ExecuteStaticSpecificFinderMethodForTable", method, MethodInstanceType.SpecificFinder, "LH", "400", "01/15/2024", null);
            Assert.Equal(319, flight.GetFieldValue("Occupied"));
            Assert.Equal("400", flight.GetFieldValue("Flight"));

            // A date one day later has no flight, so the lookup fails.
            var e = Assert.Throws<SPException>(() => Model.Run(_connector, "ExecuteStaticSpecificFinderMethodForTable", method, MethodInstanceType.SpecificFinder, "LH", "400", "01/16/2024", null));
            Assert.StartsWith("No record is returned for the given parameters", e.Message);
        }

        [Fact]
        public void CreatorUpdaterAndDeleterWriteThroughTheFunctions()
        {
            Method detail = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_GETDETAIL",
                "AIRLINEID#System.String#CHAR,6,0##CARRID", "AIRLINE_DATA|Import~AIRLINE_DATA").In("AIRLINEID", lobName: "CARRID").Return();
            // Reads ZZ back through BAPI_AIRLINE_GETDETAIL after each write, so every step is
            // checked against SAP and not against the object sent.
            Func<EntityObject> read = () => (EntityObject)Model.Run(_connector, "ExecuteStaticSpecificFinderMethod", detail, MethodInstanceType.SpecificFinder, "ZZ", null);

            EntityObject created = Model.Airline("ZZ", "Zed Air", "EUR");
            // AIRLINE_DATA is typed as EntityObject with <<ENTITY>> as its last part, and it is
            // filled from the entity argument.
            Method creator = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_CREATE", "AIRLINE_DATA#BCSConnector.EntityObject###<<ENTITY>>").In("airline");
            Model.Run(_connector, "ExecuteStaticCreatorMethod", creator, MethodInstanceType.Creator, created);
            Assert.Equal("Zed Air", read().GetFieldValue("Name"));

            EntityObject changed = Model.Airline("ZZ", "Zed Airways", "USD");
            Method updater = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_CHANGE",
                "AIRLINEID#System.String#CHAR,6,0##CARRID|AIRLINE_DATA#BCSConnector.EntityObject###<<ENTITY>>").In("AIRLINEID", lobName: "CARRID").In("airline");
            Model.Run(_connector, "ExecuteStaticUpdaterMethod", updater, MethodInstanceType.Updater, "ZZ", changed);
            Assert.Equal("Zed Airways", read().GetFieldValue("Name"));
            Assert.Equal("USD", read().GetFieldValue("Currency"));

            Method deleter = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_DELETE", "AIRLINEID#System.String#CHAR,6,0##CARRID").In("AIRLINEID", lobName: "CARRID");
            Model.Run(_connector, "ExecuteStaticDeleterMethod", deleter, MethodInstanceType.Deleter, "ZZ");
            // After the delete, the detail read does not throw; it returns an entity whose airline
            // code is empty.
            Assert.Equal(string.Empty, read().GetFieldValue("AirlineCode"));
        }

        [Fact]
        public void WritersRefuseMissingArgumentsAndValuesLongerThanTheAbapField()
        {
            Method creator = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_CREATE", "AIRLINE_DATA#BCSConnector.EntityObject###<<ENTITY>>").In("airline");
            // EURO12 is six characters, more than the 5 allowed for CURRCODE.
            EntityObject item = Model.Airline("ZY", "Zed", "EURO12");
            var tooLong = Assert.Throws<SPException>(() => Model.Run(_connector, "ExecuteStaticCreatorMethod", creator, MethodInstanceType.Creator, item));
            Assert.Equal("Value is too long for field 'CURRCODE'. Maximum characters allowed: 5.", tooLong.Message);

            // Passing a string where the creator expects an entity leaves it with no EntityObject
            // argument.
            var noEntity = Assert.Throws<SPException>(() => Model.Run(_connector, "ExecuteStaticCreatorMethod", creator, MethodInstanceType.Creator, "ZY"));
            Assert.Equal("No method parameter found of type EntityObject for method type 'Creator'.", noEntity.Message);

            // Without AIRLINEID, the updater has no parameter that identifies the existing
            // airline.
            Method updater = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_CHANGE", "AIRLINE_DATA#BCSConnector.EntityObject###<<ENTITY>>").In("airline");
            var noKey = Assert.Throws<SPException>(() => Model.Run(_connector, "ExecuteStaticUpdaterMethod", updater, MethodInstanceType.Updater, item));
            Assert.Equal("No method parameter found to identify the existing entity (PreUpdaterField) for method type 'Updater'.", noKey.Message);
        }

        [Fact]
        public void EntityObjectsCarryFormattedValuesAndEnumerateForTheBdcRuntime()
        {
            Method method = Model.Method("Table", "SFLIGHT", FlightFields).In("CARRID", filter: FilterType.Comparison, op: "ComparisonEqual").Return();
            object result = Model.Run(_connector, "ExecuteStaticFinderMethodForTable", method, MethodInstanceType.Finder, "AA", null);

            var flights = new List<IFieldAccessor>();
            // The enumerator hands out the entity objects the BDC runtime reads, each as an
            // IFieldAccessor; filtering on AA yields two flights.
            IEnumerator enumerator = _connector.CreateEntityInstanceDataEnumerator(result, null);
            while (enumerator.MoveNext())
                flights.Add((IFieldAccessor)enumerator.Current);

            Assert.Equal(2, flights.Count);
            Assert.Equal("17", flights[0].GetFieldValue("Flight"));
            // Fields with a format part in FlightFields come back as formatted strings, while
            // SEATSOCC stays an integer.
            Assert.Equal("01/10/2024", flights[0].GetFieldValue("Date"));
            Assert.Equal("422.94", flights[0].GetFieldValue("Price"));
            Assert.Equal(372, flights[0].GetFieldValue("Occupied"));
            // An unknown field reads as an empty string, and setting it stores the value, which
            // then reads back as given.
            Assert.Equal(string.Empty, flights[0].GetFieldValue("Unknown"));
            flights[0].SetFieldValue("Unknown", 1);
            Assert.Equal(1, flights[0].GetFieldValue("Unknown"));
        }

        [Fact]
        public void ModelErrorsStopTheContext()
        {
            object[] args = { null };
            Method unknownType = Model.Method("Structure", "SCARR", Model.AirlineFields).Return();
            unknownType.DataClass.Properties["ObjectType"] = "Unknown";
            // Model.Context raises each of these model errors while it builds the context, so no
            // call reaches the connector.
            Assert.Equal("The Entity property ObjectType is not valid.", Assert.Throws<InvalidOperationException>(() => Model.Context(unknownType, MethodInstanceType.Finder, args)).Message);

            Method noFields = Model.Method("Table", "SCARR", null).Return();
            Assert.Equal("The Entity property Fields is empty or the fields are not valid.", Assert.Throws<InvalidOperationException>(() => Model.Context(noFields, MethodInstanceType.Finder, args)).Message);

            // AIRLINE_LIST without its type part is rejected as an invalid ReturnParameters
            // property.
            Method badReturn = Model.Method("Function", "SCARR", Model.AirlineFields, "BAPI_AIRLINE_GETLIST", "", "AIRLINE_LIST").Return();
            Assert.Equal("Property 'ReturnParameters' is invalid for method 'Method'", Assert.Throws<ModelException>(() => Model.Context(badReturn, MethodInstanceType.Finder, args)).Message);

            LobSystemInstance noHost = Model.Instance();
            // Without Host the instance has no SAP connection to build.
            noHost.Properties.Remove("Host");
            Assert.Equal("The SAP connection is not valid.", Assert.Throws<InvalidOperationException>(() => Model.Context(Model.Method("Table", "SCARR", Model.AirlineFields).Return(), MethodInstanceType.Finder, args, noHost)).Message);
        }

        [Fact]
        public void SignsOnWithTheDesignersEncryptedPasswordOrTheSecureStoresCredentials()
        {
            Method method = Model.Method("Table", "SCARR", Model.AirlineFields).Return();
            // The instance carries the password encrypted with CryptoHelper, and the read returns
            // five airlines.
            Assert.Equal(5, Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethodForTable", Model.Context(method, MethodInstanceType.Finder, new object[1], Model.Instance(CryptoHelper.Encrypt("Welcome1"))))).Length);

            // Creates a target application with user name and password fields. While it holds no
            // credentials, sign-on fails even though the instance carries a password of its own.
            MemorySecureStore.Current.CreateApplication(new TargetApplication { ApplicationId = "SAP", CredentialManagementUrl = new Uri("http://portal/_layouts/SecureStoreSetCredentials.aspx?TargetAppId=SAP") },
                new[] { new TargetApplicationField { CredentialType = SecureStoreCredentialType.UserName }, new TargetApplicationField { CredentialType = SecureStoreCredentialType.Password } });
            LobSystemInstance instance = Model.Instance("not the password");
            instance.Properties["SecureStoreID"] = "SAP";
            Assert.Throws<AuthenticationException>(() => Model.Context(method, MethodInstanceType.Finder, new object[1], instance));

            // Once the store holds credentials for SAP, they are used in place of the instance's
            // password and the read succeeds.
            MemorySecureStore.Current.SetUserCredentials("SAP", SecureStoreCredentialType.UserName, "READER");
            MemorySecureStore.Current.SetUserCredentials("SAP", SecureStoreCredentialType.Password, "Reader#2");
            Assert.Equal(5, Model.Codes(Model.Run(_connector, "ExecuteStaticFinderMethodForTable", Model.Context(method, MethodInstanceType.Finder, new object[1], instance))).Length);
        }
    }
}
