using System;
using System.ServiceModel.Configuration;

namespace ERPConnectServices
{
    /// <summary>
    /// Configuration Class  
    /// </summary>
    public class CorsSupportBehaviorElement : BehaviorExtensionElement
    {
        // Returns type of behavior
        public override Type BehaviorType
        {
            // Lets the behavior be registered through the behaviorExtensions configuration. This
            // type must match what CreateBehavior returns.
            get { return typeof(CorsSupportBehavior); }
        }

        // inherited behavior class. Always CorsSupportBehavior
        protected override object CreateBehavior()
        {
            return new CorsSupportBehavior();
        }
    }
}
