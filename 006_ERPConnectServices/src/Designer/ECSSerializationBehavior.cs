namespace ERPConnectServices.Designer
{
	/// <summary>
	/// Serialization behavior of the <see cref="ECSDomainModel"/> domain model.
	/// Accesses serializers and namespaces for supported domain classes.
	/// It uses a singleton pattern and cannot be instantiated directly.
	/// See also <see cref="ECSSerializationBehaviorBase"/>
	/// </summary>
	public sealed class ECSSerializationBehavior : ECSSerializationBehaviorBase
	{
		private static ECSSerializationBehavior instance;
        
        /// <summary>
        /// Singleton instance of the serialization behavior.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        public static ECSSerializationBehavior Instance
        {
            get
            {
                // Lazy creation without a lock. Concurrent first calls may create separate
                // instances, and only one of them is kept.
                if (instance == null) instance = new ECSSerializationBehavior();
                return instance;
            }
        }

        /// <summary>
        /// A private constructor means Instance is the only way to obtain the behavior.
        /// </summary>
        private ECSSerializationBehavior()
        {
        }
	}
}
