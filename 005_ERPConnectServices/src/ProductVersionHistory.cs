/*
 * Holds the product's release history as one fixed, ordered list of version entries, built in code
 * when the class is first used and kept in memory for the life of the application domain. Readers
 * either walk the whole list through Releases or ask CurrentVersion for the newest entry.
 * CurrentVersion has no version comparison or sorting of its own; it takes whatever sits at
 * position zero. The list's order therefore decides which entry the program reports as current,
 * and adding a release means placing a new entry at the top of the initializer.
 */
namespace ERPConnectServices
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Because the class is internal and static, code outside this assembly cannot reach the
    /// history, and there is no instance state: all callers in the assembly share the one list held
    /// in the static field.
    /// </summary>
    internal static class ProductVersionHistory
    {
        /// <summary>
        /// The field is built by the type initializer before the first access to any member of this
        /// class, and the runtime runs that initializer once even under concurrent first use. The
        /// field is not readonly, but no shown code assigns it after this initializer. Each entry
        /// is built from three integers, a one-letter string, a DateTime, a category string and a
        /// description string. The integer triples fall from 1.12.5 at the top to 1.0.0 at the
        /// bottom, and they need not be consecutive: 1.3.3 is followed directly by 1.3.1.
        /// </summary>
        private static IList<ProductVersion> releases =
            new ProductVersion[]
            {
            // RELEASE HISTORY ***Latest First, ORDER IS IMPORTANT***
            // Add Subsequent changes here in reverse chronological order.
            // Retain descriptions from previous releases

                new ProductVersion(1, 12, 5, "L", new DateTime(2023, 3, 7), "General", "New EULA"),

                new ProductVersion(1, 12, 4, "L", new DateTime(2022, 8, 31), "General", "Hotfix Setup not recognizing installed .NET Framework"),

                new ProductVersion(1, 12, 3, "L", new DateTime(2021, 3, 4), "WebServiceDesigner", "Correction in a web services' administration web page"),

                new ProductVersion(1, 12, 2, "L", new DateTime(2020, 1, 16), "General", "Not provisioning to SearchServers by default."),

                new ProductVersion(1, 12, 1, "L", new DateTime(2019, 7, 1), "General", "Updated to MSBuild 16"),

                new ProductVersion(1, 12, 0, "L", new DateTime(2019, 5, 10), "General", "Nintex Actions: improved user context for service applications with secure store."),

                new ProductVersion(1, 11, 2, "L", new DateTime(2019, 5, 8), "General", "Improved resources (sometimes caused a 'white page' by opening management pages in the Central Administration)."),

                new ProductVersion(1, 11, 1, "L", new DateTime(2019, 5, 7), "General", "Eased requirements for getting an internal configuration setting. (Fixes 'Security Error' in some cases.)"),

                new ProductVersion(1, 11, 0, "M", new DateTime(2019, 2, 28), "General", "Support SharePoint 2019. (ECSDesinger not supported yet)."),

                new ProductVersion(1, 10, 0, "L", new DateTime(2019, 2, 1), "General", "Supporting Error Handling in Nintex Workflow Actions"),

                new ProductVersion(1, 9, 0, "L", new DateTime(2019, 1, 25), "General", "Support for SharePoint 2019 (Beta) Runtime with Nintex Workflow Actions. Removed support of OData and ECSCore web services from the WebService Designer for SharePoint."),

                new ProductVersion(1, 8, 2, "L", new DateTime(2019, 1, 23), "General", "Improved behavior of the REST APIs when using SSO Ticket."),

                new ProductVersion(1, 8, 1, "L", new DateTime(2019, 1, 15), "ERPConnect", "Updated to 6.5.0.2"),

                new ProductVersion(1, 8, 0, "L", new DateTime(2019, 1, 8), "General", "Added support for SSO in Nintex Worfklow"),

                new ProductVersion(1, 7, 13, "M", new DateTime(2018, 10, 29), "ERPConnect", "Updated to 6.2.3.3"),

                new ProductVersion(1, 7, 12, "M", new DateTime(2018, 10, 16), "ERPConnect", "Updated to 6.2.2.0"),

                new ProductVersion(1, 7, 11, "L", new DateTime(2018, 10, 9), "ERPConnect", "Updated to 6.2.1.0"),

                new ProductVersion(1, 7, 10, "L", new DateTime(2018, 10, 2), "ERPConnect", "Updated to 6.2.0.5"),

                new ProductVersion(1, 7, 9, "M", new DateTime(2018, 10, 1), "WebServiceDesigner", "Supporting 'byte' type, which corresponds to INT1 ABAP type."),

                new ProductVersion(1, 7, 8, "L", new DateTime(2018, 8, 7), "General", "Fix for ticket issuer error 500 with newer AS Java versions"),

                new ProductVersion(1, 7, 7, "L", new DateTime(2018, 6, 20), "General", "Nintex Actions: service application selection improvements."),

                new ProductVersion(1, 7, 6, "L", new DateTime(2018, 6, 13), "ECSCore", "Updated JSON Formatting for Responses of Web Service Calls"),

                new ProductVersion(1, 7, 5, "L", new DateTime(2018, 5, 21), "ERPConnect", "Updated to 6.0.0.1"),

                new ProductVersion(1, 7, 4, "L", new DateTime(2018, 4, 17), "General", "Updated EULA"),

                new ProductVersion(1, 7, 3, "L", new DateTime(2018, 4, 10), "ERPConnect", "Downgraded to 5.5.4.0"),

                new ProductVersion(1, 7, 2, "L", new DateTime(2018, 4, 3), "ERPConnect", "Updated to 5.7.3.0"),

                new ProductVersion(1, 7, 1, "L", new DateTime(2018, 3, 26), "ECSDesigner", "Corrected versions of referenced libraries."),

                new ProductVersion(1, 7, 0, "M", new DateTime(2018, 3, 23), "General", "Nintex Workflow Action 'Execute Function' supports Connection Scope."),

                new ProductVersion(1, 6, 0, "M", new DateTime(2017, 12, 21), "General", "Licensing updated. Improvments in Nintex Workflow Actions."),

                new ProductVersion(1, 5, 2, "L", new DateTime(2017, 11, 14), "ECSCore", "ECSCore Management services enhancements and improved user handling."),

                new ProductVersion(1, 5, 1, "M", new DateTime(2017, 11, 10), "WebServiceDesigner", "WebService Designer shows Service Application List. Management Site shows current default Service Application."),

                new ProductVersion(1, 5, 0, "H", new DateTime(2017, 11, 2), "WebServiceDesigner", "Multiple improvements in the Web Service Designer for ECSCore. Generate OpenAPI 2 definitions (for Microsoft FLOW and Nintex Cloud). Use build-in WebService Test Dialog to test deployed services right away. APIKEY and Basic Authorization are now supported."),

                new ProductVersion(1, 4, 14, "L", new DateTime(2017, 10, 18), "ERPConnect", "Updated to 5.5.4.0"),

                new ProductVersion(1, 4, 13, "L", new DateTime(2017, 8, 17), "General", "Minor changes in NWA UI"),

                new ProductVersion(1, 4, 12, "L", new DateTime(2017, 8, 16), "ERPConnect", "Updated to 5.4.5.4"),

                new ProductVersion(1, 4, 11, "L", new DateTime(2017, 8, 4), "General", "Removed obsolete client libraries"),

                new ProductVersion(1, 4, 10, "L", new DateTime(2017, 8, 3), "ERPConnect", "Updated to 5.4.0.1"),

                new ProductVersion(1, 4, 9, "M", new DateTime(2017, 7, 12), "ERPConnect", "Updated to 5.3.4.0"),

                new ProductVersion(1, 4, 8, "M", new DateTime(2017, 7, 10), "ERPConnect", "Updated to 5.3.3.0"),

                new ProductVersion(1, 4, 7, "M", new DateTime(2017, 7, 5), "ERPConnect", "Updated to 5.3.2.0"),

                new ProductVersion(1, 4, 6, "M", new DateTime(2017, 7, 4), "ERPConnect", "Updated to 5.3.1.0"),

                new ProductVersion(1, 4, 5, "M", new DateTime(2017, 5, 31), "ERPConnect", "Updated to 5.2.3.0"),

                new ProductVersion(1, 4, 4, "L", new DateTime(2017, 5, 30), "ECSCore", "Fixed a bug when starting the Support Tool as non-administrative user."),

                new ProductVersion(1, 4, 3, "M", new DateTime(2017, 4, 27), "ERPConnect", "Updated to 5.2.1.0"),

                new ProductVersion(1, 4, 2, "L", new DateTime(2017, 4, 19), "BCSConnector", "Limit LIKE condition values to a max of 20 chars"),

                new ProductVersion(1, 4, 1, "M", new DateTime(2017, 4, 19), "General", "Improved installer for special cases (SP 2016 Farm)"),

                new ProductVersion(1, 4, 0, "L", new DateTime(2017, 4, 6), "General", "Better support of minroles in SharePoint 2016."),

                new ProductVersion(1, 3, 13, "L", new DateTime(2017, 3, 28), "General", "Minor changes in Nintex Custom Actions ('Security Error' fixed)."),

                new ProductVersion(1, 3, 12, "L", new DateTime(2017, 3, 3), "ERPConnect", "Updated to 5.0.6.1"),

                new ProductVersion(1, 3, 11, "M", new DateTime(2017, 1, 9), "ERPConnect", "Updated to 4.43.6.0"),

                new ProductVersion(1, 3, 10, "M", new DateTime(2017, 1, 5), "General", "Updated internal ERPConnect dependency library"),

                new ProductVersion(1, 3, 9, "L", new DateTime(2017, 1, 5), "ECSCore", "Custom WebServices are preserved during Upgrade"),

                new ProductVersion(1, 3, 8, "L", new DateTime(2017, 1, 3), "ECSCore", "Fixed a bug in WSD Service Generation (ECSUtility)"),

                new ProductVersion(1, 3, 7, "M", new DateTime(2016, 11, 23), "ECSCore", "Fixed bug with ConnectionScope."),

                new ProductVersion(1, 3, 6, "L", new DateTime(2016, 11, 10), "ECSCore", "Consolidated dependencies between subproducts"),

                new ProductVersion(1, 3, 5, "L", new DateTime(2016, 10, 14), "ECSCore", "Updated Component Registration to support CORS without Azure Service Bus"),

                new ProductVersion(1, 3, 4, "L", new DateTime(2016, 10, 4), "ECSCore", "XtractQLExplorer added into ECSCore Package."),

                new ProductVersion(1, 3, 3, "M", new DateTime(2016, 9, 15), "WebServiceDesigner", "Bug-fix in WebServiceDesinger for SharePoint 2010"),

                new ProductVersion(1, 3, 1, "M", new DateTime(2016, 9, 7), "General", "Added support for NintexWorkflow Actions for SharePoint 2016"),

                new ProductVersion(1, 3, 0, "M", new DateTime(2016, 8, 3), "General", "Added support for SharePoint 2016."),

                new ProductVersion(1, 2, 31, "H", new DateTime(2016, 7, 25), "ECSCore", "Updated Publishing of Websites"),

                new ProductVersion(1, 2, 29, "L", new DateTime(2016, 5, 30), "General", "Updated Nintex Custom Actions: Added dialog for structure details."),

                new ProductVersion(1, 2, 28, "M", new DateTime(2016, 5, 25), "General", "Fixed bug with language by table look up in Nintex Actions"),

                new ProductVersion(1, 2, 27, "L", new DateTime(2016, 2, 23), "ECSDesigner", "Added support for Visual Studio 2015 (ECS Core)"),

                new ProductVersion(1, 2, 26, "L", new DateTime(2016, 2, 22), "ECSDesigner", "Added support for Visual Studio 2015"),

                new ProductVersion(1, 2, 25, "L", new DateTime(2015, 12, 8), "WebServiceDesigner", "Fixed bug with invalid package names."),

                new ProductVersion(1, 2, 24, "L", new DateTime(2015, 11, 30), "WebServiceDesigner", "Fixed bug with OData nullable entity types."),

                new ProductVersion(1, 2, 23, "L", new DateTime(2015, 9, 16), "WebServiceDesigner", "Added special About dialog to designer."),

                new ProductVersion(1, 2, 22, "L", new DateTime(2015, 8, 7), "General", "Fixed bug in SNC load balancing connection logic for ECS service applications."),

                new ProductVersion(1, 2, 21, "L", new DateTime(2015, 8, 5), "General", "Added CORS support for ECS core services."),

                new ProductVersion(1, 2, 20, "L", new DateTime(2015, 7, 30), "General", "Updated support for message server definitions with SNC settings."),

                new ProductVersion(1, 2, 19, "L", new DateTime(2015, 7, 30), "WebServiceDesigner", "Updated support for numeric data types of table activity."),

                new ProductVersion(1, 2, 18, "L", new DateTime(2015, 7, 25), "WebServiceDesigner", "Updated logic to handle numeric data types with table activity."),

                new ProductVersion(1, 2, 17, "L", new DateTime(2015, 7, 13), "General", "Added EXE-based installer for Nintex Actions' WSP solution for SharePoint 2010"),

                new ProductVersion(1, 2, 16, "L", new DateTime(2015, 7, 13), "General", "Updated Nintex Custom Actions to next iteration (SP2010 & SP2013). Added function and table search dialog. Added multiple dialogs for table and row management. Added changings to function module."),

                new ProductVersion(1, 2, 15, "L", new DateTime(2015, 6, 24), "General", "Added EXE-based installer for Nintex Actions' WSP solution"),

                new ProductVersion(1, 2, 14, "L", new DateTime(2015, 6, 19), "ECSCore", "Updated logic to add secure store credentials via Core API."),

                new ProductVersion(1, 2, 13, "L", new DateTime(2015, 6, 9), "BCSConnector", "Updated validation logic to handle more than 300 selected fields per entity."),

                new ProductVersion(1, 2, 12, "L", new DateTime(2015, 6, 8), "General", "Updated error logging in CA management pages."),

                new ProductVersion(1, 2, 11, "L", new DateTime(2015, 6, 2), "General", "Integrated custom Nintex Workflow actions into ECS2010"),

                new ProductVersion(1, 2, 10, "L", new DateTime(2015, 5, 26), "WebServiceDesigner", "Added logic to support optional parameters for OData service operations in SharePoint."),

                new ProductVersion(1, 2, 9, "L", new DateTime(2015, 5, 26), "WebServiceDesigner", "Improved exception logging for OData services."),

                new ProductVersion(1, 2, 8, "L", new DateTime(2015, 5, 19), "General", "Fix for Commit behaviour in Nintex component"),

                new ProductVersion(1, 2, 7, "L", new DateTime(2015, 5, 6), "WebServiceDesigner", "Fixed bug in default value code generation (for number types) of OData services generated by WSD. "),

                new ProductVersion(1, 2, 6, "L", new DateTime(2015, 5, 6), "WebServiceDesigner", "Fixed bug in service operation code generation (return values) of OData services generated by WSD. "),

                new ProductVersion(1, 2, 5, "L", new DateTime(2015, 5, 5), "WebServiceDesigner", "Fixed bug in service operation visibility of OData services generated by WSD. "),

                new ProductVersion(1, 2, 4, "L", new DateTime(2015, 4, 17), "ECSCore", "Fixed bug in deployment manager (finish button)."),

                new ProductVersion(1, 2, 3, "L", new DateTime(2015, 4, 13), "ECSCore", "Added logic to check secure store credentials via Core API."),

                new ProductVersion(1, 2, 2, "L", new DateTime(2015, 4, 11), "ECSCore", "Added logic to add and delete secure store credentials via Core API."),

                new ProductVersion(1, 2, 1, "L", new DateTime(2015, 3, 25), "ECSCore", "Updated logic to add and display user for secure stores and service applications."),

                new ProductVersion(1, 2, 0, "M", new DateTime(2015, 3, 24), "General", "Windows logon name is used for impersonation instead of UPN (SNC/Ticket Issuer)"),

                new ProductVersion(1, 1, 183, "L", new DateTime(2015, 3, 24), "General", "Improved trace messages for claims"),
                new ProductVersion(1, 1, 182, "L", new DateTime(2015, 3, 24), "ECSCore", "Update logic to retrieve user account data from APISESSION key (also valid for Bearer authentication)."),

                new ProductVersion(1, 1, 181, "L", new DateTime(2015, 3, 19), "General", "Improved trace messages for claims identity (SSO)"),

                new ProductVersion(1, 1, 180, "L", new DateTime(2015, 2, 27), "BCSConnector", "Updated logic to catch metadata exceptions generated by BCS Servcies."),

                new ProductVersion(1, 1, 179, "L", new DateTime(2015, 2, 25), "General", "Updated logic to access C2WTS for SNC connections."),

                new ProductVersion(1, 1, 178, "L", new DateTime(2015, 2, 19), "General", "Added new Nintex Workflow actions: CallBAPI and ReadTable"),

                new ProductVersion(1, 1, 177, "L", new DateTime(2015, 1, 29), "General", "Updated logging default values for SP diagnositcs."),

                new ProductVersion(1, 1, 176, "L", new DateTime(2015, 1, 28), "WebServiceDesigner", "Changed to logic to retrieve SharePoint URL for WS publishing."),

                new ProductVersion(1, 1, 175, "L", new DateTime(2015, 1, 20), "WebServiceDesigner", "Changed to logic to retrieve SharePoint URL for ECS dialog."),

                new ProductVersion(1, 1, 174, "L", new DateTime(2014, 12, 8), "ECSDesigner", "Added support to handle metadata cache for SAP function modules (VS2012); updated context base class."),

                new ProductVersion(1, 1, 173, "L", new DateTime(2014, 12, 7), "ECSCore", "Updated logic to handle uploading extensions."),

                new ProductVersion(1, 1, 172, "L", new DateTime(2014, 12, 7), "WebServiceDesigner", "Added support for ECS Core OData services."),

                new ProductVersion(1, 1, 171, "L", new DateTime(2014, 12, 5), "WebServiceDesigner", "Updated application titles."),

                new ProductVersion(1, 1, 170, "L", new DateTime(2014, 12, 4), "ECSDesigner", "Added support to handle metadata cache for SAP function modules."),

                new ProductVersion(1, 1, 169, "L", new DateTime(2014, 12, 2), "ECSCore", "Added OData V3/V4 support for ECS Core."),

                new ProductVersion(1, 1, 168, "L", new DateTime(2014, 11, 17), "ECSCore", "Fixed bug in connection scoping."),

                new ProductVersion(1, 1, 167, "L", new DateTime(2014, 11, 14), "General", "Updated exception logging during the retrieval of target applications from the secure store service."),

                new ProductVersion(1, 1, 166, "L", new DateTime(2014, 11, 6), "General", "Updated ECS Runtime service instances to support PowerShell creation."),

                new ProductVersion(1, 1, 165, "L", new DateTime(2014, 11, 4), "WebServiceDesigner", "Updated WebService Designer setup."),

                new ProductVersion(1, 1, 164, "L", new DateTime(2014, 11, 4), "WebServiceDesigner", "Updated exception handling for activity type loading logic in WebService Designer."),

                new ProductVersion(1, 1, 163, "L", new DateTime(2014, 11, 3), "General", "Updated timeout logic for internal service application proxy (ECS Runtime)."),

                new ProductVersion(1, 1, 162, "L", new DateTime(2014, 11, 1), "General", "Updated timeout logic for desktop client (ECS Runtime)."),

                new ProductVersion(1, 1, 161, "L", new DateTime(2014, 10, 27), "General", "Updated timeout logic for desktop and Silverlight clients (ECS Runtime)."),

                new ProductVersion(1, 1, 160, "L", new DateTime(2014, 10, 23), "ECSCore", "Updated exception handling in ClientCore library for ECS Core."),

                new ProductVersion(1, 1, 159, "L", new DateTime(2014, 10, 22), "ECSCore", "Changed logic for authentication headers for ECS Core."),

                new ProductVersion(1, 1, 158, "L", new DateTime(2014, 10, 21), "ECSCore", "Fixed bug in ECS Core management site while adding or updating API Key username."),

                new ProductVersion(1, 1, 157, "L", new DateTime(2014, 10, 21), "ECSCore", "Added support for Bearer access token authentication to ClientCore library."),

                new ProductVersion(1, 1, 156, "L", new DateTime(2014, 10, 21), "ECSCore", "Updated logic to handle Bearer access tokens for ECS Core."),

                new ProductVersion(1, 1, 155, "L", new DateTime(2014, 10, 20), "ECSCore", "Updated Azure Service Bus authentication to support Bearer access token for ECS Core."),

                new ProductVersion(1, 1, 154, "L", new DateTime(2014, 10, 20), "General", "Updated WCF timeout values for ECS Runtime base services."),

                new ProductVersion(1, 1, 153, "L", new DateTime(2014, 10, 16), "ECSCore", "Updated API Key authentication logic to support HMAC SHA256 signatures."),

                new ProductVersion(1, 1, 152, "L", new DateTime(2014, 10, 16), "ECSCore", "Fixed bug in error handling for service bus integration in ECS Core."),

                new ProductVersion(1, 1, 151, "L", new DateTime(2014, 10, 13), "ECSCore", "Added logic to support API sessions used for SSO handling in ECS Core."),

                new ProductVersion(1, 1, 150, "L", new DateTime(2014, 10, 10), "ECSCore", "Added support to display BASE64 encoded API Key in management console."),

                new ProductVersion(1, 1, 149, "L", new DateTime(2014, 10, 2), "ECSCore", "Updated API Key authentication logic for ECS Core to support CORS handling."),

                new ProductVersion(1, 1, 148, "L", new DateTime(2014, 10, 1), "ECSCore", "Updated API Key authentication logic for ECS Core."),

                new ProductVersion(1, 1, 147, "L", new DateTime(2014, 10, 1), "ECSCore", "Added API Key authentication method for Azure service bus relay access."),

                new ProductVersion(1, 1, 146, "L", new DateTime(2014, 9, 29), "General", "Fixed bug in logic to return multiple results for XQL statements."),

                new ProductVersion(1, 1, 145, "L", new DateTime(2014, 9, 29), "ECSCore", "Updated ECS Core to support ACS and SAS authentication for Azure Service Bus registration."),

                new ProductVersion(1, 1, 144, "L", new DateTime(2014, 9, 25), "General", "Fixed bug in code to handle multiple results for ECS Workflow Action QueryXQL."),

                new ProductVersion(1, 1, 143, "L", new DateTime(2014, 9, 24), "General", "Updated logic for ECS Workflow Action QueryXQL."),

                new ProductVersion(1, 1, 142, "L", new DateTime(2014, 9, 24), "General", "Updated ECS workflow action QueryXQL for Nintex Workflow to support multiple results."),

                new ProductVersion(1, 1, 141, "L", new DateTime(2014, 9, 24), "General", "Updated ECS Runtime to support additional functions to execute and to return multiple results in XQL statements."),

                new ProductVersion(1, 1, 140, "L", new DateTime(2014, 9, 15), "General", "Updated feature activation logging for ECS Runtime,"),

                new ProductVersion(1, 1, 139, "L", new DateTime(2014, 9, 10), "General", "Updated feature logging and resource handling."),

                new ProductVersion(1, 1, 138, "L", new DateTime(2014, 9, 9), "General", "Fix for SNC/Ticket Issuer logging"),

                new ProductVersion(1, 1, 137, "L", new DateTime(2014, 8, 13), "General", "Updated client classes to support extensibility points."),
                new ProductVersion(1, 1, 136, "L", new DateTime(2014, 7, 29), "General", "Updated SSO ticket scope handling in ECS client and proxy class."),

                new ProductVersion(1, 1, 135, "L", new DateTime(2014, 7, 23), "WebServiceDesigner", "Fixed bug in operation copying."),

                new ProductVersion(1, 1, 134, "L", new DateTime(2014, 7, 23), "WebServiceDesigner", "Fixed bug in code generation for OData services (key name handling)."),

                new ProductVersion(1, 1, 133, "L", new DateTime(2014, 7, 15), "General", "Updated secure store web part to handle invalid target applications."),

                new ProductVersion(1, 1, 132, "L", new DateTime(2014, 7, 15), "ECSCore", "Added support to connect ECS Core with Azure Service Bus."),
                new ProductVersion(1, 1, 131, "L", new DateTime(2014, 7, 15), "ECSCore", "Updated internal used frameworks to newer versions."),

                new ProductVersion(1, 1, 130, "L", new DateTime(2014, 7, 11), "WebServiceDesigner", "Updated metadata service endpoint namespace for auto-generated WCF services."),

                new ProductVersion(1, 1, 129, "L", new DateTime(2014, 6, 30), "General", "Refactored SAP cookie parsing, increased logging verbosity"),
                new ProductVersion(1, 1, 128, "L", new DateTime(2014, 6, 27), "General", "Updated logic to retrieve secure stores in the process of creating ECS service applications."),

                new ProductVersion(1, 1, 127, "L", new DateTime(2014, 6, 27), "WebServiceDesigner", "Updated validation logic and button naming."),
                new ProductVersion(1, 1, 126, "L", new DateTime(2014, 6, 26), "BCSConnector", "Updated logic to integrate ECS Runtime."),

                new ProductVersion(1, 1, 125, "L", new DateTime(2014, 6, 26), "WebServiceDesigner", "Added logic to update SAP function module and table structures after creating activities."),
                new ProductVersion(1, 1, 124, "L", new DateTime(2014, 6, 24), "WebServiceDesigner", "Added logic to automap structure elements in mapping dialog."),

                new ProductVersion(1, 1, 123, "L", new DateTime(2014, 6, 23), "WebServiceDesigner", "Updated logic to save SAP connection data; added logic to save recent used SAP object names."),
                new ProductVersion(1, 1, 122, "L", new DateTime(2014, 6, 23), "WebServiceDesigner", "Updated WebService designer to save SAP connection data."),

                new ProductVersion(1, 1, 121, "L", new DateTime(2014, 6, 22), "General", "C2WTS logon name for Ticket Issuer contains domain part now"),
                new ProductVersion(1, 1, 120, "L", new DateTime(2014, 6, 22), "BCSConnector", "Updated BCSConnector runtime to support ECS service applications."),
                new ProductVersion(1, 1, 119, "L", new DateTime(2014, 6, 20), "General", "Refactored Windows impersonation (SNC & Ticket Issuer), increased logging verbosity."),
                new ProductVersion(1, 1, 118, "L", new DateTime(2014, 6, 19), "General", "Updated logic to support ticket server handling."),
                new ProductVersion(1, 1, 117, "L", new DateTime(2014, 6, 12), "ECSDesigner", "Added serialization attributes to generated designer classes."),
                new ProductVersion(1, 1, 116, "L", new DateTime(2014, 6, 12), "General", "Added default serialization attributes to ERP classes."),

                new ProductVersion(1, 1, 115, "L", new DateTime(2014, 4, 22), "General", "Updated logic to support ticket server cookies."),
                new ProductVersion(1, 1, 114, "L", new DateTime(2014, 4, 14), "General", "Updated URL textbox input length for ticket issuer server in ECS Runtime."),
                new ProductVersion(1, 1, 113, "L", new DateTime(2014, 4, 10), "General", "Updated logic to install ECS demo licenes in SharePoint farm."),
                new ProductVersion(1, 1, 112, "L", new DateTime(2014, 4, 10), "General", "Updated web parts solution feature to avoid automatic activation in central administration."),
                new ProductVersion(1, 1, 111, "L", new DateTime(2014, 4, 10), "General", "Updated logic to set MaxLength property for result data tables in XtractQL."),
                new ProductVersion(1, 1, 110, "L", new DateTime(2014, 4, 9), "General", "Updated ECS Runtime ticket issuing logic with SAP ticket server."),
                new ProductVersion(1, 1, 109, "L", new DateTime(2014, 4, 8), "General", "Updated error handling during license installation."),
                new ProductVersion(1, 1, 108, "L", new DateTime(2014, 4, 2), "General", "Updated Support-Tool to allow the installation of the ERPConnect Service to additional SharePoint servers."),
                new ProductVersion(1, 1, 107, "L", new DateTime(2014, 3, 31), "General", "Updated administration check in setup."),
                new ProductVersion(1, 1, 106, "L", new DateTime(2014, 3, 20), "ECSDesigner", "Updated ECS Designer for Visual Studio 2013."),
                new ProductVersion(1, 1, 105, "L", new DateTime(2014, 3, 19), "General", "Updated SharePoint prerequisites in setup program."),
                new ProductVersion(1, 1, 104, "L", new DateTime(2014, 3, 18), "ECSDesigner", "Updated ECS Designer to support Visual Studio 2013."),
                new ProductVersion(1, 1, 103, "L", new DateTime(2014, 3, 17), "ECSDesigner", "Updated client library logic in ECS Designer to support common assemblies for SharePoint projects."),
                new ProductVersion(1, 1, 102, "L", new DateTime(2014, 3, 16), "General", "Updated the anonymous access handling for ECS Runtime."),
                new ProductVersion(1, 1, 101, "L", new DateTime(2014, 3, 14), "General", "Updated ECS menus in central administration."),
                new ProductVersion(1, 1, 100, "L", new DateTime(2014, 3, 10), "General", "Added resources to ECS features."),
                new ProductVersion(1, 1, 99, "L", new DateTime(2014, 3, 8), "General", "Updated deployment strategy programm of SharePoint solutions."),
                new ProductVersion(1, 1, 98, "L", new DateTime(2014, 3, 1), "General", "Updated ERPConnect library to version 4.17.4.9."),
                new ProductVersion(1, 1, 97, "L", new DateTime(2014, 2, 27), "WebServiceDesigner", "Fixed bug in setup working directory regarding key file problem within WebService designer."),
                new ProductVersion(1, 1, 96, "L", new DateTime(2014, 2, 25), "WebServiceDesigner", "Fixed bug in Execute Table activity regarding the Where clause of WebService designer."),
                new ProductVersion(1, 1, 95, "L", new DateTime(2014, 2, 20), "WebServiceDesigner", "Updated logic of initialization of custom data type properties for WebService designer."),
                new ProductVersion(1, 1, 94, "L", new DateTime(2014, 2, 20), "WebServiceDesigner", "Added service operation catalog to the WebService designer."),
                new ProductVersion(1, 1, 93, "L", new DateTime(2014, 2, 17), "WebServiceDesigner", "Updated logic of initialization of input parameters and variables for WebService designer."),
                new ProductVersion(1, 1, 92, "L", new DateTime(2014, 2, 16), "WebServiceDesigner", "Added new Switch Cases activity to the WebService designer."),
                new ProductVersion(1, 1, 91, "L", new DateTime(2014, 2, 12), "WebServiceDesigner", "Added new Add Item activity to the WebService designer."),
                new ProductVersion(1, 1, 90, "L", new DateTime(2014, 2, 12), "WebServiceDesigner", "Added new Custom Code activity to the WebService designer."),
                new ProductVersion(1, 1, 89, "L", new DateTime(2014, 2, 12), "WebServiceDesigner", "Updated logic the for Assign Value activity of the WebService designer."),
                new ProductVersion(1, 1, 88, "L", new DateTime(2014, 2, 10), "WebServiceDesigner", "Added service link to web service overview in CA for WebService designer."),
                new ProductVersion(1, 1, 87, "L", new DateTime(2014, 2, 10), "WebServiceDesigner", "Fixed bug in OData support of WebService designer."),
                new ProductVersion(1, 1, 86, "L", new DateTime(2014, 2, 6), "WebServiceDesigner", "Added support to change options and test SAP connections of web services created by WebService designer within the Central Administration website."),
                new ProductVersion(1, 1, 85, "L", new DateTime(2014, 2, 5), "General", "Updated logic to support special or invalid SharePoint server (ECS2013)"),
                new ProductVersion(1, 1, 84, "L", new DateTime(2014, 1, 30), "ECSDesigner", "Fixed bug in code generation within the ECS designer; updated logic for client library reference checking."),
                new ProductVersion(1, 1, 83, "L", new DateTime(2014, 1, 27), "WebServiceDesigner", "Updated WebService designer to support OData web services."),
                new ProductVersion(1, 1, 82, "L", new DateTime(2014, 1, 27), "WebServiceDesigner", "Updated assignment sctivity to support property assigments for custom data types for WebService designer."),
                new ProductVersion(1, 1, 81, "L", new DateTime(2014, 1, 27), "WebServiceDesigner", "Added support to import table and function structures for custom data type properties for WebService designer."),
                new ProductVersion(1, 1, 80, "L", new DateTime(2014, 1, 24), "WebServiceDesigner", "Fixed bugs in WebServie designer Visual Studio export logic."),
                new ProductVersion(1, 1, 79, "L", new DateTime(2014, 1, 23), "WebServiceDesigner", "Updated WebService designer logic to support max transfer rate for web service. Added logic to log exception in SharePoint log files."),
                new ProductVersion(1, 1, 78, "L", new DateTime(2014, 1, 23), "WebServiceDesigner", "Updated default value logic for input parameter of WebService designer."),
                new ProductVersion(1, 1, 77, "L", new DateTime(2014, 1, 23), "WebServiceDesigner", "Updated table search dialog to support description search for WebService designer. Fixed bugs in custom data type logic."),
                new ProductVersion(1, 1, 76, "L", new DateTime(2014, 1, 22), "WebServiceDesigner", "Updated WebService-Designer to support SharePoint site URL in Visual Studio export."),
                new ProductVersion(1, 1, 75, "L", new DateTime(2014, 1, 16), "WebServiceDesigner", "Updated WebService-Designer (minor changes)."),
                new ProductVersion(1, 1, 74, "L", new DateTime(2014, 1, 16), "General", "Updated ERPConnect library to version 4.17.1.0."),
                new ProductVersion(1, 1, 73, "L", new DateTime(2014, 1, 8), "BCSConnector", "Updated solution naming for BCSConnector."),
                new ProductVersion(1, 1, 72, "L", new DateTime(2014, 1, 7), "WebServiceDesigner", "Fixed bugs in WebServcie designer (function activity dialog default view)."),
                new ProductVersion(1, 1, 71, "L", new DateTime(2013, 12, 19), "General", "Added Nintex Workflow Actions to ECS 2013."),
                new ProductVersion(1, 1, 70, "L", new DateTime(2013, 12, 18), "WebServiceDesigner", "Fixed bugs in WebServcie designer."),
                new ProductVersion(1, 1, 69, "L", new DateTime(2013, 12, 16), "WebServiceDesigner", "Updated SP2010 external deployment tool."),
                new ProductVersion(1, 1, 68, "L", new DateTime(2013, 12, 16), "General", "Updated License Manager solution to distribute system files; updated setup to deliver BCS Connector Runtime as solution."),
                new ProductVersion(1, 1, 67, "L", new DateTime(2013, 12, 10), "WebServiceDesigner", "Updated WebService-Designer to now support direct deployment on SP2010 servers."),
                new ProductVersion(1, 1, 66, "L", new DateTime(2013, 12, 10), "General", "Updated logic to support special or invalid SharePoint server while creating ECS instances and logging services."),
                new ProductVersion(1, 1, 65, "L", new DateTime(2013, 12, 10), "WebServiceDesigner", "Updated WebService-Designer logos and images."),
                new ProductVersion(1, 1, 64, "L", new DateTime(2013, 11, 27), "WebServiceDesigner", "Fixed bug in VS solution generation within the WebServcie designer."),
                new ProductVersion(1, 1, 63, "L", new DateTime(2013, 11, 27), "WebServiceDesigner", "Fixed bugs in the context menu implementation of WebService designer."),
                new ProductVersion(1, 1, 62, "L", new DateTime(2013, 11, 27), "WebServiceDesigner", "Updated copy and paste feature in WebService designer."),
                new ProductVersion(1, 1, 61, "L", new DateTime(2013, 11, 27), "General", "Updated ECS setup to display complete product version."),
                new ProductVersion(1, 1, 60, "L", new DateTime(2013, 11, 26), "General", "Fixed bug in SNC logic (connection string problem) for ECS Runtime."),
                new ProductVersion(1, 1, 59, "L", new DateTime(2013, 11, 23), "General", "Updated SNC logic (domain name problem) for ECS Runtime."),
                new ProductVersion(1, 1, 58, "L", new DateTime(2013, 11, 22), "General", "Updated SNC logic (domain name problem) for ECS Runtime."),
                new ProductVersion(1, 1, 57, "L", new DateTime(2013, 11, 22), "General", "Fixed bug in SecureStore webpart for SP2010 and SP2013 (with CBA)."),
                new ProductVersion(1, 1, 56, "L", new DateTime(2013, 11, 21), "WebServiceDesigner", "Added activation/deactivation feature to WebService designer."),
                new ProductVersion(1, 1, 55, "L", new DateTime(2013, 11, 20), "WebServiceDesigner", "Added zoom and panning feature to WebService designer."),
                new ProductVersion(1, 1, 54, "L", new DateTime(2013, 11, 16), "WebServiceDesigner", "Added WebService-Designer component to ECS2010."),
                new ProductVersion(1, 1, 53, "L", new DateTime(2013, 11, 14), "WebServiceDesigner", "Added WebService-Designer component to ECS2013."),
                new ProductVersion(1, 1, 52, "L", new DateTime(2013, 11, 11), "General", "Updated ERPConnect library to version 4.13.7.0."),
                new ProductVersion(1, 1, 51, "L", new DateTime(2013, 10, 23), "General", "Updated SecureStore webpart for SP2010 and SP2013."),
                new ProductVersion(1, 1, 50, "L", new DateTime(2013, 10, 18), "General", "Updated solutions and SecureStore webpart for SP2013."),
                new ProductVersion(1, 1, 49, "L", new DateTime(2013, 10, 15), "General", "Updated SecureStore webpart for SP2010."),
                new ProductVersion(1, 1, 48, "L", new DateTime(2013, 10, 11), "BCSConnector", "Updated BCSConnector solution file to support tarcing."),
                new ProductVersion(1, 1, 47, "L", new DateTime(2013, 9, 3), "General", "Updated max length SNC partner name to allow longer names."),
                new ProductVersion(1, 1, 46, "L", new DateTime(2013, 9, 3), "BCSConnector", "Added LIBRFC32.DLL to BCS Connector solution file (WSP)."),
                new ProductVersion(1, 1, 45, "L", new DateTime(2013, 9, 2), "BCSConnector", "Added BCS Connector solution file (WSP)  to Client setup to allow independent installation."),
                new ProductVersion(1, 1, 44, "L", new DateTime(2013, 8, 9), "BCSConnector", "Fixed bug in identifier and namespace validation methods."),
                new ProductVersion(1, 1, 43, "L", new DateTime(2013, 8, 8), "General", "Updated ERPConnect library to version 4.11.5.3."),
                new ProductVersion(1, 1, 42, "L", new DateTime(2013, 6, 29), "ECSDesigner", "Updated ECS designer to support different target platforms (SP2010, SP2013 and Core)."),
                new ProductVersion(1, 1, 41, "L", new DateTime(2013, 6, 29), "General", "Updated JSON serialization (REST) to support the RFC types BCD, FLOAT and INT."),
                new ProductVersion(1, 1, 40, "L", new DateTime(2013, 6, 20), "General", "Updated JSON serialization (REST) to support named function parameters."),
                new ProductVersion(1, 1, 39, "L", new DateTime(2013, 5, 31), "General", "Added XtractQL Explorer to Client Tools installation for ECS 2010 and 2013."),
                new ProductVersion(1, 1, 38, "L", new DateTime(2013, 5, 29), "General", "Updated JSON serialization (REST) to support nested structures and tables."),

                new ProductVersion(1, 1, 37, "L", new DateTime(2013, 5, 13), "General", "Updated JSON libraries to new version."),
                new ProductVersion(1, 1, 36, "L", new DateTime(2013, 4, 30), "General", "Updated ERPConnect library to version 4.8.5.4."),
                new ProductVersion(1, 1, 35, "L", new DateTime(2013, 4, 26), "General", "Updated ERPConnect library to version 4.8.4.9."),
                new ProductVersion(1, 1, 34, "L", new DateTime(2013, 3, 27), "General", "Updated logic in client lib regarding SPServiceContext of ECS."),
                new ProductVersion(1, 1, 33, "L", new DateTime(2013, 3, 27), "General", "Updated ERPConnect library assemblies to the version 4.6.5.14."),
                new ProductVersion(1, 1, 32, "L", new DateTime(2013, 3, 20), "General", "Changed code metrics to match MSOCAF rules."),
                new ProductVersion(1, 1, 31, "L", new DateTime(2013, 3, 19), "General", "Added ECS Actions for Nintex Workflow 2010 as separate SharePoint solution."),
                new ProductVersion(1, 1, 30, "L", new DateTime(2013, 3, 12), "General", "Fixed bug in XtractQL with structural assignments in function modules."),

                new ProductVersion(1, 1, 29, "L", new DateTime(2013, 1, 17), "General", "Added HTML5 web demos to ECS 2013, available as solution file. Upgraded ERPConnect35/45.dll to version 4.5.29.0."),

                new ProductVersion(1, 1, 28, "L", new DateTime(2013, 1, 15), "General", "Added HTML5 web demos to ECS 2010, available as solution file."),
                new ProductVersion(1, 1, 27, "L", new DateTime(2013, 1, 2), "General", "Rework of the REST API for the ECS Runtime."),

                new ProductVersion(1, 1, 26, "L", new DateTime(2012, 12, 19), "General", "Updated ERPConnect library assemblies to the version 4.5.23.2."),
                new ProductVersion(1, 1, 25, "L", new DateTime(2012, 12, 12), "ECSDesigner", "Fixed bug in ECS designer regarding support for new SharePoint 2013 project type GUID; fixed problems with GAC installation and registry setup."),
                new ProductVersion(1, 1, 24, "L", new DateTime(2012, 12, 7), "General", "Added a setup launcher tool for SharePoint 2010 and 2013.") ,

                new ProductVersion(1, 1, 23, "L", new DateTime(2012, 12, 5), "General", "The ECS designers are now installing for the setup option client libraries."),
                new ProductVersion(1, 1, 22, "L", new DateTime(2012, 12, 5), "BCSConnector", "Added Office BusinessApplication DLL to avoid the installation of Office 2013 in order to support BCS Connector for ECS 2013."),
                new ProductVersion(1, 1, 21, "L", new DateTime(2012, 12, 4), "ECSDesigner", "Fixed bug in connection dialog when loading settings from ECS."),

                new ProductVersion(1, 1, 20, "L", new DateTime(2012, 12, 1), "ECSDesigner", "The ECS designers for Visual Studio 2010 and 2012 now are supporting the feature SSO ticket (pass-through).")
                ,
                new ProductVersion(1, 1, 19, "L", new DateTime(2012, 11, 30), "General", "Added feature to support SSO ticket (pass-through) option for the SharePoint and desktop client libraries.")
                ,
                new ProductVersion(1, 1, 18, "L", new DateTime(2012, 11, 24), "BCSConnector", "Added feature to allow to create copies of entities wihtin a model in the BCS Connector.")
                ,
                new ProductVersion(1, 1, 17, "L", new DateTime(2012, 11, 23), "General", "ERPConnect Services now supports SharePoint 2013.")

                ,
                new ProductVersion(1, 1, 16, "L", new DateTime(2012, 11, 10), "BCSConnector", "Added support for crawlable lists in the export to Visual Studio 2010/2012 feature.")

                ,
                new ProductVersion(1, 1, 15, "L", new DateTime(2012, 11, 9), "BCSConnector", "Added feature to set field as title for SharePoint search result pages, updated crawlable feature and fixed bug in Save To File feature (Unicode).")

                ,
                new ProductVersion(1, 1, 14, "L", new DateTime(2012, 10, 31), "General", "Fixed bug (resources) in WinRT client library of ECS.")

                ,
                new ProductVersion(1, 1, 13, "L", new DateTime(2012, 10, 31), "BCSConnector", "Added the feature to define crawable entities in the BCS Connector.")

                ,
                new ProductVersion(1, 1, 12, "L", new DateTime(2012, 10, 23), "General", "Added Windows Runtime (WinRT) client library for ERPConnect Services.")

                ,
                new ProductVersion(1, 1, 11, "L", new DateTime(2012, 10, 18), "General", "Added the Secure Store Web Part as SharePoint solution file to the installation.")

                ,
                new ProductVersion(1, 1, 10, "L", new DateTime(2012, 10, 11), "BCSConnector", "Added where clause for the table finder method in the BCS Connector.")

                ,
                new ProductVersion(1, 1, 9, "L", new DateTime(2012, 10, 8), "General", "Fixed bug in table query execution.")

                ,
                new ProductVersion(1, 1, 8, "L", new DateTime(2012, 10, 5), "General", "Added feature to allow username/password authentication for ECS service applications.")

                ,
                new ProductVersion(1, 1, 7, "L", new DateTime(2012, 10, 1), "General", "Fixed bug with resources in base and client libaries.")

                ,
                new ProductVersion(1, 1, 6, "L", new DateTime(2012, 9, 29), "BCSConnector", "Added to logic to display more clean error messages to BCS Connector.")

                ,
                new ProductVersion(1, 1, 5, "L", new DateTime(2012, 9, 12), "BCSConnector", "Added feature to export model to Visual Studio 2012.")

                ,
                new ProductVersion(1, 1, 4, "L", new DateTime(2012, 8, 30), "BCSConnector", "Added feature to support removing leading zeros for string values of formatted fields in BCS Connector, if the string value contains only digits.")

                ,
                new ProductVersion(1, 1, 3, "L", new DateTime(2012, 8, 30), "ECSDesigner", "Changed logic in VSIX licensing display.")

                ,
                new ProductVersion(1, 1, 2, "L", new DateTime(2012, 8, 30), "BCSConnector", "Fixed bug in output formatting regarding date and time fields that are part of the identifier fields.")

                ,
                new ProductVersion(1, 1, 1, "L", new DateTime(2012, 8, 28), "ECSDesigner", "Fixed bug in version history display of ECS Designer.")

                ,
                new ProductVersion(1, 1, 0, "L", new DateTime(2012, 8, 28), "ECSDesigner", "ECS Runtime Designer now available for Visual Studio 2012")

                ,
                new ProductVersion(1, 0, 49, "L", new DateTime(2012, 8, 25), "BCSConnector", "Added entity property output formating for string and decimal fields. This feature allows for instance to remove leading zeros and to format date and time fields.")

                ,
                new ProductVersion(1, 0, 48, "L", new DateTime(2012, 8, 15), "BCSConnector", "Fixed bug for displaying decimals in external lists.")

                ,
                new ProductVersion(1, 0, 47, "L", new DateTime(2012, 8, 7), "BCSConnector", "Fixed display for checkboxes in BCS Connector.")

                ,

                new ProductVersion(1, 0, 46, "L", new DateTime(2012, 7, 18), "ECSDesigner", "Fixed bug in code generation of the ECS designer when skipping certain structure fields. Changed logic in naming DSL object names.")
                ,
                new ProductVersion(1, 0, 45, "L", new DateTime(2012, 7, 17), "ECSDesigner", "Fixed bug (2) in code generation of the ECS designer when selecting the option pass for tables.")
                ,
                new ProductVersion(1, 0, 44, "L", new DateTime(2012, 7, 13), "ECSDesigner", "Fixed bug in code generation of the ECS designer when selecting the option pass for tables."),
                new ProductVersion(1, 0, 43, "L", new DateTime(2012, 7, 10), "BCSConnector", "Fixed bug in BCS Connector Visual Studio export feature reagrding the validation of namespaces."),
                new ProductVersion(1, 0, 42, "L", new DateTime(2012, 6, 27), "General", "Fixed bug in encoding methods used by licensing and designer components."),
                new ProductVersion(1, 0, 41, "L", new DateTime(2012, 6, 25), "XtractPPS", "Removed XtractPPS component from setup."),
                new ProductVersion(1, 0, 40, "L", new DateTime(2012, 6, 22), "BCSConnector", "Added option to enter display names for default language for entiy fields."),
                new ProductVersion(1, 0, 39, "L", new DateTime(2012, 6, 20), "BCSConnector", "Updated default folder usage for file dialogs. Recent used objects are now saved permanently.The search textbox got replaced with a combobox to display RUOs."),
                new ProductVersion(1, 0, 38, "L", new DateTime(2012, 6, 19), "BCSConnector", "Updated logic to save and restore last used directory in file dialog."),
                new ProductVersion(1, 0, 37, "L", new DateTime(2012, 6, 19), "ECSDesigner", "Updated designer logo and images."),
                new ProductVersion(1, 0, 36, "L", new DateTime(2012, 5, 15), "General", "Updated ERPConnect35.dll to version 4.2.16."),
                new ProductVersion(1, 0, 35, "L", new DateTime(2012, 4, 26), "ECSDesigner", "Fixed bug in code gerneration (skip property feature)."),
                new ProductVersion(1, 0, 34, "L", new DateTime(2012, 4, 25), "ECSDesigner", "Fixed bug in code gerneration with enum ERPType."),
                new ProductVersion(1, 0, 33, "L", new DateTime(2012, 4, 12), "ECSDesigner", "Changed naming of labels and dialogs."),
                new ProductVersion(1, 0, 32, "L", new DateTime(2012, 4, 12), "XtractPPS", "Changed public key tokens."),
                new ProductVersion(1, 0, 31, "L", new DateTime(2012, 4, 10), "General", "Changed texts for proxy and SAP connection testing."),
                new ProductVersion(1, 0, 30, "L", new DateTime(2012, 4, 2), "General", "Added SNC implementation for ECS runtime."),
                new ProductVersion(1, 0, 29, "L", new DateTime(2012, 3, 13), "BCSConnector", "Changed images and logos for BCS Connector."),
                new ProductVersion(1, 0, 28, "L", new DateTime(2012, 3, 12), "BCSConnector", "Added small UI changes and fixed some minor bugs."),
                new ProductVersion(1, 0, 27, "L", new DateTime(2012, 3, 8), "BCSConnector", "Added link in external list to directly navigate to credentials input form."),
                new ProductVersion(1, 0, 26, "L", new DateTime(2012, 3, 5), "BCSConnector", "Fixed bug in preview of Finder methods."),
                new ProductVersion(1, 0, 25, "L", new DateTime(2012, 3, 1), "General", "Fixed bug in XtractQL regarding numeric table fields."),
                new ProductVersion(1, 0, 24, "L", new DateTime(2012, 3, 1), "General", "Added new feature to product licensing (all server licensing)."),
                new ProductVersion(1, 0, 23, "L", new DateTime(2012, 2, 24), "BCSConnector", "Added option to use ECS license in BCSConnector exported BDC model (VS2010)."),
                new ProductVersion(1, 0, 22, "L", new DateTime(2012, 2, 23), "General", "Fixed bug with connection dialog (password) in XtractQLExplorer application."),
                new ProductVersion(1, 0, 21, "L", new DateTime(2012, 2, 22), "BCSConnector", "Added the option to use import structures for functions in SpecificFinder methods."),
                new ProductVersion(1, 0, 20, "L", new DateTime(2012, 2, 16), "BCSConnector", "Added feature to automatically add limit filter to function read data methods (finder) once they are created for the first time."),
                new ProductVersion(1, 0, 19, "L", new DateTime(2012, 2, 16), "BCSConnector", "Fixed bug with delete operations and different input and parameter names."),
                new ProductVersion(1, 0, 18, "L", new DateTime(2012, 2, 16), "BCSConnector", "Fixed bug in preview mode of the designer."),
                new ProductVersion(1, 0, 17, "L", new DateTime(2012, 2, 15), "BCSConnector", "Added assembly Microsoft.SharePoint.BusinessData.Administration.Client.Intl.dll to setup."),
                new ProductVersion(1, 0, 16, "L", new DateTime(2012, 2, 14), "BCSConnector", "Fixed bug in query for secure store credentials in runtime."),
                new ProductVersion(1, 0, 15, "L", new DateTime(2012, 2, 14), "BCSConnector", "Added comparison filter for functions, recent file list, string comparison filter, new exception messages in save dialog and an updated external list dialog."),
                new ProductVersion(1, 0, 14, "L", new DateTime(2012, 2, 9), "ECSDesigner", "Fixed bug in XtractQL quote handling and the execution of parameterless XQL queries."),
                new ProductVersion(1, 0, 13, "L", new DateTime(2012, 2, 7), "BCSConnector", "Added the option to filter based on string data types for comparison filters of table objects."),
                new ProductVersion(1, 0, 12, "L", new DateTime(2012, 2, 7), "BCSConnector", "Added the option to logon into the SharePoint server with the current Windows user, without entering user credentials."),
                new ProductVersion(1, 0, 11, "L", new DateTime(2012, 2, 4), "BCSConnector", "Added protocol tab to error dialog to display more detail information about an error occurring during the process of saving a model."),
                new ProductVersion(1, 0, 10, "L", new DateTime(2012, 2, 2), "BCSConnector", "Fixed bug in comparison filter type handling for table entites."),
                new ProductVersion(1, 0, 9, "L", new DateTime(2012, 2, 1), "BCSConnector", "Added comparison filter types to entites of type Table."),

                new ProductVersion(1, 0, 8, "L", new DateTime(2012, 1, 26), "BCSConnector", "Added the option to preview the finder operations for tables and functions."),
                new ProductVersion(1, 0, 7, "L", new DateTime(2012, 1, 20), "BCSConnector", "Added the option to localise display names for model, LOB system, LOB instance, entity, emthods and filters."),
                new ProductVersion(1, 0, 6, "L", new DateTime(2012, 1, 19), "BCSConnector", "Added the option to localise display names for the entity properties."),
                new ProductVersion(1, 0, 5, "L", new DateTime(2012, 1, 12), "BCSConnector", "Added the option to open the model from and save it to a file."),
                new ProductVersion(1, 0, 4, "L", new DateTime(2012, 1, 9), "General", "Added ERPConnect Services management links into central administration overview page as well as a license manager tool."),
                new ProductVersion(1, 0, 3, "L", new DateTime(2011, 12, 16), "General", "Added product version history dialogs to BCSCOnnector and ECS-Designer"),
                new ProductVersion(1, 0, 2, "L", new DateTime(2011, 12, 15), "General", "Added product version history page to ERPConnect Services administration"),
                new ProductVersion(1, 0, 1, "L", new DateTime(2011, 12, 15), "General", "Changed assembly versioning to 1.x (from 14.x) for ERPConnect Services, BCSConnector and XtractPPS"),
                new ProductVersion(1, 0, 0, "L", new DateTime(2011, 11, 29), "General", "Initial Version"),
            };

        /// <summary>
        /// Gives callers the full history in stored order, newest first. Code that shows the
        /// history from newest to oldest can go through the list front to back without sorting.
        /// Code that wants oldest first must reverse it, and should do so in a copy, since
        /// reordering this list in place also changes what CurrentVersion returns.
        /// </summary>
        public static IList<ProductVersion> Releases
        {
            // Returns the same array reference on every call rather than a copy. Nothing is
            // allocated per call, but any change made through the indexer is shared with
            // CurrentVersion and with every other reader.
            get { return releases; }
        }

        /// <summary>
        /// The newest release is found only by its position in the list, not by comparing version
        /// numbers or dates. If a new entry such as 1.12.6 were added below 1.12.5 instead of above
        /// it, this property would still return 1.12.5. Callers must allow for a null result,
        /// because the guard below returns null instead of throwing when there is nothing to read.
        /// </summary>
        public static ProductVersion CurrentVersion
        {
            // The getter works this out again on every call and caches nothing. It reads the list
            // through the public Releases property, so it sees the same shared instance that other
            // callers get.
            get
            {
                // The null check comes first, so Count is never read on a null reference because
                // of short-circuit evaluation. The Count test keeps the index read below from
                // throwing ArgumentOutOfRangeException when the list is empty.
                if (ProductVersionHistory.Releases == null
                    || ProductVersionHistory.Releases.Count <= 0)
                {
                    // Returns null to signal that no release is recorded. A caller that reads
                    // members of the result straight away would get a NullReferenceException here.
                    return null;
                }

                // Index zero is the first entry in the initializer. With the list as written, that
                // is the 1.12.5 entry.
                return ProductVersionHistory.Releases[0];
            }
        }
    }
}
