namespace ERPConnectServices.Designer
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.Modeling.Design;

    /// <summary>
    /// Implements ToolboxHelper helper type.
    /// </summary>
    public class ECSToolboxHelper : ECSToolboxHelperBase
    {
        /// <summary>
        /// Initializes a new instance of ECSToolboxHelper class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        public ECSToolboxHelper(IServiceProvider serviceProvider)
            :base(serviceProvider)
        { }
    }

    /// <summary>
    /// Provides methods to create ECS specific toolbox items and filter strings.
    /// </summary>
    public abstract class ECSToolboxHelperBase
    {
        /// <summary>
        /// The toolbox filter string.
        /// </summary>
        /// <remarks>This is used to acquire toolbox items and filter them to the correct domain specific tab.</remarks>
        public const string ToolboxFilterString = "ECS.1.0";
        /// <summary>
        /// This is never null, because the constructor throws before storing a null provider.
        /// </summary>
        IServiceProvider sp;

        /// <summary>
        /// Initializes a new instance of ECSToolboxHelperBase class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        protected ECSToolboxHelperBase(IServiceProvider serviceProvider)
        {
            if(serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            this.sp = serviceProvider;
        }

        /// <summary>
        /// Gets the service provider
        /// </summary>
        protected IServiceProvider ServiceProvider
        {
            get { return this.sp; }
        }

        /// <summary>
        /// The Default Toolbox Tab Name.
        /// </summary>
        /// <remarks>This can be used in the ModelingToolboxAttribute to indicate which tab these toolbox items should go into. </remarks>
        public static string DefaultToolboxTabName
        {
            get
            {
                // The empty tab name and the zero item count below agree with CreateToolboxItems,
                // which adds no items.
                return String.Empty;
            }
        }

        /// <summary>
        /// The Default Toolbox Tab Toolbox Items count.
        /// </summary>
        /// <remarks>This can be used in ModelingToolboxAttribute to indicate the number of Toolbox Items in this tab.</remarks>
        public static int DefaultToolboxTabToolboxItemsCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Creates a list of ModelingToolboxItem to be used for the ECS specific filter group.
        /// </summary>
        /// <returns>A list of ModelingToolboxItem used for the ECS specific filter group.</returns>
        /// <remarks>Currently this method returns no Toolbox items.</remarks>
        public virtual IList<ModelingToolboxItem> CreateToolboxItems()
        {
            // Each call returns a new list, so an override can add items without changing a list
            // another caller holds.
            IList<ModelingToolboxItem> items = new List<ModelingToolboxItem>();
            
            return items;
        }

        /// <summary>
        /// Creates a tool prototype that represents a element.
        /// </summary>
        /// <param name="store">Store containing the metamodel information.</param>
        /// <param name="domainClassId">DomainClass for which the ModelingToolboxItem is being created.</param>
        /// <returns>An ElementGroupPrototype that represents the element to be created on the design surface when the user dragdrops the toolbox item.</returns>
        protected virtual ElementGroupPrototype CreateElementToolPrototype(Store store, Guid domainClassId)
        {
            // The store must not be null because it is dereferenced without a check. The element
            // is added as the root of the group with true, so the prototype carries the element's
            // graph rather than a single element.
            ModelElement element = store.ElementFactory.CreateElement(domainClassId);
            ElementGroup elementGroup = new ElementGroup(store.DefaultPartition);
            elementGroup.AddGraph(element, true);
            
            return elementGroup.CreatePrototype();
        }

        /// <summary>
        /// Determines whether the itemId corresponds to an item supported by the domain specific toolbox.
        /// </summary>
        /// <param name="itemId">The item to be created from the toolbox on the design surface.</param>
        /// <param name="store">The store containing domain model instance.</param>
        /// <returns>A ModelingToolboxitem that can be used to create a new instance from the toolbox on the design surface.</returns>
        public virtual ModelingToolboxItem GetToolboxItem(string itemId, Store store)
        {
            ModelingToolboxItem item = null;
            // A null or empty itemId, or a null store, returns null. Because item is never
            // assigned, any other input also returns null.
            if(String.IsNullOrEmpty(itemId))
            {
                return null;
            }
            if(store == null)
            {
                return null;
            }
            
            return item;
        }
    }
}
