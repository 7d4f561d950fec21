using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace BCSConnector.Generator
{
    /// <summary>
    /// Represents a generator for entities.
    /// </summary>
    internal class EntityGenerator
    {
        #region ResourceKeys

        /// <summary>
        /// Static class representing resource keys for <see cref="EntityGenerator"/>.
        /// </summary>
        public static class ResourceKeys
        {
            /// <summary>
            ///The entity resource key for C# language.
            /// </summary>
            public const string EntityCSharpFile = @"BCSConnector.Resources.Templates.EntityCSharpFile.txt";

            /// <summary>
            /// The entity resource key for Visual Basic language.
            /// </summary>
            public const string EntityVisualBasicFile = @"BCSConnector.Resources.Templates.EntityVisualBasicFile.txt";
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="ClassInfo"/> for the <see cref="EntityGenerator"/>.
        /// </summary>
        public ClassInfo ClassInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="CodeLanguage"/> for the <see cref="EntityGenerator"/>.
        /// </summary>
        public CodeLanguage Language
        {
            get;
            private set; 
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor creates a new instance of a <see cref="EntityGenerator"/>.
        /// </summary>
        /// <param name="classInfo">A <see cref="ClassInfo"/> to use for the new instance.</param>
        /// <param name="language">A <see cref="CodeLanguage"/> specifies the underlying language of entity to use.</param>
        public EntityGenerator(ClassInfo classInfo, CodeLanguage language)
        {
            if (classInfo == null)
            {
                throw new ArgumentNullException("classInfo");
            }

            this.ClassInfo = classInfo;
            this.Language = language;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method creates the entity string with the underlying language specification.
        /// </summary>
        public string CreateEntity()
        {
            if (this.Language == CodeLanguage.CSharp)
            {
                return this.CreateEntityCSharp();
            }

            return this.CreateEntityVisualBasic();
        }

        /// <summary>
        /// Method creates a entity string representation for the C# language.
        /// </summary>
        /// <returns><see cref="string"/> with a complete entity declaration code based on a definition.</returns>
        private string CreateEntityCSharp()
        {
            var sbFieldList = new StringBuilder();
                                    
            foreach (BCSConnector.Objects.FieldInfo field in this.ClassInfo.EntityInfo.Fields)
            {
                if (field.IsSelected)
                {
                    if (field.TypeName == typeof(decimal).FullName && !string.IsNullOrWhiteSpace(field.FormatType))
                    {
                        sbFieldList.AppendFormat("\t\tpublic {0} {1} {{ get; set; }}", typeof(string).FullName, field.Name).AppendLine();
                    }
                    else
                    {
                        sbFieldList.AppendFormat("\t\tpublic {0} {1} {{ get; set; }}", field.TypeName, field.Name).AppendLine();
                    }
                }
            }
            
            string entityTemplate;

            using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceKeys.EntityCSharpFile)))
            {
                entityTemplate = sr.ReadToEnd();

                entityTemplate = entityTemplate.Replace(@"${TIMESTAMP}", DateTime.Now.ToString());
                entityTemplate = entityTemplate.Replace(@"${NAMESPACE}", this.ClassInfo.Namespace);
                entityTemplate = entityTemplate.Replace(@"${CLASSNAME}", this.ClassInfo.Name);
                entityTemplate = entityTemplate.Replace(@"${FIELDLIST}", sbFieldList.ToString());
            }

            return entityTemplate;
        }

        /// <summary>
        /// Method creates a entity string representation for the Visual Basic language.
        /// </summary>
        /// <returns><see cref="string"/> with a complete entity declaration code based on a definition.</returns>
        private string CreateEntityVisualBasic()
        {
            var sbFieldList = new StringBuilder();

            foreach (BCSConnector.Objects.FieldInfo field in this.ClassInfo.EntityInfo.Fields)
            {
                if (field.IsSelected)
                {
                    if (field.TypeName == typeof(decimal).FullName && !string.IsNullOrWhiteSpace(field.FormatType))
                    {
                        sbFieldList.AppendFormat("\t\tPrivate _{0} As {1}", field.Name, typeof(string).FullName).AppendLine();
                        
                    }
                    else
                    {
                        sbFieldList.AppendFormat("\t\tPrivate _{0} As {1}", field.Name, field.TypeName).AppendLine();
                    }
                }
            }

            sbFieldList.AppendLine();

            foreach (BCSConnector.Objects.FieldInfo field in this.ClassInfo.EntityInfo.Fields)
            {
                if (field.IsSelected)
                {
                    string typeName = field.TypeName == typeof(decimal).FullName && !string.IsNullOrWhiteSpace(field.FormatType) ? typeof(string).FullName : field.TypeName;
                    sbFieldList.AppendFormat("\t\tPublic Property {0}() As {1}", field.Name, typeName).AppendLine();
                    sbFieldList.AppendLine("\t\t\tGet");
                    sbFieldList.AppendFormat("\t\t\t\tReturn _{0}", field.Name).AppendLine();            
                    sbFieldList.AppendLine("\t\t\tEnd Get");
                    sbFieldList.AppendFormat("\t\t\tSet(ByVal value As {0})", typeName).AppendLine();
                    sbFieldList.AppendFormat("\t\t\t\t_{0} = value", field.Name).AppendLine();
                    sbFieldList.AppendLine("\t\t\tEnd Set");
                    sbFieldList.AppendLine("\t\tEnd Property");
                    sbFieldList.AppendLine();            
                }
            }

            string entityTemplate;

            using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceKeys.EntityVisualBasicFile)))
            {
                entityTemplate = sr.ReadToEnd();

                entityTemplate = entityTemplate.Replace(@"${TIMESTAMP}", DateTime.Now.ToString());
                entityTemplate = entityTemplate.Replace(@"${NAMESPACE}", this.ClassInfo.Namespace);
                entityTemplate = entityTemplate.Replace(@"${CLASSNAME}", this.ClassInfo.Name);
                entityTemplate = entityTemplate.Replace(@"${FIELDLIST}", sbFieldList.ToString());
            }

            return entityTemplate;

        }
        #endregion
    }
}
