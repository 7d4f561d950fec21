/*
 * Describes a BCS model in memory: its name, localized display names, access control list and one
 * LOB system. It can be built from a catalog Model, written to and read from XML, checked, and
 * turned back into a catalog model by Generate. Change tracking combines the model's own flag with
 * those of its name collection and LOB system.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;

using Microsoft.BusinessData.MetadataModel;
using Microsoft.SharePoint.BusinessData.Administration.Client;
using Microsoft.BusinessData.Infrastructure;

using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Resources;

namespace BCSConnector.Objects
{
    internal class ModelInfo : InfoObject
    {
        private string _name = null;

        public string Name
        {
            get { return _name; }
            set { SetProperty(value, ref _name); }
        }

        /// <summary>
        /// Filled by CreateFrom and applied by Generate; Clone, ToXml and HasChanges leave it out.
        /// </summary>
        public Microsoft.BusinessData.Infrastructure.IAccessControlList AccessControlList { get; set; }

        private LocalizedDisplayNameInfoCollection _localizedDisplayNames = null;

        public LocalizedDisplayNameInfoCollection LocalizedDisplayNames
        {
            get { return _localizedDisplayNames; }
            set { SetProperty(value, ref _localizedDisplayNames); }
        }

        private LobSystemInfo _lobSystem = null;

        public LobSystemInfo LobSystem
        {
            get { return _lobSystem; }
            protected set { SetProperty(value, ref _lobSystem, true); }
        }

        /// <summary>
        /// The model counts as changed when its own flag or either child reports changes, so edits
        /// deep in the LOB system mark the whole model dirty.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return base.HasChanges
                    || (LobSystem != null && LobSystem.HasChanges)
                    || (LocalizedDisplayNames != null && LocalizedDisplayNames.HasChanges);
            }
        }

        public ModelInfo()
        {
            LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();
            LobSystem = new LobSystemInfo();
            // The setters above mark the object changed, so the flags are reset to make a fresh
            // instance report no changes.
            SetUnchanged();
        }

        /// <summary>
        /// Resets the children first, then the model's own flag.
        /// </summary>
        public override void SetUnchanged()
        {
            LocalizedDisplayNames.SetUnchanged();
            LobSystem.SetUnchanged();
            HasChangesInternal = false;
        }

        /// <summary>
        /// Lets callers mark the model changed without setting any property.
        /// </summary>
        public void SetDirtyFlag()
        {
            HasChangesInternal = true;
        }

        public override object Clone()
        {
            // Children are cloned too, and the dirty flag is copied last so the setters' change
            // marks do not override it.
            return new ModelInfo()
                {
                    Name = this.Name,
                    LocalizedDisplayNames = this.LocalizedDisplayNames.Clone() as LocalizedDisplayNameInfoCollection,
                    LobSystem = this.LobSystem.Clone() as LobSystemInfo,
                    HasChangesInternal = this.HasChangesInternal,
                };
        }

        public void Validate(DataContext context, ValidationInfoCollection messages)
        {
            // A missing name is an error; a name reserved in C# or Visual Basic is only a warning.
            if (string.IsNullOrWhiteSpace(this.Name))
            {
                messages.AddError("Model name is not defined.");
            }
            else
            {
                if (ConvertHelper.IsReservedName(this.Name)) 
                    messages.AddWarning("Model name ('{0}') is a reserved name in C# or/and Visual Basic.", this.Name);
            }

            // Puts a label in the context for the localized-name checks to use, right before they
            // run.
            context.Set("LocalizedDisplayNamesErrorMessageExtra", "for model");
            this.LocalizedDisplayNames.Validate(context, messages);
            this.LobSystem.Validate(context, messages);
        }

        public string ToXml()
        {
            StringWriter textWriter = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(textWriter);
            writer.Formatting = Formatting.Indented;
            this.ToXml(writer);
            // The XmlTextWriter is not flushed before the text is read, so any output still
            // buffered in it would be missing.
            return textWriter.ToString();
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("model");
            writer.WriteAttributeString("name", this.Name);
            this.LocalizedDisplayNames.ToXml(writer);
            this.LobSystem.ToXml(writer);
            writer.WriteEndElement();
        }

        public static ModelInfo CreateFromXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlNode node = doc.DocumentElement;
            ModelInfo modelInfo = new ModelInfo();
            
            modelInfo.Name = XmlHelper.GetXmlAttributeValue(node, "name");
            foreach (XmlNode itemNode in node.SelectNodes("localizedDisplayNames/localizedDisplayName"))
            {
                modelInfo.LocalizedDisplayNames.Add(LocalizedDisplayNameInfo.CreateFromXml(itemNode));
            }

            // If the XML has several lobSystem nodes the last one wins; with none, the default LOB
            // system from the constructor remains.
            foreach (XmlNode itemNode in node.SelectNodes("lobSystem"))
            {
                modelInfo.LobSystem = LobSystemInfo.CreateFromXml(itemNode);
            }
            // Reset last so building the object from XML does not look like user edits.
            modelInfo.SetUnchanged();
            return modelInfo;
        }

        public void Generate(DataContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            AdministrationMetadataCatalog catalog = context.Get<AdministrationMetadataCatalog>();

            Model newModel = null;
            try
            {
                // A name clash surfaces as a ModelException naming the duplicate instead of the
                // catalog exception.
                newModel = Model.Create(this.Name, true, catalog);
            }
            catch (DuplicateMetadataObjectException exc)
            {
                throw new ModelException("A model with name '{0}' already exists on the SharePoint server.", exc.DuplicateMetadataObjectName);
            }
            // Registers the new model in the context before the LOB system is generated, so
            // ModelHelper.Generate can delete it if a later step fails.
            context.Set(newModel);
            context.SetAccessControlList(newModel, AccessControlList);

            LocalizationHelper.Add(newModel, this.LocalizedDisplayNames);

            // Everything below the model is created by the LOB system using the same context.
            this.LobSystem.Generate(context);
        }
        
        public static ModelInfo CreateFrom(Model model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Checks for cancellation before reading; a cancel throws out of this method.
            ProgressDialog.Current.ReportWithCancellationCheck("Reading metadata from model '{0}'...", model.Name);

            // A fresh context holding only the model is enough for LobSystemInfo.CreateFrom to
            // find its source.
            DataContext context = new DataContext();
            context.Set(model);

            ModelInfo modelInfo = new ModelInfo()
                {
                    Name = model.Name,
                    AccessControlList = model.GetAccessControlList().Clone(),
                    LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection(model),
                    LobSystem = LobSystemInfo.CreateFrom(context),
                };
            modelInfo.SetUnchanged();
            return modelInfo;
        }
    }
}
