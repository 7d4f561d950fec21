using System;
using BCSConnector.Helper;
using BCSConnector.Objects;

namespace BCSConnector.Generator
{
    /// <summary>
    /// Represents assembly-scope .NET entity type informations.
    /// </summary>
    internal class ClassInfo
    {
        #region Properties

        /// <summary>
        /// Gets the name of the <see cref="ClassInfo"/>.
        /// </summary>
        public string Name
        {
            get;
            private set;           
        }

        /// <summary>
        /// Gets the namespace name of the <see cref="ClassInfo"/>.
        /// </summary>
        public string Namespace
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the full qualified assembly class name of the <see cref="ClassInfo"/>.
        /// </summary>
        public string FullName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="BCSConnector.Objects.EntityInfo"/>.
        /// </summary>
        public EntityInfo EntityInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the name of the Service-Type <see cref="ClassInfo"/>.
        /// </summary>
        public string ServiceClassName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the full qualified assembly Service-Type class name of the <see cref="ClassInfo"/>.
        /// </summary>
        public string ServiceClassFullName
        {
            get;
            private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor creates a new instance of the <see cref="ClassInfo"/> class.
        /// </summary>
        /// <param name="name">A name of the <see cref="ClassInfo"/>. </param>
        /// <param name="namespaceName">A namespace name of the <see cref="ClassInfo"/>.</param>
        /// <param name="assemblyName">A assembly name.</param>
        /// <param name="entityInfo">A <see cref="global::BCSConnector.Objects.EntityInfo"/> object to retrieve the entity information.</param>
        public ClassInfo(string name, string namespaceName, string assemblyName, EntityInfo entityInfo)
        {
            this.Name = name;
            this.Namespace = namespaceName;
            this.FullName = string.Format("{0}.{1}, {2}", this.Namespace, this.Name, assemblyName);
            this.EntityInfo = entityInfo;

            this.ServiceClassName = name + "Service";
            this.ServiceClassFullName = string.Format("{0}.{1}Service, {2}", namespaceName, name, assemblyName);
        }

        #endregion
    }
}
