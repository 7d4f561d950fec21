/*
 * Runs the licence check against a farm with no licences and then with an unreadable licence
 * entry. It also calls the rules under the check directly: feature and extension lookup in server
 * signatures, escaping of the separator in joined licence text, and rejection of licence data that
 * cannot be decrypted.
 */
using System;
using ERPConnectServices.Licensing;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Xunit;

namespace ERPConnectServices.Server.Common.Tests
{
    /// <summary>
    /// No licence key is made here: the check is run against a farm without licences, and the
    /// rules behind it are called directly.
    /// </summary>
    public class LicensingTests : FarmFixture
    {
        [Fact]
        public void CheckRefusesWithoutLicencesInTheFarm()
        {
            var refusal = Assert.Throws<SPException>(() => LicenseProvider.CheckLicense(License.ProductNameERPConnectServices));
            Assert.Equal("No licenses available.", refusal.Message);

            SPFarm farm = SPFarm.Local;
            // An entry that is not a valid licence makes the licence system count as installed but
            // still leaves no licence available.
            farm.Properties["WellanoSoftware_LicenseManager_Licenses"] = "<Licenses><License>not a licence</License></Licenses>";
            farm.Update();
            ReloadFarm();
            Assert.True(LicenseProvider.IsLicenseSystemInstalled());
            refusal = Assert.Throws<SPException>(() => LicenseProvider.CheckLicense(License.ProductNameERPConnectServices, "Nintex"));
            Assert.Equal("No licenses available.", refusal.Message);

            // A null last argument is refused before any lookup.
            Assert.Throws<ArgumentNullException>(() => LicenseProvider.CheckLicense(License.ProductNameERPConnectServices, "SRV", Guid.Empty, null));
        }

        [Fact]
        public void ServerSignaturesListTheLicensedExtensions()
        {
            // Signatures are colon-separated, with the server first and then extensions. A
            // wildcard server entry passes the extension check. A missing extension throws instead
            // of returning false, while a null extension returns false.
            Assert.True(LicenseProvider.HasFeature("SRV01:Nintex:BCS", "BCS"));
            Assert.False(LicenseProvider.HasFeature("SRV01", "BCS"));
            Assert.False(LicenseProvider.CheckExtension("SRV01", null));
            Assert.True(LicenseProvider.CheckExtension("*:Nintex", "Nintex"));
            var refusal = Assert.Throws<SPException>(() => LicenseProvider.CheckExtension("SRV01:BCS", "Nintex"));
            Assert.Equal("License for the extension 'Nintex' not valid.", refusal.Message);
        }

        [Fact]
        public void LicenceTextKeepsEscapedSeparatorsAndRejectsBadData()
        {
            string joined = License.Join(new[] { "a|b", "c" });
            // The pipe inside an item is escaped as &ts;, so Split gives back the same two items.
            Assert.Equal("a&ts;b|c", joined);
            Assert.Equal(new[] { "a|b", "c" }, License.Split(joined));
            Assert.Empty(License.Split("#", "&hs;", ""));

            var bad = Assert.Throws<OperationCanceledException>(() => new License("bm90IGEgbGljZW5jZQ=="));
            Assert.Equal("Encrypted license data are not valid.", bad.Message);
        }
    }
}
