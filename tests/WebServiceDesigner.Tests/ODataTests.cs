/*
 * Runs an OData web service end to end against a SharePoint farm built per test instance in a new
 * folder. The constructor finds a free loopback port and registers the service, its proxy, an
 * application pool and the ECS application. It then reads the service's .svc directive to create
 * the factory and open a host at the application's URI. The test generates the Airlines solution,
 * installs it, loads the built assembly and expects both a read and a write to be refused for lack
 * of a licence before it uninstalls. Dispose tears the host down and clears the farm file
 * variable.
 */
using System;
using System.Collections.Generic;
using System.Data.Services;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Text.RegularExpressions;
using ERPConnectServices;
using ERPConnectServices.OData;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using WebServiceDesigner.Core;
using WebServiceDesigner.DataModels;
using WebServiceDesigner.Generators.SharePoint;
using WebServiceDesigner.Helpers;
using Xunit;

namespace WebServiceDesigner.Tests
{
    /// <summary>
    /// An OData web service for SharePoint, served by a farm of its own whose service application
    /// ECS has its endpoint open and holds no licence.
    /// </summary>
    public class ODataTests : IDisposable
    {
        /// <summary>
        /// Opened at the end of the constructor and aborted in Dispose; it serves the ECS
        /// application's endpoint that the generated data context calls.
        /// </summary>
        private readonly ServiceHostBase _host;

        public ODataTests()
        {
            // Each instance points the farm at its own farm.xml in a new folder, so no farm state
            // is shared between tests.
            Environment.SetEnvironmentVariable(SPFarm.FarmFileVariable, Path.Combine(TestData.NewFolder(), "farm.xml"));
            // Binding to port 0 lets the system pick a free port; the listener is stopped once the
            // port has been recorded, leaving it free for the service host.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            SPServer.Local.Address = "127.0.0.1";
            SPServer.Local.Update();
            SPIisWebServiceSettings.Default.HttpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            SPIisWebServiceSettings.Default.Update();
            listener.Stop();

            // The service, its proxy and the pool are each updated before the application is
            // created from them, and the proxy named "ECS" matches the package's
            // ServiceApplication.
            var service = new ERPConnectService(SPFarm.Local);
            service.Update();
            new ERPConnectServiceProxy(SPFarm.Local).Update();
            var pool = new SPIisWebServiceApplicationPool("Pool", SPFarm.Local);
            pool.Update();
            var application = ERPConnectServiceApplication.Create("ECS", service, pool);
            service.CreateProxy("ECS", true, application, null).Update();

            string directive = File.ReadAllText(SPUtility.GetCurrentGenericSetupPath(@"WebServices\ERPConnectServices\ERPConnectService.svc"));
            // The first regex group captures the Factory attribute's type name; GetType throws if
            // the type isn't found, and the true argument to CreateInstance allows a non-public
            // constructor.
            var factory = (ServiceHostFactoryBase)Activator.CreateInstance(Type.GetType(Regex.Match(directive, "Factory=\"([^\"]+)\"").Groups[1].Value, true), true);
            // The Service attribute's value is the constructor string, and the application's URI
            // is the only base address.
            _host = factory.CreateServiceHost(Regex.Match(directive, "Service=\"([^\"]+)\"").Groups[1].Value, new[] { application.Uri });
            _host.Open();
        }

        public void Dispose()
        {
            // Abort closes the host at once without waiting for calls in progress.
            _host.Abort();
            // Unsets the farm file variable so that it no longer points to this test's farm.
            Environment.SetEnvironmentVariable(SPFarm.FarmFileVariable, null);
        }

        /// <summary>
        /// As the designer builds it: the entity set Airlines of the custom data type Airline (key
        /// ID), read from table SCARR; an airline is created with BAPI_AIRLINE_CREATE.
        /// </summary>
        private static PackageInfo Airlines()
        {
            // ServiceApplication "ECS" names the application that the fixture creates.
            var package = new PackageInfo { Name = "Airlines", ServiceApplication = "ECS", TargetPlatform = "ERPConnect Services SharePoint" };
            package.WebService.Type = WebServiceTypes.OData;
            var airline = new CustomDataTypeInfo { Name = "Airline" };
            airline.PropertyDescriptors.Add(new PropertyDescriptorInfo { Name = "ID", DataType = "String" });
            airline.PropertyDescriptors.Add(new PropertyDescriptorInfo { Name = "Name", DataType = "String" });
            package.WebService.CustomDataTypes.Add(airline);

            // SetOperations is called before GetAllOperation and CreateOperation are used below.
            var resourceType = new ResourceTypeInfo { CustomDataTypeName = "Airline", DataServiceKeyName = "ID", EntitySetName = "Airlines" };
            resourceType.SetOperations();
            var table = SAPHelper.CreateTableActivityInfo(SapTests.Connection(), "SCARR", "Airlines");
            // The output mapping turns the rows of the table result into a list of Airline, with
            // each setter copying one SCARR field into one property.
            var rows = new MappingInfo(MappingDirections.Output) { Name = "result", DataType = "List of Airline", Value = "${Table:RESULT}" };
            rows.Setters.Add(new MappingSetterInfo { Name = "ID", DataType = "String", Value = "${Field:CARRID}" });
            rows.Setters.Add(new MappingSetterInfo { Name = "Name", DataType = "String", Value = "${Field:CARRNAME}" });
            table.Mappings.Add(rows);
            resourceType.GetAllOperation.Activities.Add(table);
            resourceType.CreateOperation.Activities.Add(SAPHelper.CreateFunctionActivityInfo(SapTests.Connection(), "BAPI_AIRLINE_CREATE", "Create an airline"));
            package.WebService.ResourceTypes.Add(resourceType);
            return package;
        }

        [Fact]
        public void ExportDeployAndReadOrWriteUpToTheLicenceRefusal()
        {
            // The generator compiles against files in the program folder, so that folder must be
            // current first.
            Generation.EnterProgramFolder();
            var generator = new SharePointSolutionGenerator(Airlines());
            generator.CreateSolution();
            // The .svc file must name the generated factory type in the Airlines assembly.
            Assert.Contains("Factory=\"ERPConnectServices.WebServices.AirlinesMultipleBaseAddressDataServiceHostFactory, Airlines,",
                File.ReadAllText(Path.Combine(generator.OutputDirectory, "ISAPI", "Airlines.svc")));
            var progress = new List<string>();
            // The progress messages are only collected; the empty string and Guid.Empty are passed
            // as given.
            SharePointHelper.InstallSolution(generator.SolutionPath, new Guid(generator.FeatureID), string.Empty, Guid.Empty, progress.Add);
            // After installation exactly one package is registered, and it is Airlines.
            Assert.Equal("Airlines", Assert.Single(SharePointHelper.GetPackages()).Name);

            Assembly assembly = Assembly.LoadFrom(Path.Combine(generator.OutputDirectory, generator.AssemblyName));
            var context = (ECSDataContext)Activator.CreateInstance(assembly.GetType("ERPConnectServices.WebServices.AirlinesContext"));
            // The data service reads an entity set by reflection; its HandleException unwraps the error.
            var read = Assert.Throws<TargetInvocationException>(() => context.GetType().GetProperty("Airlines").GetValue(context, null));
            // The licence refusal surfaces as a DataServiceException with HTTP status 400.
            var refusal = Assert.IsType<DataServiceException>(read.InnerException);
            Assert.Equal("No licenses available.", refusal.Message);
            Assert.Equal(400, refusal.StatusCode);

            // A write goes through CreateResource and SetValue, and the refusal arrives only at
            // SaveChanges.
            object airline = context.CreateResource("Airlines", "ERPConnectServices.WebServices.Airline");
            context.SetValue(airline, "ID", "ZZ");
            Assert.Equal("No licenses available.", Assert.Throws<DataServiceException>(() => context.SaveChanges()).Message);

            // Uninstalls by the lower-case solution file name, with the same feature ID used to
            // install.
            SharePointHelper.UninstallSolution(generator.SolutionFileName.ToLower(), new Guid(generator.FeatureID), progress.Add);
        }
    }
}
