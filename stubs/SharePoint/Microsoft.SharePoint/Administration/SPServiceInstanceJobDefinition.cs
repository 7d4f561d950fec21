// Stand-in for the timer job that starts or stops a service instance on its server. There is no
// timer service here: the job runs at once, inside Update, as a one-time job scheduled for now does.
using System;

namespace Microsoft.SharePoint.Administration
{
    public sealed class SPServiceInstanceJobDefinition
    {
        private readonly SPServiceInstance _serviceInstance;
        private readonly bool _provisioning;

        public SPServiceInstanceJobDefinition(SPServiceInstance serviceInstance, bool provisioning)
        {
            _serviceInstance = serviceInstance;
            _provisioning = provisioning;
        }

        public SPSchedule Schedule { get; set; }

        public void Update()
        {
            if (_provisioning)
                _serviceInstance.Provision();
            else
                _serviceInstance.Unprovision();
        }
    }

    public abstract class SPSchedule
    {
    }

    public sealed class SPOneTimeSchedule : SPSchedule
    {
        public SPOneTimeSchedule(DateTime time)
        {
            Time = time;
        }

        public DateTime Time { get; private set; }
    }
}
