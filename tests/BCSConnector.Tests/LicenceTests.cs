/*
 * Checks that, with no licence in the farm, both the connector's ExecuteStatic and the runtime's
 * Activate refuse. ExecuteStatic wraps the SPException "No licenses available." in a BDC
 * RuntimeException whose message names the method instance, entity and namespace.
 */
using Microsoft.BusinessData.Host;
using Microsoft.BusinessData.MetadataModel;
using Microsoft.BusinessData.Runtime;
using Microsoft.SharePoint;
using Xunit;

namespace BCSConnector.Tests
{
    /// <summary>
    /// The farm holds no licence, and none is made: the connector and the runtime gate refuse.
    /// </summary>
    public class LicenceTests
    {
        [Fact]
        public void ExecuteStaticRefusesWithTheBdcRuntimeException()
        {
            // Model.Method always names the entity "Entity" in namespace "SAP", which is where
            // those two names in the expected message come from. The single argument slot matches
            // the one return parameter that Return adds.
            Method method = Model.Method("Table", "SCARR", Model.AirlineFields).Return();
            var e = Assert.Throws<RuntimeException>(() => new Connector().ExecuteStatic(new MethodInstance { Name = "ReadList", MethodInstanceType = MethodInstanceType.Finder, Method = method }, Model.Instance(), new object[1], null));

            Assert.Equal("MethodInstance with Name 'ReadList' on Entity (External Content Type) with Name 'Entity' in Namespace 'SAP' failed unexpectedly with the message 'No licenses available.'.", e.Message);
            Assert.IsType<SPException>(e.InnerException);
        }

        [Fact]
        public void RuntimeActivateRefuses()
        {
            Assert.Equal("No licenses available.", Assert.Throws<SPException>(() => Runtime.Activate()).Message);
        }
    }
}
