#pragma warning disable 1591
using DslModeling = global::Microsoft.VisualStudio.Modeling;

namespace ERPConnectServices.Designer
{
	/// <summary>
    /// Helper base of the ECSHelpKeywordHelper class used to Initialize all HelpKeywords.
	/// </summary>
	public abstract class ECSHelpKeywordHelperBase
	{
		#region Fields
        
        /// <summary>
        /// Stays null until the first lookup. The lookups call Initialize only while this field is
        /// null.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<string, string> helpKeywords;

		#endregion // Fields

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		protected ECSHelpKeywordHelperBase() { }

		#endregion // Constructor

		#region Methods

		/// <summary>
		/// Initializes the HelpKeywords
		/// </summary>
        protected virtual void Initialize()
        {
            // Replaces any dictionary already present, dropping entries added through
            // HelpKeywords. Overrides should call this first and then add entries, since Add
            // throws on a key that is already present.
            this.helpKeywords = new global::System.Collections.Generic.Dictionary<string, string>(1);
            // The key is the full class name, a slash, and the property name, which is the format
            // GetDomainPropertyHelpKeyword builds.
            this.helpKeywords.Add("ERPConnectServices.Designer.ECSModel/TargetPlatform", "ERPConnect Services SharePoint");
        }

		/// <summary>
		/// HelpKeywords Property
		/// </summary>
        protected global::System.Collections.Generic.IDictionary<string, string> HelpKeywords
		{
			get
			{
                if (this.helpKeywords == null)
				{
                    // Creates an empty map without running Initialize. Once this exists, the
                    // lookups no longer initialize it.
                    this.helpKeywords = new global::System.Collections.Generic.Dictionary<string, string>(10);
				}
                return this.helpKeywords;
			}
		}

		/// <summary>
		/// Gets the Help Keyword for the specified element.
		/// </summary>
		/// <param name="modelElement">The model element.</param>
		/// <returns>A Help Keyword or string.Empty.</returns>
		public virtual string GetHelpKeyword(DslModeling::ModelElement modelElement)
		{
			if (modelElement == null) throw new global::System.ArgumentNullException("modelElement");
	        if (this.helpKeywords == null)
			{
	        	// Lazy-initialize the collection of help keywords
      	        this.Initialize();
			}
            string helpKeyword;
            // Matches the exact runtime type name, so an instance of a subclass of a listed class
            // finds no entry.
            if (this.helpKeywords.TryGetValue(modelElement.GetType().FullName, out helpKeyword))
            {
                return helpKeyword;
            }
            // A missing keyword yields an empty string, never null.
            return string.Empty;
		}

		/// <summary>
		/// Gets the Help Keyword for the element that plays the specified DomainRole.
		/// </summary>
		/// <param name="domainRole">The domain role.</param>
		/// <returns>A Help Keyword or string.Empty.</returns>
		public virtual string GetDomainRoleHelpKeyword(DslModeling::DomainRoleInfo domainRole)
		{
			if (domainRole == null) throw new global::System.ArgumentNullException("domainRole");
	        if (this.helpKeywords == null)
			{
	        	// Lazy-initialize the collection of help keywords
      	        this.Initialize();
			}
            string helpKeyword;
            // For example, relationship ECSModelHasXtractQLs with role ECSModel gives the key
            // "ERPConnectServices.Designer.ECSModelHasXtractQLs/ECSModel".
            if (this.helpKeywords.TryGetValue(domainRole.DomainRelationship.ImplementationClass.FullName + "/" + domainRole.Name, out helpKeyword))
            {
                return helpKeyword;
            }
            return string.Empty;
		}

		/// <summary>
		/// Gets the Help Keyword for the specified domainProperty.
		/// </summary>
		/// <param name="domainProperty">The domain property whose help keyword is sought.</param>
		/// <returns>A Help Keyword or string.Empty.</returns>
		public virtual string GetDomainPropertyHelpKeyword(DslModeling::DomainPropertyInfo domainProperty)
		{
			if (domainProperty == null) throw new global::System.ArgumentNullException("domainProperty");
	        if (this.helpKeywords == null)
			{
	        	// Lazy-initialize the collection of help keywords
      	        this.Initialize();
			}
            string helpKeyword;
            // The key uses the domain class that defines the property. For example, ECSModel with
            // TargetPlatform gives "ERPConnectServices.Designer.ECSModel/TargetPlatform", the
            // entry Initialize adds.
            if (this.helpKeywords.TryGetValue(domainProperty.DomainClass.ImplementationClass.FullName + "/" + domainProperty.Name, out helpKeyword))
            {
                return helpKeyword;
            }
            return string.Empty;
		}

		#endregion // Methods
	}
	#region ECSHelpKeywordHelper class

	/// <summary>
	/// ECSHelpKeywordHelper class used to implement a ECSHelpKeywordHelper-derivative for DomainModel 'ECS'.
	/// </summary>
	public class ECSHelpKeywordHelper : ECSHelpKeywordHelperBase
	{
		#region Fields
		private static ECSHelpKeywordHelper helpKeywordHelper;
		#endregion // Fields

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		protected ECSHelpKeywordHelper() : base() { }
		#endregion // Constructors

		#region Properties
		/// <summary>
		/// Gets the singleton instance of this class.
		/// </summary>
		public static ECSHelpKeywordHelper Instance
		{
			get
			{
				// Created on first access and shared by all later callers. Its keywords therefore
				// load once and are reused.
				if (helpKeywordHelper == null)
				{
					helpKeywordHelper = new ECSHelpKeywordHelper();
				}
				return helpKeywordHelper;
			}
		}
		#endregion
	}
	#endregion // ECSHelpKeywordHelper class

}
#pragma warning restore 1591
