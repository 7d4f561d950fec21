/*
 * Checks that a new model survives saving to model file XML and opening again. It also checks the
 * errors and warnings that ModelInfo.Validate reports, on models built by Designer without any
 * catalog.
 */
using System.Linq;
using BCSConnector.Objects;
using Xunit;

namespace BCSConnector.Designer.Tests
{
    /// <summary>Job 1: a new model, saved to a model file and opened again, and its validation.</summary>
    public class ModelFileTests
    {
        [Fact]
        public void ModelFile_OpensAgainWithEntityMethodsAndConnection()
        {
            ModelInfo model = Designer.NewModelWithAirlines();
            Assert.Empty(Designer.Validate(model).Errors);

            string xml = model.ToXml();
            // The password does not appear as plain text in the file, yet CreateFromXml restores
            // it below. The file therefore holds it in a form that opening reverses.
            Assert.DoesNotContain("Welcome1", xml);

            ModelInfo opened = ModelInfo.CreateFromXml(xml);
            // A freshly opened model counts as unchanged.
            Assert.False(opened.HasChanges);
            Assert.Equal("SAP Model", opened.Name);
            Assert.Equal("Welcome1", opened.LobSystem.Instance.SAPConnection.Password);
            Assert.Equal("localhost", opened.LobSystem.Instance.SAPConnection.Host);
            EntityInfo airlines = opened.LobSystem.Entities.Single();
            // The four SCARR columns come back in table order.
            Assert.Equal(new[] { "CARRID", "CARRNAME", "CURRCODE", "URL" }, airlines.Fields.Select(f => f.FieldName));
            Assert.Equal("CARRID", airlines.Identifiers.Single().FieldName);
            MethodInfo finder = airlines.Methods.Single(m => m.MethodType == MethodTypes.Finder);
            // The table finder has a Limit filter whose default value is "1000".
            Assert.Equal("1000", finder.FilterDescriptors.Single(f => f.Type == FilterTypes.Limit).DefaultValue);
            Assert.Equal("SCARR", finder.ReturnParameter.Name);
            // The specific finder's only input parameter is mapped to the CARRID key field.
            Assert.Equal("CARRID", airlines.Methods.Single(m => m.MethodType == MethodTypes.SpecificFinder).InputParameters.Single().MappingName);

            // Renaming a field inside an entity is enough to mark the whole model as changed.
            opened.LobSystem.Entities[0].Fields[1].Name = "AirlineName";
            Assert.True(opened.HasChanges);
        }

        [Fact]
        public void Validate_ReportsErrorsAndWarnings()
        {
            // A model named "class" with an empty LOB system gives a reserved-name warning, plus
            // errors for the missing system name and the missing entities.
            var empty = new ModelInfo { Name = "class" };
            var messages = Designer.Validate(empty);
            Assert.Contains(messages.Warnings, m => m.Message.Contains("reserved name"));
            Assert.Contains(messages.Errors, m => m.Message == "LOB system name is not defined.");
            Assert.Contains(messages.Errors, m => m.Message == "LOB system has no entites defined.");

            ModelInfo model = Designer.NewModelWithAirlines();
            EntityInfo airlines = model.LobSystem.Entities[0];
            // Moving the identifier from CARRID to CARRNAME leaves ReadTableRecord's input, still
            // mapped to CARRID, out of step with the identifiers.
            airlines.Fields["CARRID"].IsIdentifier = false;
            airlines.Fields["CARRNAME"].IsIdentifier = true;
            airlines.Version = "one";
            messages = Designer.Validate(model);
            // The expected text must match the message exactly, character for character.
            Assert.Contains(messages.Errors, m => m.Message == "Version  of entity 'SAP.SCARR' is not valid.");
            Assert.Contains(messages.Errors, m => m.Message.StartsWith("Not all input parameters are mapped to the identifiers for method 'ReadTableRecord'"));

            model = Designer.NewModelWithAirlines();
            // A clone keeps the entity's name and namespace, so validation reports SAP.SCARR
            // twice.
            model.LobSystem.Entities.Add(model.LobSystem.Entities[0].Clone() as EntityInfo);
            Assert.Contains(Designer.Validate(model).Errors, m => m.Message == "Entity 'SAP.SCARR' exsits more than once.");
        }
    }
}
