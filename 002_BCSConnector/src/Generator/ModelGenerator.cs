/*
 * Rewrites a generated BDC model XML string and saves it as a model file. The constructor checks
 * and stores the model, LOB system and instance names, an optional namespace appendix and a
 * non-empty collection of class descriptions. CreateModel parses the XML, runs six passes over the
 * root in a fixed order, then saves the tree to the given path. Each pass finds its targets with a
 * recursive search that matches on local name only, at any depth and in any XML namespace.
 */
namespace BCSConnector.Generator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using BCSConnector.Helper;

    internal class ModelGenerator
    {
        #region Properties

        public string BdcmXml { get; private set; }

        public string ModelName { get; private set; }

        public string LOBSystemName { get; private set; }

        public string LOBSystemInstanceName { get; private set; }

        public string EntityNamespaceAppendix { get; private set; }

        public ClassInfoCollection ClassInfos { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Null or empty strings, and a null or empty class collection, all throw
        /// ArgumentNullException. entityNamespaceAppendix is the only argument that may be null or
        /// empty; UpdateEntityNamespaces treats null as an empty string.
        /// </summary>
        public ModelGenerator(string bdcmXml, string modelName, string lobSystemName, string lobSystemInstanceName, string entityNamespaceAppendix, ClassInfoCollection classInfos)
        {
            if (string.IsNullOrEmpty(bdcmXml))
            {
                throw new ArgumentNullException("bdcmXml");
            }

            if (string.IsNullOrEmpty(modelName))
            {
                throw new ArgumentNullException("modelName");
            }

            if (string.IsNullOrEmpty(lobSystemName))
            {
                throw new ArgumentNullException("lobSystemName");
            }

            if (string.IsNullOrEmpty(lobSystemInstanceName))
            {
                throw new ArgumentNullException("lobSystemInstanceName");
            }

            if (classInfos == null || classInfos.Count == 0)
            {
                throw new ArgumentNullException("classInfos");
            }

            this.BdcmXml = bdcmXml;
            this.ModelName = modelName;
            this.LOBSystemName = lobSystemName;
            this.LOBSystemInstanceName = lobSystemInstanceName;
            this.EntityNamespaceAppendix = entityNamespaceAppendix;
            this.ClassInfos = classInfos;
        }

        #endregion

        #region Methods

        public void CreateModel(string filePath)
        {
            // Parsing happens on every call, so CreateModel can run more than once from the same
            // stored XML; malformed XML throws here, before any file is written.
            var document = XDocument.Parse(this.BdcmXml);

            // The order matters: existing Properties elements are stripped first so that later
            // passes add theirs to a clean tree, and UpdateEntityNamespaces runs last because the
            // type descriptor and hierarchy passes look entities up by their unmodified namespace.
            this.RemoveArbitraryElements(document.Root);
            this.UpdateAttributes(document.Root);
            this.UpdateTypeDescriptors(document.Root);
            this.UpdateHierarchyProperties(document.Root);
            this.UpdateMethodNames(document.Root);
            this.UpdateEntityNamespaces(document.Root);

            document.Save(filePath);
        }

        private void RemoveArbitraryElements(XElement element)
        {
            // Every AccessControlList and Properties element below the root is removed, however
            // deeply nested.
            DeleteElementsInBranch(element, "AccessControlList");
            DeleteElementsInBranch(element, "Properties");
        }

        private void UpdateAttributes(XElement element)
        {
            var ns = element.Name.NamespaceName;

            // The root must carry a Name attribute; Attribute returns null otherwise and reading
            // Value throws.
            element.Attribute("Name").Value = this.ModelName;

            foreach (var lobSystem in this.SelectChildElementsByLocalName(element, "LobSystem"))
            {
                lobSystem.Attribute("Name").Value = this.LOBSystemName;
                lobSystem.Attribute("Type").Value = "DotNetAssembly"; // <= IMPORTANT
                // The break limits the rename to the first LobSystem found in document order;
                // later ones keep their values.
                break;
            }

            foreach (var lobSystemInstance in this.SelectChildElementsByLocalName(element, "LobSystemInstance"))
            {
                lobSystemInstance.Attribute("Name").Value = this.LOBSystemInstanceName;

                // The new Properties element goes in as the first child, holding a ShowInSearchUI
                // property with empty text content; as with LobSystem, only the first instance is
                // changed.
                lobSystemInstance.AddFirst(
                    new XElement(XName.Get("Properties", ns),
                        new XElement(XName.Get("Property", ns),
                            new XAttribute(XName.Get("Name"), "ShowInSearchUI"),
                            new XAttribute(XName.Get("Type"), "System.String"),
                            string.Empty)));
                break;
            }
        }

        private void UpdateTypeDescriptors(XElement element)
        {
            foreach (var entity in this.SelectChildElementsByLocalName(element, "Entity"))
            {
                // The lookup key joins Namespace and Name with a dot, so Namespace "Sales" and
                // Name "Customer" give "Sales.Customer"; entities with no matching class
                // description are left untouched.
                var entityFullName = string.Format("{0}.{1}", entity.Attribute("Namespace").Value, entity.Attribute("Name").Value);

                if (this.ClassInfos.ContainsEntityFullName(entityFullName))
                {
                    var classInfo = this.ClassInfos.GetByEntityFullName(entityFullName);

                    foreach (var typeDescriptor in this.SelectChildElementsByLocalName(entity, "TypeDescriptor"))
                    {
                        var typeName = typeDescriptor.Attribute("TypeName").Value;

                        // The trailing comma in each prefix keeps the two checks apart:
                        // "BCSConnector.EntityObject, " does not match a collection type name.
                        // With FullName "Sales.Customer", a collection becomes
                        // "System.Collections.Generic.IEnumerable`1[[Sales.Customer]]" and a
                        // single object becomes "Sales.Customer".
                        if (typeName.StartsWith("BCSConnector.EntityObjectCollection, "))
                        {
                            typeDescriptor.Attribute("TypeName").Value = string.Format("System.Collections.Generic.IEnumerable`1[[{0}]]", classInfo.FullName);
                        }
                        else if (typeName.StartsWith("BCSConnector.EntityObject, "))
                        {
                            typeDescriptor.Attribute("TypeName").Value = classInfo.FullName;
                        }
                    }
                }
            }
        }

        private void UpdateHierarchyProperties(XElement element)
        {
            var ns = element.Name.NamespaceName;

            foreach (var entity in this.SelectChildElementsByLocalName(element, "Entity"))
            {
                var entityFullName = string.Format("{0}.{1}", entity.Attribute("Namespace").Value, entity.Attribute("Name").Value);

                if (this.ClassInfos.ContainsEntityFullName(entityFullName))
                {
                    var classInfo = this.ClassInfos.GetByEntityFullName(entityFullName);

                    // Each matched entity gets a Properties element whose Class property holds the
                    // class description's ServiceClassFullName as text.
                    var customProperties = new XElement(XName.Get("Properties", ns),
                        new XElement(XName.Get("Property", ns),
                            new XAttribute("Name", "Class"),
                            new XAttribute("Type", "System.String"), classInfo.ServiceClassFullName));

                    // A Title property is added only when the entity is crawlable and at least one
                    // field has SetAsTitle; the first such field in order supplies the name.
                    if (classInfo.EntityInfo.IsCrawlable)
                    {
                        var titleField = classInfo.EntityInfo.Fields.FirstOrDefault(f => f.SetAsTitle);

                        if (titleField != null)
                        {
                            customProperties.Add(
                                new XElement(XName.Get("Property", ns),
                                    new XAttribute(XName.Get("Name"), "Title"),
                                    new XAttribute("Type", "System.String"), titleField.Name));
                        }
                    }

                    entity.AddFirst(customProperties);

                    // The search covers the entity's whole subtree, and a Type attribute is
                    // required on every MethodInstance found.
                    foreach (var methodInstance in this.SelectChildElementsByLocalName(entity, "MethodInstance"))
                    {
                        if (methodInstance.Attribute("Type").Value == "Finder")
                        {
                            // Any Properties element under the instance, at any depth, is reused.
                            // Otherwise a new one with the same two properties is inserted as its
                            // first child.
                            var methodInstanceProperties = this.SelectChildElementsByLocalName(methodInstance, "Properties").FirstOrDefault();

                            if (methodInstanceProperties != null)
                            {
                                methodInstanceProperties.Add(
                                new XElement(XName.Get("Property", ns),
                                    new XAttribute("Name", "RootFinder"),
                                    new XAttribute("Type", "System.String"), string.Empty),
                                new XElement(XName.Get("Property", ns),
                                    new XAttribute("Name", "UseClientCachingForSearch"),
                                    new XAttribute("Type", "System.String"), string.Empty));
                            }
                            else
                            {
                                methodInstance.AddFirst(
                                new XElement(XName.Get("Properties", ns),
                                    new XElement(XName.Get("Property", ns),
                                        new XAttribute("Name", "RootFinder"),
                                        new XAttribute("Type", "System.String"), string.Empty),
                                    new XElement(XName.Get("Property", ns),
                                        new XAttribute("Name", "UseClientCachingForSearch"),
                                        new XAttribute("Type", "System.String"), string.Empty)));
                            }
                        }
                    }
                }
            }
        }

        private void UpdateMethodNames(XElement element)
        {
            foreach (var method in this.SelectChildElementsByLocalName(element, "Method"))
            {
                // Method names go through ConvertHelper.ConvertNameToValidIdentifier, and any
                // IsStatic attribute is dropped.
                method.Attribute("Name").Value = ConvertHelper.ConvertNameToValidIdentifier(method.Attribute("Name").Value);

                if (method.Attribute("IsStatic") != null)
                {
                    method.Attribute("IsStatic").Remove();
                }
            }

            foreach (var methodInstance in this.SelectChildElementsByLocalName(element, "MethodInstance"))
            {
                methodInstance.Attribute("Name").Value = ConvertHelper.ConvertNameToValidIdentifier(methodInstance.Attribute("Name").Value);
            }

            // DefaultValue references to method instances go through the same conversion as the
            // MethodInstance names above, so the reference and its target are rewritten alike.
            foreach (var defaultValue in this.SelectChildElementsByLocalName(element, "DefaultValue"))
            {
                defaultValue.Attribute("MethodInstanceName").Value = ConvertHelper.ConvertNameToValidIdentifier(defaultValue.Attribute("MethodInstanceName").Value);
            }
        }

        private void UpdateEntityNamespaces(XElement element)
        {
            foreach (var entity in this.SelectChildElementsByLocalName(element, "Entity"))
            {
                // The appendix is concatenated directly with no separator, so "Sales" with ".V2"
                // becomes "Sales.V2"; a null appendix leaves the namespace unchanged.
                entity.Attribute("Namespace").Value = entity.Attribute("Namespace").Value + (this.EntityNamespaceAppendix ?? string.Empty);
            }
        }

        /// <summary>
        /// Lazy, depth-first search in document order that yields matching descendants but never
        /// the starting element itself. A match's own children are searched too, so nested matches
        /// are yielded after their ancestor. A null element yields nothing.
        /// </summary>
        private IEnumerable<XElement> SelectChildElementsByLocalName(XElement element, string localName)
        {
            if (element == null)
            {
                yield break;
            }
            else
            {
                if (element.HasElements)
                {
                    foreach (var childElement in element.Elements())
                    {
                        if (childElement.Name.LocalName == localName)
                        {
                            yield return childElement;
                        }

                        foreach (var e in this.SelectChildElementsByLocalName(childElement, localName))
                        {
                            yield return e;
                        }
                    }
                }
            }
        }

        private void DeleteElementsInBranch(XElement element, string localName)
        {
            // Matches are collected into a list before any removal, because removing elements
            // while the lazy search is still walking the tree would disturb its traversal.
            var allElementsByName = new List<XElement>();

            foreach (var e in this.SelectChildElementsByLocalName(element, localName))
            {
                allElementsByName.Add(e);
            }

            foreach (var e in allElementsByName)
            {
                e.Remove();
            }
        }

        #endregion
    }
}
