using System;
using System.Linq;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using BCSConnector.Core;
using BCSConnector.Objects;

namespace BCSConnector.Designer.Tests
{
    /// <summary>
    /// The connections and the new model the designer's main window starts with.
    /// </summary>
    internal static class Designer
    {
        public static SAPConnection Sap()
        {
            return new SAPConnection
            {
                Client = "800",
                Language = "EN",
                Username = "ECSUSER",
                Password = "Welcome1",
                ConnectionType = ConnectionTypes.ApplicationServer,
                Host = "localhost",
                System = "00"
            };
        }

        /// <summary>A SharePoint site of its own for each test, so catalogs and lists do not meet.</summary>
        public static SharePointConnection SharePoint()
        {
            return new SharePointConnection { SiteURL = "http://sharepoint.test/sites/" + Guid.NewGuid().ToString("N"), Username = "designer", Password = "secret", Domain = "TEST" };
        }

        /// <summary>A new model as MainWindowViewModel.Create makes it, with the SCARR table as entity.</summary>
        public static ModelInfo NewModelWithAirlines()
        {
            var model = new ModelInfo { Name = "SAP Model" };
            model.LobSystem.Name = "SAP System";
            model.LobSystem.Instance.Name = "SAP System Instance";
            model.LobSystem.Instance.SAPConnection = Sap();
            model.LobSystem.Entities.Add(Helper.ObjectHelper.CreateNewEntityInfo(Sap().ToR3ConnectionString(), "SCARR"));
            return model;
        }

        /// <summary>
        /// The airlines of BAPI_AIRLINE_GETLIST as an entity with CARRID as identifier and the
        /// five methods the new method wizard builds from the airline BAPIs, AIRLINEID mapped to it.
        /// </summary>
        public static EntityInfo AirlineFunctionEntity()
        {
            string connection = Sap().ToR3ConnectionString();
            FunctionParameter list = Helper.SAPHelper.GetPossibleEntitiesFromFunction(Sap(), "BAPI_AIRLINE_GETLIST").Single(p => p.Name == "AIRLINE_LIST");
            EntityInfo entity = Helper.ObjectHelper.CreateNewEntityInfo(connection, "BAPI_AIRLINE_GETLIST", list);
            entity.Fields["CARRID"].IsIdentifier = true;
            entity.Methods.Add(Helper.ObjectHelper.CreateNewFinderMethod(connection, entity, "BAPI_AIRLINE_GETLIST"));
            entity.Methods.Add(Helper.ObjectHelper.CreateNewSpecificFinderMethod(connection, entity, "BAPI_AIRLINE_GETDETAIL"));
            entity.Methods.Add(Helper.ObjectHelper.CreateNewCreatorMethod(connection, entity, "BAPI_AIRLINE_CREATE"));
            entity.Methods.Add(Helper.ObjectHelper.CreateNewUpdaterMethod(connection, entity, "BAPI_AIRLINE_CHANGE"));
            entity.Methods.Add(Helper.ObjectHelper.CreateNewDeleterMethod(connection, entity, "BAPI_AIRLINE_DELETE"));
            foreach (MethodInfo method in entity.Methods)
            {
                if (method.InputParameters["AIRLINEID"] != null)
                {
                    method.InputParameters["AIRLINEID"].MappingName = "CARRID";
                }
            }
            return entity;
        }

        /// <summary>Saves the model to the site's BDC catalog as the main window's Save does.</summary>
        public static Model Publish(ModelInfo modelInfo, SharePointConnection sharePoint, Model existing = null)
        {
            Model reloaded = null;
            ProgressDialogResult result = ProgressDialog.Execute(null, "Saving model...", () => Helper.ModelHelper.Generate(Sap(), sharePoint, existing, modelInfo, out reloaded));
            if (result.OperationFailed)
            {
                throw result.Error;
            }
            return sharePoint.GetCatalog().GetModel(modelInfo.Name);
        }

        public static ValidationInfoCollection Validate(ModelInfo model)
        {
            var messages = new ValidationInfoCollection();
            model.Validate(new DataContext(), messages);
            return messages;
        }
    }
}
