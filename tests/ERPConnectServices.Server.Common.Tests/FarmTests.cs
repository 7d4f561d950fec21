/*
 * Checks values the common code keeps in the test's farm: WCF quotas for a service file, the proxy
 * named for a web service in the designer options, and trace output filtered by a registered
 * logging category. Each test writes first and then calls ReloadFarm, so the reads go through the
 * farm file as another process's would.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace ERPConnectServices.Server.Common.Tests
{
    public class FarmTests : FarmFixture
    {
        [Fact]
        public void WebServiceQuotasAreStoredInTheFarm()
        {
            ECSUtility.ConfigureWebServiceQuotas("ERPConnectService.svc");
            ReloadFarm();

            SPWcfServiceSettings settings = SPWebService.ContentService.WcfServiceSettings["ERPConnectService.svc"];
            Assert.Equal(int.MaxValue, settings.MaxReceivedMessageSize);
            Assert.Equal(int.MaxValue, settings.ReaderQuotasMaxStringContentLength);
            Assert.Equal(TimeSpan.FromMinutes(5), settings.ReceiveTimeout);
        }

        [Fact]
        public void ApplicationProxyComesFromTheWebServiceOptions()
        {
            // Before any designer options exist in the farm, every name gives null.
            Assert.Null(ECSUtility.GetApplicationProxy("Orders"));

            var options = new WebServiceOptionList();
            options.Add(new WebServiceOption("Orders", "App1 Proxy"));
            options.Add(new WebServiceOption("Stock", null));
            SPFarm farm = SPFarm.Local;
            farm.Properties.Add("WellanoSoftware_WebServiceDesigner_Options", options.ToXml());
            farm.Update();
            ReloadFarm();

            Assert.Equal("App1 Proxy", ECSUtility.GetApplicationProxy("Orders"));
            // A listed service with no proxy gives an empty string, while an unlisted or blank
            // name gives null, so empty and null mean different things.
            Assert.Equal(string.Empty, ECSUtility.GetApplicationProxy("Stock"));
            Assert.Null(ECSUtility.GetApplicationProxy("Other"));
            Assert.Null(ECSUtility.GetApplicationProxy(" "));
        }

        [Fact]
        public void LoggingServiceWritesTracesWithinTheCategoryLevel()
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                // Tracing before the logging service is stored in the farm still reaches the trace
                // listener.
                LoggingService.WriteTrace(TraceSeverity.Medium, "not registered {0}", "yet");
                new LoggingService().Update();
                LoggingService.WriteTrace(TraceSeverity.Unexpected, "scope {0} failed", "S1");
                // Verbose lies below the category level, so this line is filtered out.
                LoggingService.WriteTrace(TraceSeverity.Verbose, "verbose detail");
                // Flushing before the listener is removed makes buffered text reach the writer.
                Trace.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            string log = writer.ToString();
            Assert.Contains("Service Application\tMedium\tnot registered yet", log);
            Assert.Contains("ERPConnect Services\tService Application\tUnexpected\tscope S1 failed", log);
            Assert.DoesNotContain("verbose detail", log);
        }
    }
}
