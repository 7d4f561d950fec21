/*
 * Feature receiver for a web application that registers three workflow actions and authorizes
 * their types for the workflow compiler. On activation, each .nwa definition from the feature is
 * parsed, added to or updated in the activity reference collection, given an authorized-type entry
 * and an activation reference. Then an authorizedType entry for the client assembly's namespace is
 * added to web.config. Deactivation finds each action by adapter type and assembly, drops it only
 * when no other web application has the feature, removes its matching authorizedType modification
 * and removes the namespace entry. Both handlers log and rethrow exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Xml;
using System.IO;
using Nintex.Workflow;
using Nintex.Workflow.Common;
using Nintex.Workflow.Administration;

namespace ERPConnectServices.NintexWorkflowActions.Common.Features
{
   public class ECSNWAFeatureEventReceiver : SPFeatureReceiver
   {
      public override void FeatureActivated(SPFeatureReceiverProperties properties)
      {
         try
         {
            //--- Where the new functions get added
            SPWebApplication parent = (SPWebApplication)properties.Feature.Parent;

            // Each call reads the named .nwa file from the feature definition; if one throws, the
            // later actions are not registered.
            AddCustomAction(parent, properties, "ExecuteXQL.nwa");
            AddCustomAction(parent, properties, "CallBAPI.nwa");
            AddCustomAction(parent, properties, "ReadTable.nwa");
            // Authorizes every type ('*') in the ERPConnectServices namespace of the assembly that
            // holds ERPConnectServiceClient.
            UpdateWebConfig(true, parent,
               typeof(ERPConnectServiceClient).Assembly.FullName,
               "ERPConnectServices",
               "*");
         }
         catch (Exception e)
         {
            LoggingService.WriteTrace(TraceSeverity.Unexpected, e.Message);
            //this is important, as otherwise you won't get exceptions when using the UI.
            throw;
         }
      }

      public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
      {
         try
         {
            //--- Where the new functions get added
            SPWebApplication parent = (SPWebApplication)properties.Feature.Parent;
            //--- Remove used wizards (only if they are not used in any other web application)
            RemoveCustomAction(parent, properties, "ERPConnectServices.NintexWorkflowActions.ExecuteXQLAdapter", typeof(ExecuteXQLAdapter).Assembly.FullName);
            // Adapter type names are literal strings here, so they must equal the AdapterType
            // declared in the .nwa files, or FindByAdapter returns null and the action is left in
            // place.
            RemoveCustomAction(parent, properties, "ERPConnectServices.NintexWorkflowActions.CallBAPIAdapter", typeof(CallBAPIAdapter).Assembly.FullName);
            RemoveCustomAction(parent, properties, "ERPConnectServices.NintexWorkflowActions.ReadTableAdapter", typeof(ReadTableAdapter).Assembly.FullName);

            // Removed from this web application even if others still have the feature, since each
            // web application keeps its own modification list.
            UpdateWebConfig(false, parent,
               typeof(ERPConnectServiceClient).Assembly.FullName,
               "ERPConnectServices",
               "*");
         }
         catch (Exception e)
         {
            LoggingService.WriteTrace(TraceSeverity.Unexpected, e.Message);
            //this is important, as otherwise you won't get exceptions when using the UI.
            throw;
         }
      }

      #region Helpers
      protected void AddCustomAction(SPWebApplication parent, SPFeatureReceiverProperties properties, string pathToNWAFile)
      {
         // Parses the .nwa XML into an activity reference that carries every value passed on
         // below.
         var adapter = ActivityReference.ReadFromNWA(GetNWADefinition(properties, pathToNWAFile));

         // add or update action in collection
         var activityReference = ActivityReferenceCollection.FindByAdapter(adapter.AdapterType,
             adapter.AdapterAssembly);
         // A match by adapter type and assembly is updated in place and keeps its ActivityId, so
         // reactivating does not add a duplicate.
         if (activityReference != null)
         {
            ActivityReferenceCollection.UpdateActivity(
                  activityReference.ActivityId,
                  adapter.Name,
                  adapter.Description,
                  adapter.Category,
                  adapter.ActivityAssembly,
                  adapter.ActivityType,
                  adapter.AdapterAssembly,
                  adapter.AdapterType,
                  adapter.HandlerUrl,
                  adapter.ConfigPage,
                  adapter.RenderBehaviour,
                  adapter.Icon,
                  adapter.ToolboxIcon,
                  adapter.WarningIcon,
                  adapter.QuickAccess,
                  adapter.ListTypeFilter
                  );
         }
         else
         {
            ActivityReferenceCollection.AddActivity(
                  adapter.Name,
                  adapter.Description,
                  adapter.Category,
                  adapter.ActivityAssembly,
                  adapter.ActivityType,
                  adapter.AdapterAssembly,
                  adapter.AdapterType,
                  adapter.HandlerUrl,
                  adapter.ConfigPage,
                  adapter.RenderBehaviour,
                  adapter.Icon,
                  adapter.ToolboxIcon,
                  adapter.WarningIcon,
                  adapter.QuickAccess,
                  adapter.ListTypeFilter
                  );
            // Looked up again after adding, to get the stored entry with the ActivityId that the
            // later steps need.
            activityReference = ActivityReferenceCollection.FindByAdapter(adapter.AdapterType,
             adapter.AdapterAssembly);
         }
         string typeNamespace = string.Empty;
         string typeName = string.Empty;
         // Splits the stored activity type into the namespace and class name passed separately to
         // InstallAuthorizedWorkflowTypes.
         Utility.ExtractNamespaceAndClassName(activityReference.ActivityType, out typeNamespace, out typeName);
         AuthorisedTypes.InstallAuthorizedWorkflowTypes(parent, activityReference.ActivityAssembly, typeName, typeNamespace);

         // add or update activation reference (requirement for web application activation)
         ActivityActivationReference activityActivationReference = new ActivityActivationReference(activityReference.ActivityId, Guid.Empty, Guid.Empty);
         // if activation reference exists update otherwise add
         activityActivationReference.AddOrUpdateActivationReference();
      }

      protected void RemoveCustomAction(SPWebApplication parent, SPFeatureReceiverProperties properties, string adapterType, string adapterAssembly)
      {
         var activityReference = ActivityReferenceCollection.FindByAdapter(adapterType, adapterAssembly);
         if (activityReference != null)
         {
            // The shared action entry is removed only when no other web application has this
            // feature; the web.config entry below is removed either way.
            if (!IsFeatureActivatedInAnyWebApp(parent, properties.Definition.Id))
            {
               ActivityReferenceCollection.RemoveAction(activityReference.ActivityId);
            }
            string typeNamespace = string.Empty;
            string typeName = string.Empty;
            Utility.ExtractNamespaceAndClassName(activityReference.ActivityType, out typeNamespace, out typeName);
            var webConfigModifications = parent.WebConfigModifications;
            foreach (SPWebConfigModification webConfigModification in webConfigModifications)
            {
               // UpdateWebConfig uses the same owner, so the attribute comparison, not the owner,
               // decides which entry belongs to this action.
               if (webConfigModification.Owner == "Nintex Workflow" && IsAuthorizedTypeMatch(webConfigModification.Value, activityReference.ActivityAssembly, typeName, typeNamespace))
               {
                  // Only the first match is removed, and the change is applied at once.
                  webConfigModifications.Remove(webConfigModification);
                  parent.Farm.Services.GetValue<SPWebService>().ApplyWebConfigModifications();
                  // otherwise you get collection changed exception 
                  break;
               }
            }
         }
      }

      /// <summary>
      /// Parses a modification value as XML and requires an authorizedType root whose TypeName,
      /// Namespace and Assembly equal the given values exactly; any other root returns false before
      /// the attributes are read.
      /// </summary>
      private bool IsAuthorizedTypeMatch(string modification, string activityAssembly, string activityType, string activityNamespace)
      {
         XmlDocument document = new XmlDocument();
         document.LoadXml(modification);
         return (document.FirstChild.Name == "authorizedType" &&
             document.SelectSingleNode("//@TypeName").Value == activityType &&
             document.SelectSingleNode("//@Namespace").Value == activityNamespace &&
             document.SelectSingleNode("//@Assembly").Value == activityAssembly);
      }

      private XmlDocument GetNWADefinition(SPFeatureReceiverProperties properties, string pathToNWAFile)
      {
         // The stream is disposed on return, while the returned document already holds the parsed
         // content.
         using (Stream nwaDefinition = properties.Definition.GetFile(pathToNWAFile))
         {
            XmlDocument document = new XmlDocument();
            document.Load(nwaDefinition);
            return document;
         }
      }

      /// <summary>
      /// Checks every web application of the content service except the current one, whose own
      /// deactivation is in progress, and returns true on the first that has this feature id.
      /// </summary>
      private bool IsFeatureActivatedInAnyWebApp(SPWebApplication currentWebApplication, Guid currentFeatureId)
      {
         SPWebService service = SPWebService.ContentService;
         if (service == null)
         {
            // Without the content service no answer is possible, so deactivation fails instead of
            // guessing.
            throw new InvalidOperationException("Cannot access ContentService");
         }
         foreach (SPWebApplication webApp in service.WebApplications)
         {
            if (webApp == currentWebApplication)
               continue;
            if (webApp.Features[currentFeatureId] != null)
            {
               return true;
            }
         }
         return false;
      }

      private void UpdateWebConfig(bool addModifications, SPWebApplication webApp, string assembly, string @namespace, string typeName)
      {
         // The name is an XPath that picks out the node by all four attributes, e.g.
         // authorizedType[@Assembly="X"][@Namespace="ERPConnectServices"][@TypeName="*"][@Authorized="True"];
         // the path is the parent it goes under.
         SPWebConfigModification webConfigModification = new SPWebConfigModification(
                        string.Format("authorizedType[@Assembly=\"{0}\"][@Namespace=\"{1}\"][@TypeName=\"{2}\"][@Authorized=\"True\"]",
                            assembly, @namespace, typeName),
                        "configuration/System.Workflow.ComponentModel.WorkflowCompiler/authorizedTypes/targetFx");
         webConfigModification.Owner = "Nintex Workflow";
         webConfigModification.Sequence = 0;
         // EnsureChildNode adds the node only if the name XPath does not already find it.
         webConfigModification.Type = SPWebConfigModification.SPWebConfigModificationType.EnsureChildNode;
         webConfigModification.Value = string.Format("<authorizedType Assembly=\"{0}\" Namespace=\"{1}\" TypeName=\"{2}\" Authorized=\"True\"/>", assembly, @namespace, typeName);
         if (addModifications)
         {
            webApp.WebConfigModifications.Add(webConfigModification);
         }
         else
         {
            // Removal builds an identical modification rather than looking up the stored one.
            webApp.WebConfigModifications.Remove(webConfigModification);
         }
         try
         {
            // Update saves the modification list before ApplyWebConfigModifications writes
            // web.config; failures are wrapped in an SPException that names the web application
            // and keeps the original as inner exception.
            webApp.Update();
            webApp.Farm.Services.GetValue<SPWebService>().ApplyWebConfigModifications();
         }
         catch (Exception e)
         {
            throw new SPException(string.Format("Couldn't update web.config (authorizedTypes) of web application '{0}'. May the thread user account is not authorized to change the configuration file.", webApp.Name), e);
         }
      }
      #endregion
   }
}
