/*
 * Represents a user-defined data type as a name plus a collection of property descriptors, and
 * reports changes when either the object or its descriptors change. Validate checks the name and
 * the descriptors and adds errors to a message collection. GenerateSourceCodes builds C# text for
 * the model class, plus a repository class or a metadata class when the SourceCodeHelper checks
 * for this name's resource type succeed, and adds each under its own key. Validate and
 * GenerateSourceCodes call ObjectContext.Set(this) before they read PackageInfo. GetClassCode also
 * reads PackageInfo from ObjectContext, so it needs that context already in place. ToXml and
 * CreateFromXml write and read the same element layout.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
    /// <summary>
    /// The data model behind one custom data type: CustomDataTypeInfoCollection keeps these by
    /// Name, and the generated class, repository and file keys all take their names from Name.
    /// </summary>
    internal class CustomDataTypeInfo : InfoObject
    {
        private string _name;
        private PropertyDescriptorInfoCollection _propertyDescriptors;

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name); }
        }

        public PropertyDescriptorInfoCollection PropertyDescriptors
        {
            get { return _propertyDescriptors; }
            // Unlike Name, this setter passes raiseChangeEvent: true, so replacing the whole
            // collection is reported differently from a rename.
            set { SetProperty(value, ref _propertyDescriptors, raiseChangeEvent: true); }
        }

        public override bool HasChanges
        {
            // A null descriptor collection counts as unchanged on its side, so only
            // base.HasChanges decides in that case.
            get { return base.HasChanges || (PropertyDescriptors != null && PropertyDescriptors.HasChanges); }
        }

        public CustomDataTypeInfo()
            : base(true)
        {
            PropertyDescriptors = new PropertyDescriptorInfoCollection();
            // Resets the flags after the collection is assigned, so a new object reports no
            // changes whatever the assignment above recorded.
            SetUnchanged();
        }

        public override void SetUnchanged()
        {
            // Resets every descriptor and the collection flag before clearing this object's own
            // flag; this throws if PropertyDescriptors has been set to null.
            PropertyDescriptors.SetUnchanged();
            HasChangesInternal = false;
        }

        public override object Clone()
        {
            // The constructor's SetUnchanged runs before the initializer, and HasChangesInternal
            // is assigned last. The copy therefore ends up with the source's change state, not
            // whatever the Name and PropertyDescriptors setters recorded. Descriptors are
            // deep-copied through the collection's Clone.
            return new CustomDataTypeInfo()
            {
                Name = Name,
                PropertyDescriptors = PropertyDescriptors.Clone() as PropertyDescriptorInfoCollection,
                HasChangesInternal = HasChangesInternal
            };
        }

        public void Validate(ValidationInfoCollection messages)
        {
            // Registers this object before the package lookup below, and before any descriptor
            // validation reads the context.
            ObjectContext.Set(this);

            // Gets package
            var package = ObjectContext.Get<PackageInfo>();

            // The name checks form one else-if chain, so at most one name error is reported. For
            // example, a name equal to the package name stops there and skips the identifier and
            // reserved-word checks.
            if (String.IsNullOrWhiteSpace(Name)) 
            {
                messages.AddError("Custom data type name must be defined.");

            }
            else if (Name == package.Name)
            {
                messages.AddError("Custom data type name '{0}' cannot be the same as the package name.", Name);

			}
			else if(Name == SourceCodeHelper.GetLastNamespacePart())
			{
				messages.AddError("Custom data type name '{0}' is not a valid name (internally used).", Name);

			}
            else if (!ConvertHelper.IsValidIdentifier(Name))
            {
                messages.AddError("Custom data type name '{0}' is not a valid identifier name.", Name);

            }
            else if (ConvertHelper.IsReservedName(Name))
            {
                messages.AddError("Custom data type name '{0}' is a reserved name in C# or/and Visual Basic.", Name);

            }

            // This second chain runs whatever the name result was. Descriptor-level validation
            // runs only when at least one descriptor exists and no two share a Name.
            if (PropertyDescriptors == null || PropertyDescriptors.Count == 0)
            {
                messages.AddError("At least one property must be defined for custom data type '{0}'.", Name);

            }
            else if (PropertyDescriptors.DuplicatesFound(property => property.Name))
            {
                // Duplicates are detected by descriptor Name, so two descriptors named "Id"
                // produce this single error and suppress the per-descriptor checks.
                messages.AddError("At least one property is defined more than once for custom data type '{0}'.", Name);

            }
            else
            {
                PropertyDescriptors.Validate(messages);
            }
        }

        public void GenerateSourceCodes(SourceCodeCollection sourceCodes)
        {
            ObjectContext.Set(this);

            var sourceCode = new SourceCode();

            // System and System.Globalization are always referenced. The serialization and
            // data-services namespaces are added only when the helper checks for the web service
            // type or the SharePoint resource type pass.
            var referencesCode = new SourceCodeReferenceCollection();
            referencesCode.Add("System");
            referencesCode.Add("System.Globalization");

            SourceCodeHelper.RunIfWebServiceType(WebServiceTypes.Default, () =>
            {
                referencesCode.Add("System.Runtime.Serialization");
            });

            SourceCodeHelper.RunIfResourceTypeIsDefinedSharePoint(Name, resourceType =>
            {
                referencesCode.Add("System.Data.Services.Common");
            });

            // The using references go before the namespace block so they sit at the top of the
            // generated file.
            sourceCode.AppendLine(referencesCode.Text);
            sourceCode.AppendLine();

            using (sourceCode.AppendLineWithIndent("namespace {0}", SourceCodeHelper.GetNamespace()).AppendBracketOpen())
            {
                // Uses the default generateAdditionalAttributeCode = true, so the model class gets
                // the repository, DataServiceKey, DataContract and DataMember attributes where
                // those checks pass.
                sourceCode.Append(GetClassCode());
            }

            // The model file key is the type name under Models; for Name "Order" the key is
            // "Models\Order".
            sourceCodes.Add(@"Models\" + Name, sourceCode.Text);

            SourceCodeHelper.RunIfResourceTypeIsDefinedSharePoint(Name, resourceType =>
            {
                // The variable is reassigned only after the model text has been added to
                // sourceCodes above, so the model file is not affected.
                sourceCode = new SourceCode();
                sourceCode.AppendLineWithIndent("using System;");
                sourceCode.AppendLineWithIndent("using System.Collections.Generic;");
                sourceCode.AppendLineWithIndent("using System.Data;");
                sourceCode.AppendLineWithIndent("using Microsoft.SharePoint.Administration;");
                sourceCode.AppendLine();

                using (sourceCode.AppendLineWithIndent("namespace {0}", SourceCodeHelper.GetNamespace()).AppendBracketOpen())
                {
                    // The generated repository is partial and derives from ECSEntityRepository of
                    // this type. The Internal methods emitted in the region below supply the work
                    // that GetAll, Create, Update and Delete delegate to.
                    using (sourceCode.AppendLineWithIndent("partial class {0}Repository : ECSEntityRepository<{0}>", Name).AppendBracketOpen())
                    {
                        using (sourceCode.AppendLineWithIndent("public override IList<{0}> {1}()", Name, "GetAll").AppendBracketOpen())
                        {
                            // The generated GetAll returns cached entities when
                            // TryGetDataFromCache succeeds. Otherwise it calls GetAllInternal,
                            // caches only a non-null result, and returns an empty list instead of
                            // null.
                            using (sourceCode.AppendLineWithIndent("return Execute(() => {").AppendOpen("});", newLine: true))
                            {
                                sourceCode.AppendLineWithIndent("IList<{0}> entities;", Name);
                                sourceCode.AppendLine();
                                using (sourceCode.AppendLineWithIndent("if(!TryGetDataFromCache(out entities))").AppendBracketOpen())
                                {
                                    sourceCode.AppendLineWithIndent("entities = {0}Internal();", "GetAll");
                                    sourceCode.AppendLine();
                                    sourceCode.AppendLineWithIndent("if(entities != null)");
                                    sourceCode.AppendLineWithIndent("\tECSEntityCache.Add<{0}>(entities);", Name);
                                }
                                sourceCode.AppendLine();
                                sourceCode.AppendLineWithIndent("return entities ?? new List<{0}>();", Name);
                            }
                        }

                        sourceCode.AppendLine();

                        using (sourceCode.AppendLineWithIndent("public override void Create({0} entity)", Name).AppendBracketOpen())
                        {
                            using (sourceCode.AppendLineWithIndent("Execute(() => {").AppendOpen("});", newLine: true))
                            {
                                // Each generated write operation calls its Internal method first
                                // and InvalidateCache after it, so the cache is not cleared when
                                // the Internal call throws.
                                sourceCode.AppendLineWithIndent("CreateInternal(entity);");
                                sourceCode.AppendLineWithIndent("InvalidateCache();");
                            }
                        }

                        sourceCode.AppendLine();

                        using (sourceCode.AppendLineWithIndent("public override void Update({0} entity)", Name).AppendBracketOpen())
                        {
                            using (sourceCode.AppendLineWithIndent("Execute(() => {").AppendOpen("});", newLine: true))
                            {
                                sourceCode.AppendLineWithIndent("UpdateInternal(entity);");
                                sourceCode.AppendLineWithIndent("InvalidateCache();");
                            }
                        }

                        sourceCode.AppendLine();

                        using (sourceCode.AppendLineWithIndent("public override void Delete({0} entity)", Name).AppendBracketOpen())
                        {
                            using (sourceCode.AppendLineWithIndent("Execute(() => {").AppendOpen("});", newLine: true))
                            {
                                sourceCode.AppendLineWithIndent("DeleteInternal(entity);");
                                sourceCode.AppendLineWithIndent("InvalidateCache();");
                            }
                        }

                        sourceCode.AppendLine();

                        // Everything between this region marker and the matching endregion is
                        // produced from the resource type's operations or as
                        // NotImplementedException stubs.
                        sourceCode.AppendLineWithIndent("#region Web Service Designer Code");

                        sourceCode.AppendLine();

                        // With no GetAll operation the generated class gets a GetAllInternal stub
                        // that throws NotImplementedException, since the GetAll method above calls it.
                        if (resourceType.GetAllOperation != null)
                        {
                            resourceType.GetAllOperation.GenerateSourceCodes(sourceCode);
                        }
                        else
                        {
                            using (sourceCode.AppendLineWithIndent("protected virtual IList<{0}> GetAllInternal()", Name).AppendBracketOpen())
                            {
                                sourceCode.AppendLineWithIndent("throw new NotImplementedException();");
                            }
                        }

                        sourceCode.AppendLine();

                        // Unlike GetAll above, these fall back to a stub even when the operation
                        // exists but has no activities.
                        GenerateSourceCodeForOperation(sourceCode, resourceType.CreateOperation, "Create");
                        GenerateSourceCodeForOperation(sourceCode, resourceType.UpdateOperation, "Update");
                        GenerateSourceCodeForOperation(sourceCode, resourceType.DeleteOperation, "Delete");

                        sourceCode.AppendLine();

                        sourceCode.AppendLineWithIndent("#endregion");
                    }
                }

                // The repository file key takes Name through the "{0}" pattern, so it is kept
                // apart from the model file added earlier.
                sourceCodes.Add(@"Models\{0}Repository".ReplaceWith(Name), sourceCode.Text);
            });

            // The metadata class and its file key are named after the resource type's
            // EntitySetName, not the type Name. The generated AddToBuilder registers this type
            // under that entity set name.
            SourceCodeHelper.RunIfResourceTypeIsDefinedECSCore(Name, resourceType =>
            {
				sourceCode = new SourceCode();
				sourceCode.AppendLineWithIndent("using ERPConnectServices.OData;");
				sourceCode.AppendLine();

				using (sourceCode.AppendLineWithIndent("namespace {0}", SourceCodeHelper.GetNamespace()).AppendBracketOpen())
				{
					using (sourceCode.AppendLineWithIndent("public class {0}Metadata : ECSODataV3MetadataBase", resourceType.EntitySetName).AppendBracketOpen())
					{
						using (sourceCode.AppendLineWithIndent("public override bool AddToBuilder(ECSODataV3ConventionModelBuilder builder)").AppendBracketOpen())
						{
							sourceCode.AppendLineWithIndent("return builder.AddEntitySetIfNotExists<{0}>(\"{1}\");", Name, resourceType.EntitySetName);
						}
					}
				}

				sourceCodes.Add(@"Metadata\{0}Metadata".ReplaceWith(resourceType.EntitySetName), sourceCode.Text);
			});
        }

        /// <summary>
        /// Builds only the class declaration, with no using lines or namespace. Passing false
        /// leaves out the repository, DataServiceKey, DataContract and DataMember attributes, while
        /// properties and constructor defaults are still emitted.
        /// </summary>
        public string GetClassCode(bool generateAdditionalAttributeCode = true)
        {
            var sourceCode = new SourceCode(1);

            if (generateAdditionalAttributeCode)
            {
                WebServiceDesigner.Helpers.SourceCodeHelper.RunIfResourceTypeIsDefinedSharePoint(Name, resourceType =>
				{
					sourceCode.AppendLineWithIndent("[ECSEntityRepository(typeof({0}Repository))]", Name);
					sourceCode.AppendLineWithIndent("[DataServiceKey(\"{0}\")]", resourceType.DataServiceKeyName);
				});

                SourceCodeHelper.RunIfWebServiceType(WebServiceTypes.Default, () =>
                {
                    sourceCode.AppendLineWithIndent("[DataContract]");
                });
            }

            using (sourceCode.AppendLineWithIndent("public partial class {0}", Name).AppendBracketOpen())
            {
                foreach (var property in PropertyDescriptors)
                {
                    // Maps the stored DataType string to a type description whose CSharpTypeName
                    // becomes the declared property type.
                    var dataTypeInfo = DataTypeHelper.GetDataType(property.DataType);

                    if (generateAdditionalAttributeCode)
                    {
                        SourceCodeHelper.RunIfWebServiceType(WebServiceTypes.Default, () =>
                        {
                            sourceCode.AppendLineWithIndent("[DataMember]");
                        });
                    }

                    // The doubled braces in the format string produce literal braces, so a
                    // descriptor Name "Total" of a decimal type yields an auto-property with get
                    // and set.
                    sourceCode.AppendLineWithIndent("public {0} {1} {{ get; set; }}", dataTypeInfo.CSharpTypeName, property.Name);
                }

                sourceCode.AppendLine();

                // The generated constructor assigns only the defaults selected below. When no
                // descriptor qualifies, its body is empty.
                using (sourceCode.AppendLineWithIndent("public {0}()", Name).AppendBracketOpen())
                {
                    // Reads the package through ObjectContext, so this method depends on the
                    // context that Validate or GenerateSourceCodes establishes.
                    var useEmptyStringAsDefaultValueForInputParametersAndVariables = ObjectContext.Get<PackageInfo>().WebService.UseEmptyStringAsDefaultValueForInputParametersAndVariables;

                    foreach (var property in PropertyDescriptors)
                    {
                        // A descriptor's own default wins. Without one, a String descriptor still
                        // gets an assignment when the package option is on, with "$EMPTY" passed
                        // to GetDefaultValue instead of a stored value.
                        if (property.HasDefaultValue || (useEmptyStringAsDefaultValueForInputParametersAndVariables && property.DataType == "String"))
                        {
                            var propertyDataType = DataTypeHelper.GetDataType(property.DataType);
                            sourceCode.AppendLineWithIndent("{0} = {1};", property.Name, SourceCodeHelper.GetDefaultValue(propertyDataType, property.HasDefaultValue ? property.DefaultValue : "$EMPTY"));
                        }
                    }
                }
            }

            return sourceCode.Text;
        }

        public void ToXml(XmlTextWriter writer)
        {
            // Writes Properties and then PropertyDescriptors inside CustomDataType. CreateFromXml
            // reads them back from the "Properties/Property" and
            // "PropertyDescriptors/PropertyDescriptor" paths, so the element names must stay in
            // step.
            writer.WriteStartElement("CustomDataType");

            writer.WriteAttributeString("Name", Name);

            Properties.ToXml(writer);
            PropertyDescriptors.ToXml(writer);

            writer.WriteEndElement();
        }

        public static CustomDataTypeInfo CreateFromXml(XmlNode node)
        {
            var customDataType = new CustomDataTypeInfo();

            // Name comes from the attribute written by ToXml; each Add below goes through the
            // collection's InsertItem, which marks it changed.
            customDataType.Name = XmlHelper.GetXmlAttributeValue(node, "Name");

            foreach (XmlNode propertyNode in node.SelectNodes("Properties/Property"))
            {
                customDataType.Properties.Add(PropertyInfo.CreateFromXml(propertyNode));
            }

            foreach (XmlNode propertyDescriptorNode in node.SelectNodes("PropertyDescriptors/PropertyDescriptor"))
            {
                customDataType.PropertyDescriptors.Add(PropertyDescriptorInfo.CreateFromXml(propertyDescriptorNode));
            }

            // Clears the change flags set by loading, so a freshly read object reports no changes.
            customDataType.SetUnchanged();

            return customDataType;
        }
		
        /// <summary>
        /// Emits the operation's own code when it has activities. Otherwise it emits a stub, so
        /// that the generated repository method calling it still compiles. For operationName
        /// "Update" and Name "Order", the stub is a protected virtual UpdateInternal(Order entity)
        /// that throws NotImplementedException.
        /// </summary>
        private void GenerateSourceCodeForOperation(SourceCode sourceCode, WebServiceOperationInfo operation, string operationName)
        {
            if (operation != null && operation.HasActivities)
            {
                operation.GenerateSourceCodes(sourceCode);
            }
            else
            {
                using (sourceCode.AppendLineWithIndent("protected virtual void {0}Internal({1} entity)", operationName, Name).AppendBracketOpen())
                {
                    sourceCode.AppendLineWithIndent("throw new NotImplementedException();");
                }
            }

            // A blank line follows every operation, whether real code or a stub was emitted.
            sourceCode.AppendLine();
        }
    }
}
