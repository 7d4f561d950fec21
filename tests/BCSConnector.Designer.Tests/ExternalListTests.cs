/*
 * Creates external lists on a fresh site for entities of a model saved there. It then lists them
 * through SharePointClient and deletes one.
 */
using System.Linq;
using BCSConnector.Core;
using Xunit;

namespace BCSConnector.Designer.Tests
{
    /// <summary>Job 4: external lists of a saved model: create, list, delete.</summary>
    public class ExternalListTests
    {
        [Fact]
        public void ExternalList_IsCreatedListedAndDeleted()
        {
            SharePointConnection sharePoint = Designer.SharePoint();
            Designer.Publish(Designer.NewModelWithAirlines(), sharePoint);
            var client = new SharePointClient(sharePoint);
            var airlines = new SharePointExternalListDefinition { Title = "Airlines", Entity = "SCARR", EntityNamespace = "SAP", LobSystemInstance = "SAP System Instance", SpecificFinder = "ReadTableRecord" };

            client.CreateExternalList(airlines);

            // CreateExternalList writes the new list's default view URL back into the definition
            // it was given, under the site's Lists/<title> path.
            Assert.StartsWith(sharePoint.SiteURL + "/Lists/Airlines/", airlines.ListDefaultViewUrl);
            SharePointExternalListDefinition listed = client.GetExternalLists().Single();
            Assert.Equal(new[] { "Airlines", "SCARR", "SAP", "SAP System Instance" }, new[] { listed.Title, listed.Entity, listed.EntityNamespace, listed.LobSystemInstance });

            // A list whose entity the model does not have is still created. When listed, its
            // entity reads as "n/a".
            client.CreateExternalList(new SharePointExternalListDefinition { Title = "Gone", Entity = "NONE", EntityNamespace = "SAP", LobSystemInstance = "x", SpecificFinder = "y" });
            Assert.Equal("n/a", client.GetExternalLists().Single(l => l.Title == "Gone").Entity);

            client.DeleteExternalList(listed);
            // Deleting one list leaves the other in place.
            Assert.Equal(new[] { "Gone" }, client.GetExternalLists().Select(l => l.Title));
        }
    }
}
