using System;
using System.IO;
using Xunit;

namespace ERPConnectServices.Server.Common.Tests
{
    /// <summary>
    /// Gives each test a farm of its own: ECS_FARM_FILE points at a new file.
    /// </summary>
    public abstract class FarmFixture : IDisposable
    {
        protected readonly string FarmFile = Path.Combine(Path.GetTempPath(), "ecs-farm-" + Guid.NewGuid().ToString("N") + ".xml");

        protected FarmFixture()
        {
            Environment.SetEnvironmentVariable("ECS_FARM_FILE", FarmFile);
        }

        /// <summary>
        /// Makes the next SPFarm.Local read the farm file again, as another process would.
        /// </summary>
        protected void ReloadFarm()
        {
            Environment.SetEnvironmentVariable("ECS_FARM_FILE", null);
            Microsoft.SharePoint.Administration.SPFarm farm = Microsoft.SharePoint.Administration.SPFarm.Local;
            Environment.SetEnvironmentVariable("ECS_FARM_FILE", FarmFile);
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("ECS_FARM_FILE", null);
            File.Delete(FarmFile);
        }
    }
}
