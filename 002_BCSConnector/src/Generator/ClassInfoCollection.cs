using System.Linq;

namespace BCSConnector.Generator
{
    /// <summary>
    /// Represents a collection of <see cref="ClassInfo"/> instances.
    /// </summary>
    internal class ClassInfoCollection : System.Collections.ObjectModel.Collection<ClassInfo>
    {
        #region Properties

        /// <summary>
        /// Gets a <see cref="ClassInfo"/> with a specified name. 
        /// </summary>
        /// <param name="className">The name of the <see cref="ClassInfo"/>.</param>
        /// <returns>A instance of the <see cref="ClassInfo"/> instance with a specified name.</returns>
        public ClassInfo this[string className]
        {
            get
            {
                return this.FirstOrDefault((ci) => ci.Name == className);                
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Class Constructor
        /// </summary>
        public ClassInfoCollection()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method retrieves the <see cref="ClassInfo"/> instance by a specified <see cref="ClassInfo.EntityInfo"/> name.
        /// </summary>
        public ClassInfo GetByEntityName(string entityName)
        {
            return this.FirstOrDefault((ci) => ci.EntityInfo.Name == entityName);
        }

        /// <summary>
        /// Method retrieves the <see cref="ClassInfo"/> instance by a specified <see cref="ClassInfo.EntityInfo"/> fullname.
        /// </summary>
        public ClassInfo GetByEntityFullName(string entityFullName)
        {
            return this.FirstOrDefault((ci) => ci.EntityInfo.FullName == entityFullName);
        }

        /// <summary>
        /// Method retrieves whether the <see cref="ClassInfo"/> instance with a specified <see cref="ClassInfo.EntityInfo"/> name is contained in the collection.
        /// </summary>
        public bool ContainsEntityName(string entityName)
        {
            return GetByEntityName(entityName) != null;
        }

        /// <summary>
        /// Method retrieves whether the <see cref="ClassInfo"/> instance with a specified <see cref="ClassInfo.EntityInfo"/> fullname is contained in the collection.
        /// </summary>
        public bool ContainsEntityFullName(string entityFullName)
        {
            return GetByEntityFullName(entityFullName) != null;
        }
        #endregion
    }
}
