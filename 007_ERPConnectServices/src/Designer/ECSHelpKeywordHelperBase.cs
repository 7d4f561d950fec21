using System;
using Microsoft.VisualStudio.Modeling;
using System.Collections.Generic;

namespace ERPConnectServices.Designer
{
    /// <summary>
    /// Visual Studio Integration: Help Keyword class.
    /// This class is regenerated during each T4 transformation.
    /// Use ECSHelpKeywordHelper for additions.
    /// </summary>
    public abstract class ECSHelpKeywordHelperBase
    {
        private Dictionary<string, string> helpKeywords;

        /// <summary>
        /// Protected constructor
        /// </summary>
        protected ECSHelpKeywordHelperBase()
        {
            
        }

        /// <summary>
        /// Initialize the Help keyword list.
        /// </summary>
        protected virtual void Initialize()
        {
            // Replaces any existing list. Keys are "<full class name>/<member name>", and Add
            // throws on a duplicate key.
            helpKeywords = new Dictionary<string, string>(1);
            // ---------------------------------
			//  Mapping for model element
			// ---------------------------------
            helpKeywords.Add("ERPConnectServices.Designer.ECSModel/TargetPlatform", "ERPConnect Services SharePoint");
        }

		/// <summary>
		/// Help keyword list
		/// </summary>
        protected IDictionary<string, string> HelpKeywords
        {
            get
            {
                if (helpKeywords == null)
                {
                    helpKeywords = new System.Collections.Generic.Dictionary<string, string>(10);
                }
                return helpKeywords;
            }
        }

		/// <summary>
		/// Help keyword for model elements.
		/// </summary>
		/// <param name="modelElement">ModelElement selected</param>
        public virtual string GetHelpKeyword(ModelElement modelElement)
        {
			// Parameter check
            if (modelElement == null)
            {
                throw new ArgumentNullException("modelElement");
            }
            // The list is filled on the first lookup, and only while the field is still null.
            if (helpKeywords == null)
            {
                Initialize();
            }

            // Search whether there is a help keyword registered for the selected <paramref name="modelElement"/>
            string keyWord;
            // Element keys are the runtime type's full name alone, with no "/" suffix, so property
            // and role entries never match here.
            if (helpKeywords.TryGetValue(modelElement.GetType().FullName, out keyWord))
            {
                return keyWord;
            }
            // No match gives an empty string, never null.
            return string.Empty;
        }

		/// <summary>
		/// Help keyword for relationships.
		/// </summary>
		/// <param name="domainRole">DomainRoleInfo selected</param>
        public virtual string GetDomainRoleHelpKeyword(DomainRoleInfo domainRole)
        {
			// Parameter check
            if (domainRole == null)
            {
                throw new ArgumentNullException("domainRole");
            }
            if (helpKeywords == null)
            {
                Initialize();
            }

            // Search whether there is a help keyword registered for the selected <paramref name="domainRole"/>
            string keyWord;
            // The key is the relationship class's full name, then "/", then the role name.
            if (helpKeywords.TryGetValue(domainRole.DomainRelationship.ImplementationClass.FullName + "/" + domainRole.Name, out keyWord))
            {
                return keyWord;
            }
            return string.Empty;
        }

		/// <summary>
		/// Help keyword for Properties.
		/// </summary>
        /// <param name="domainProperty">DomainPropertyInfo selected</param>
        public virtual string GetDomainPropertyHelpKeyword(DomainPropertyInfo domainProperty)
        {
			// Parameter check
            if (domainProperty == null)
            {
                throw new ArgumentNullException("domainProperty");
            }
            if (helpKeywords == null)
            {
                Initialize();
            }
            
			// Search whether there is a help keyword registered for the selected <paramref name="domainProperty"/>
            string keyWord;
            // The key is the owning domain class's full name, then "/", then the property name.
            if (helpKeywords.TryGetValue(domainProperty.DomainClass.ImplementationClass.FullName + "/" + domainProperty.Name, out keyWord))
            {
                return keyWord;
            }
            return string.Empty;
        }
    }
}
