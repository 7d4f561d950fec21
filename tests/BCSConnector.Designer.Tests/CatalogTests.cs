/*
 * Saves models to a BDC catalog the way the designer's Save does, then checks what comes back from
 * that catalog. Each test gets its own site from Designer.SharePoint and builds its model with
 * Designer. It publishes through Designer.Publish, then reads the result back through
 * ModelHelper.Load, ModelHelper.ExportToXml or the catalog client. The last test saves over an
 * existing model, then makes a second save fail. It checks that the catalog still holds the
 * earlier model, with its access list and entity state.
 */
using System;
using System.Linq;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;
using Microsoft.Office.BusinessData.Infrastructure;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using Xunit;

namespace BCSConnector.Designer.Tests
{
    /// <summary>Job 2: saving the model to the BDC catalog, reading it back, exporting and deleting it.</summary>
    public class CatalogTests
    {
        [Fact]
        public void SavedModel_ReadsBackExportsAndDeletes()
        {
            // The site is new to this test, so the empty catalog asserted after Delete can only
            // come from removing this model.
            SharePointConnection sharePoint = Designer.SharePoint();
            ModelInfo model = Designer.NewModelWithAirlines();
            model.LobSystem.Entities.Add(Designer.AirlineFunctionEntity());

            Model saved = Designer.Publish(model, sharePoint);

            LobSystem lobSystem = saved.OwnedReferencedLobSystems.Single();
            // The saved LOB system points the catalog at the connector through its
            // SystemUtilityTypeName property, which holds the connector's assembly-qualified name.
            Assert.Equal(Constants.BCSConnectorAssemblyQualifiedName, lobSystem.Properties.Single(p => p.Name == "SystemUtilityTypeName").Value);
            Assert.True(lobSystem.Entities.All(e => e.IsActive));

            ModelInfo loaded = ModelHelper.Load(saved);
            // A model loaded from the catalog starts unchanged, so only later edits set
            // HasChanges.
            Assert.False(loaded.HasChanges);
            Assert.Equal("Welcome1", loaded.LobSystem.Instance.SAPConnection.Password);
            Assert.Equal("localhost", loaded.LobSystem.Instance.SAPConnection.Host);
            foreach (EntityInfo original in model.LobSystem.Entities)
            {
                EntityInfo read = loaded.LobSystem.Entities.Single(e => e.Name == original.Name);
                // Assert.Equal on sequences compares items in order, so field order must survive
                // the save as well as field content.
                Assert.Equal(original.Fields.Select(f => f.ToString()), read.Fields.Select(f => f.ToString()));
                Assert.Equal(original.Identifiers.Select(f => f.FieldName), read.Identifiers.Select(f => f.FieldName));
                foreach (MethodInfo method in original.Methods)
                {
                    MethodInfo readMethod = read.Methods[method.Name];
                    Assert.Equal(method.MethodType, readMethod.MethodType);
                    Assert.Equal(method.InputParameters.ToString(), readMethod.InputParameters.ToString());
                    Assert.Equal(method.ReturnParameters.ToString(), readMethod.ReturnParameters.ToString());
                    Assert.Equal(method.ReturnParameter == null ? null : method.ReturnParameter.Name, readMethod.ReturnParameter == null ? null : readMethod.ReturnParameter.Name);
                    // Each filter is folded into one string of name, type, mapping and default, so
                    // a change in any of the four fails the test.
                    Assert.Equal(method.FilterDescriptors.Select(f => f.Name + f.Type + f.MappingName + f.DefaultValue), readMethod.FilterDescriptors.Select(f => f.Name + f.Type + f.MappingName + f.DefaultValue));
                }
            }

            string bdcm = ModelHelper.ExportToXml(saved);
            Assert.Contains("Name=\"SCARR\"", bdcm);
            Assert.Contains("MethodInstanceName=\"ReadTable\"", bdcm);

            ModelHelper.Delete(saved);
            // Delete removes the model from the catalog, and nothing else was ever saved to this
            // site.
            Assert.Empty(sharePoint.GetCatalog().GetModels("*"));
        }

        [Fact]
        public void ReadMethod_KeepsTheChosenReturnParameter()
        {
            SharePointConnection sharePoint = Designer.SharePoint();
            ModelInfo model = Designer.NewModelWithAirlines();
            EntityInfo airlines = Designer.AirlineFunctionEntity();
            MethodInfo detail = airlines.Methods.Single(m => m.MethodType == MethodTypes.SpecificFinder);
            // Puts an extra table at the front of the specific finder's return parameters. Reading
            // the model back must keep the parameter the method had chosen, AIRLINE_DATA, rather
            // than take the first one in the list.
            detail.ReturnParameters.Insert(0, new ReturnParameterInfo { Name = "AIRLINES", Type = "Table" });
            model.LobSystem.Entities.Add(airlines);

            ModelInfo loaded = ModelHelper.Load(Designer.Publish(model, sharePoint));

            Assert.Equal("AIRLINE_DATA", loaded.LobSystem.Entities.Single(e => e.Name == airlines.Name).Methods[detail.Name].ReturnParameter.Name);
        }

        [Fact]
        public void SavingAgain_ReplacesTheModel_AndAFailedSaveRestoresIt()
        {
            SharePointConnection sharePoint = Designer.SharePoint();
            Model saved = Designer.Publish(Designer.NewModelWithAirlines(), sharePoint);
            var acl = new BdcAccessControlList { new AccessControlEntry("alice", BdcRights.Edit | BdcRights.Execute) };
            // The access list is set on the catalog model directly, so only the save logic can
            // carry it into the replacement.
            saved.SetAccessControlList(acl);

            ModelInfo edited = ModelHelper.Load(saved);
            edited.LobSystem.Entities[0].Fields["URL"].IsSelected = false;
            // Passing the existing model makes Publish replace it. The result is a new catalog
            // object that still carries the earlier access list.
            Model replaced = Designer.Publish(edited, sharePoint, saved);
            Assert.NotSame(saved, replaced);
            Assert.Equal("alice", ((BdcAccessControlList)replaced.GetAccessControlList()).Single().IdentityName);
            // The catalog entity's StructureFields property must hold the URL entry as the
            // deselecting edit left it.
            Assert.Contains("URL#System.String#URL#0", sharePoint.GetCatalog().GetEntity("SAP", "SCARR").Properties.Single(p => p.Name == "StructureFields").Value as string);

            ModelInfo broken = ModelHelper.Load(replaced);
            // The cloned entity has the same name as the original, so saving this model fails with
            // a ModelException saying it already exists.
            broken.LobSystem.Entities.Add(broken.LobSystem.Entities[0].Clone() as EntityInfo);
            Exception error = Assert.Throws<ModelException>(() => Designer.Publish(broken, sharePoint, replaced));
            Assert.Contains("already exists", error.Message);

            // After the failed save, the catalog still holds a model under the same name, with the
            // entity, access list and active state of the last good save.
            Model restored = sharePoint.GetCatalog().GetModel("SAP Model");
            Entity entity = restored.OwnedReferencedLobSystems.Single().Entities.Single();
            Assert.Contains("URL#System.String#URL#0", entity.Properties.Single(p => p.Name == "StructureFields").Value as string);
            Assert.Equal("alice", ((BdcAccessControlList)restored.GetAccessControlList()).Single().IdentityName);
            Assert.True(entity.IsActive);
        }
    }
}
