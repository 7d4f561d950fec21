namespace ERPConnectServices.Designer
{
    using System;
    using System.IO;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using Microsoft.VisualStudio.Modeling;
    using Microsoft.VisualStudio.TextTemplating;
    using Microsoft.VisualStudio.TextTemplating.VSHost;

    /// <summary>
    /// Concrete processor that the text templating host instantiates; all behaviour lives in
    /// ECSDirectiveProcessorBase so it can be reused or overridden.
    /// </summary>
    public sealed class ECSDirectiveProcessor : ECSDirectiveProcessorBase
    {
        public ECSDirectiveProcessor()
            : base()
        {
        }
    }

    /// <summary>
    /// This class provides code generation to the model
    /// </summary>
    public class ECSDirectiveProcessorBase : RequiresProvidesDirectiveProcessor
    {
        /// <summary>
        /// The name of the directive processor
        /// </summary>
        public const string ECSDirectiveProcessorName = "ECSDirectiveProcessor";
        /// <summary>
        /// The name of the Requires parameter for this DirectiveProcessor.
        /// </summary>
        private const string requiresFileParameter = "FileName";
        /// <summary>
        /// The name of the Requires Validation parameter for this DirectiveProcessor.
        /// </summary>
        private const string requiresValidationParameter = "Validation";
        /// <summary>
        /// The name of the Provides parameter for the generated model.
        /// </summary>
        private const string providesModelParameter = "ECSModel";
        /// <summary>
        /// The default value of the Provides parameter for the generated model.
        /// </summary>
        private const string defaultProvidesModelParameter = "ECSModel";
        /// <summary>
        /// The name of the directive the ECSDirectiveProcessor supports.
        /// </summary>
        private const string supportedDirectiveName = "ECS";

        // Tracks if the OnetimeCodeClass has been generated all ready.
        private bool oneTimeCodeGenerated = false;

        /// <summary>
        /// Gets the friendly name of this DirectiveProcessor.
        /// </summary>
        protected override string FriendlyName
        {
            get { return ECSDirectiveProcessorName; }
        }

        /// <summary>
        /// Directive names are matched case-insensitively, so "ecs" and "ECS" in a template both
        /// reach this processor.
        /// </summary>
        public override bool IsDirectiveSupported(string directiveName)
        {
            return StringComparer.OrdinalIgnoreCase.Compare(directiveName, supportedDirectiveName) == 0;
        }

        public override void StartProcessingRun(System.CodeDom.Compiler.CodeDomProvider languageProvider, string templateContents, System.CodeDom.Compiler.CompilerErrorCollection errors)
        {
            // The flag must be reset per run because the host can reuse one processor instance for
            // several templates; otherwise the second template would never receive the path
            // conversion method.
            this.oneTimeCodeGenerated = false;
            base.StartProcessingRun(languageProvider, templateContents, errors);
        }

        /// <summary>
        /// Initializes the Required Dictionary
        /// </summary>
        protected override void InitializeRequiresDictionary(string directiveName, IDictionary<string, string> requiresDictionary)
        {
            // FileName gets a null default, which the base class treats as a mandatory argument,
            // while Validation defaults to an empty string so it may be omitted.
            if (StringComparer.OrdinalIgnoreCase.Compare(directiveName, supportedDirectiveName) == 0)
            {
                // The FileName is a mandatory parameter
                requiresDictionary[requiresFileParameter] = null;
                requiresDictionary[requiresValidationParameter] = "";
            }
        }

        /// <summary>
        /// Initializes the Provides Dictionary
        /// </summary>
        protected override void InitializeProvidesDictionary(string directiveName, IDictionary<string, string> providesDictionary)
        {
            if (StringComparer.OrdinalIgnoreCase.Compare(directiveName, supportedDirectiveName) == 0)
            {
                // The template may rename the provided model; that name then drives the generated
                // field, property and transaction variable names.
                providesDictionary[providesModelParameter] = defaultProvidesModelParameter;
            }
        }

        /// <summary>
        /// Called to generate transformation code that depends on the arguments specified in the Provides dictionary and
        /// Requires dictionary.
        /// </summary>
        protected override void GenerateTransformCode(String directiveName, StringBuilder codeBuffer, CodeDomProvider languageProvider, IDictionary<String, String> requiresArguments, IDictionary<String, String> providesArguments)
        {
            // Both this method and the pre- and post-initialization code must derive the same
            // names from the Provides value, or the generated code will not compile.
            if (StringComparer.OrdinalIgnoreCase.Compare(directiveName, supportedDirectiveName) == 0 && languageProvider != null)
            {
                // This method defines Code Blocks of each type, which allows the developer to map them in the .tt file
                // and allow them to be scribbled into the right place in the output file.

                CodeMemberField codeBlockDeclaration = new CodeMemberField();
                // Example: with the default "ECSModel" the backing field is named "ecsmodelValue",
                // and the post-initialization code assigns to exactly this name.
                codeBlockDeclaration.Name = providesArguments[providesModelParameter].ToLower(CultureInfo.InvariantCulture) + "Value";
                codeBlockDeclaration.Type = new CodeTypeReference(typeof(ECSModel));
                codeBlockDeclaration.Attributes = MemberAttributes.Private;

                CodeMemberProperty property = new CodeMemberProperty();
                property.Name = providesArguments[providesModelParameter];
                property.Type = new CodeTypeReference(typeof(ECSModel));
                property.Attributes = MemberAttributes.Private;
                property.HasSet = false;
                property.HasGet = true;
                property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), codeBlockDeclaration.Name)));

                CodeMemberMethod convertMethod = null;

                // Several ECS directives in one template each call this method; emitting the
                // conversion method twice would produce a duplicate member in the generated class.
                if (!oneTimeCodeGenerated)
                {
                    // Check if the tt file exists, when using inline directive processor, the tt file does not exist.
                    if (File.Exists(this.Host.TemplateFile))
                    {
                        convertMethod = new CodeMemberMethod();
                        convertMethod.Name = "ConvertECSModelRelativePathToTemplateRelativePath";
                        convertMethod.ReturnType = new CodeTypeReference(typeof(string));
                        convertMethod.Parameters.Add(new CodeParameterDeclarationExpression(typeof(string), "path"));
                        convertMethod.Attributes = MemberAttributes.Public;

                        // The model path is baked into the generated code as a literal, so it is
                        // the path as resolved by PostProcessArguments at processing time.
                        CodeVariableDeclarationStatement modelPathVar = new CodeVariableDeclarationStatement(typeof(string), "modelPath", new CodePrimitiveExpression(requiresArguments[requiresFileParameter]));
                        convertMethod.Statements.Add(modelPathVar);

                        var templatePathVar = new CodeVariableDeclarationStatement(typeof(string), "templatePath", new CodePrimitiveExpression(this.Host.TemplateFile));
                        convertMethod.Statements.Add(templatePathVar);

                        CodeMethodInvokeExpression convertInvokeExpression = new CodeMethodInvokeExpression(
                            new CodeMethodReferenceExpression(new CodeTypeReferenceExpression("Microsoft.VisualStudio.TextTemplating.VSHost.ModelingTextTransformation"), "ConvertModelRelativePathToTemplateRelativePath"),
                            new CodeVariableReferenceExpression("modelPath"), new CodeVariableReferenceExpression("templatePath"), new CodeVariableReferenceExpression("path"));
                        CodeMethodReturnStatement returnStatement = new CodeMethodReturnStatement(convertInvokeExpression);
                        convertMethod.Statements.Add(returnStatement);
                    }
                }

                CodeGeneratorOptions options = new CodeGeneratorOptions();
                options.BlankLinesBetweenMembers = true;
                options.IndentString = "    ";
                // VerbatimOrder keeps members in the order they are written here, which matters
                // because the field must precede the property that reads it.
                options.VerbatimOrder = true;
                options.BracingStyle = "C";

                using (StringWriter stringWriter = new StringWriter(codeBuffer, CultureInfo.InvariantCulture))
                {
                    languageProvider.GenerateCodeFromMember(codeBlockDeclaration, stringWriter, options);

                    // The property must come after the field declaration
                    languageProvider.GenerateCodeFromMember(property, stringWriter, options);

                    // The method generation to be the last one
                    if (convertMethod != null)
                    {
                        languageProvider.GenerateCodeFromMember(convertMethod, stringWriter, options);
                    }
                }

                // Make sure to generate the method only once.
                this.oneTimeCodeGenerated = true;
            }

        }
        /// <summary>
        /// Called to generate pre code Initialization like the model add domainmodel, which depends on the arguments specified in the Provides dictionary and
        /// Requires dictionary. For the OnEnd phase.
        /// </summary>
        protected override void GeneratePreInitializationCode(string directiveName, StringBuilder codeBuffer, CodeDomProvider languageProvider, IDictionary<string, string> requiresArguments, IDictionary<string, string> providesArguments)
        {
            // Pre-initialization runs before the model is loaded, and the domain model types must
            // be registered with the store before deserialization can create elements of those
            // types.
            if (StringComparer.OrdinalIgnoreCase.Compare(directiveName, supportedDirectiveName) == 0 && languageProvider != null)
            {
                string[] domainModels = new string[]
                {
                    typeof(ECSDomainModel).FullName,
                };
                
                CodeGeneratorOptions options = new CodeGeneratorOptions();
                options.BlankLinesBetweenMembers = true;
                options.IndentString = "    ";
                options.VerbatimOrder = true;
                options.BracingStyle = "C";
                using (StringWriter stringWriter = new StringWriter(codeBuffer, CultureInfo.InvariantCulture))
                {
                    foreach (string domainModelName in domainModels)
                    {
                        // Each entry emits one "this.AddDomainModel(typeof(...))" statement; the
                        // list holds only ECSDomainModel.
                        CodeExpressionStatement addDomainModal = new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodeThisReferenceExpression(), "AddDomainModel")
                            , new CodeTypeOfExpression(domainModelName)));
                        languageProvider.GenerateCodeFromStatement(addDomainModal, stringWriter, options);
                    }
                }
            }
        }

        /// <summary>
        /// Called to generate post code Initialization in between a transaction.
        /// Will load the model into the store.
        /// </summary>
        protected override void GeneratePostInitializationCode(String directiveName, StringBuilder codeBuffer, CodeDomProvider languageProvider, IDictionary<String, String> requiresArguments, IDictionary<String, String> providesArguments)
        {
            if (StringComparer.OrdinalIgnoreCase.Compare(directiveName, supportedDirectiveName) == 0)
            {
                // The argument holds the path already resolved by PostProcessArguments, so the
                // File.Exists check is made against the host-resolved location.
                string modelFile = requiresArguments[requiresFileParameter];
                // Set the encoding based on the encoding of the model file
                if (!string.IsNullOrEmpty(modelFile) && File.Exists(modelFile))
                {
                    Encoding encoding = EncodingHelper.GetEncoding(modelFile);
                    // The generated output takes the model file's encoding; when the file is
                    // missing or the name is empty, the host default encoding is kept.
                    this.Host.SetOutputEncoding(encoding, false);
                }

                if (languageProvider != null)
                {
                    // Example: the default provides name yields a local named
                    // "ecsmodelTransaction".
                    String transactionVarName = providesArguments[providesModelParameter].ToLower(CultureInfo.InvariantCulture) + "Transaction";

                    // Transaction declaration
                    CodeVariableDeclarationStatement transactionDeclaration =
                        new CodeVariableDeclarationStatement(new CodeTypeReference(typeof(Transaction)), transactionVarName, new CodePrimitiveExpression(null));

                    // Transaction dispose
                    // if (transaction != null)
                    // {
                    //      transaction.Dispose();
                    // }
                    CodeConditionStatement transactionDisposeStatement =
                        new CodeConditionStatement(
                            new CodeBinaryOperatorExpression(
                            new CodeVariableReferenceExpression(transactionVarName),
                            CodeBinaryOperatorType.IdentityInequality,
                            new CodePrimitiveExpression(null)),
                            new CodeStatement[] {
                                new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(transactionVarName), "Dispose")) });

                    // Transaction
                    List<CodeStatement> transactionStatements = new List<CodeStatement>();

                    // SerializationResult serializationResult = new SerializationResult();
                    CodeVariableDeclarationStatement serializationResultDeclaraion = new CodeVariableDeclarationStatement(
                            new CodeTypeReference(typeof(SerializationResult)),
                            "serializationResult",
                            new CodeObjectCreateExpression(new CodeTypeReference(typeof(SerializationResult))));

                    // ECSSerializationHelper.Instance.LoadModel(serializationResult, this.Store, @"A.ecs", null, null, null);
                    CodeMethodInvokeExpression loadModelMethodInvoke =
                        new CodeMethodInvokeExpression(
                        new CodeMethodReferenceExpression(
                            new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(ECSSerializationHelper)), "Instance"), "LoadModel"),
                        new CodeVariableReferenceExpression("serializationResult"),
                        new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "Store"),
                        new CodePrimitiveExpression(requiresArguments[requiresFileParameter]),
                        new CodePrimitiveExpression(null),
                        new CodePrimitiveExpression(null),
                        new CodePrimitiveExpression(null));

                    // this.eCSModelValue = 
                    CodeAssignStatement loadAssign =
                        new CodeAssignStatement(
                            new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), providesArguments[providesModelParameter].ToLower(CultureInfo.InvariantCulture) + "Value"),
                            loadModelMethodInvoke);

                    // The result object is declared before the transaction starts so it is still
                    // in scope for the Failed check that follows the load.
                    transactionStatements.Add(serializationResultDeclaraion);
                    transactionStatements.Add(new CodeAssignStatement(
                        new CodeVariableReferenceExpression(transactionVarName),
                            new CodeMethodInvokeExpression(
                            new CodePropertyReferenceExpression(new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "Store"), "TransactionManager"),
                            "BeginTransaction",
                            new CodePrimitiveExpression("Load"),
                            new CodePrimitiveExpression(true))));

                    // The model is assigned inside the transaction because the store only allows
                    // changes within an open transaction.
                    transactionStatements.Add(loadAssign);

                    // if (serializationResult.Failed)
                    // {
                    //    throw new SerializationException(serializationResult);
                    // }
                    CodeConditionStatement failedCheck =
                        new CodeConditionStatement(
                        new CodePropertyReferenceExpression(new CodeVariableReferenceExpression("serializationResult"), "Failed"),
                        new CodeThrowExceptionStatement(
                            new CodeObjectCreateExpression(
                                new CodeTypeReference(typeof(SerializationException)),
                                new CodeVariableReferenceExpression("serializationResult"))));

                    // A failed load throws before Commit, so the finally block disposes an
                    // uncommitted transaction and the partial load is not committed.
                    transactionStatements.Add(failedCheck);

                    transactionStatements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(transactionVarName), "Commit")));

                    // Full try-catch-finally model load statement block
                    CodeTryCatchFinallyStatement loadModelTransaction = new CodeTryCatchFinallyStatement(
                        transactionStatements.ToArray(),
                        new CodeCatchClause[] { },
                        new CodeStatement[] { transactionDisposeStatement });

                    // Validation is an optional argument; with its empty-string default, no
                    // ValidateStore call is generated.
                    string validation = requiresArguments[requiresValidationParameter];
                    CodeMethodInvokeExpression validationInvokeStatement = null;
                    if (!string.IsNullOrEmpty(validation))
                    {
                        validationInvokeStatement = new CodeMethodInvokeExpression(
                            new CodeThisReferenceExpression(), "ValidateStore",
                            new CodePrimitiveExpression(validation),
                            new CodePropertyReferenceExpression(new CodeThisReferenceExpression(), "Errors"));
                    }

                    CodeGeneratorOptions options = new CodeGeneratorOptions();
                    options.BlankLinesBetweenMembers = true;
                    options.IndentString = "    ";
                    options.VerbatimOrder = true;
                    options.BracingStyle = "C";
                    using (StringWriter stringWriter = new StringWriter(codeBuffer, CultureInfo.InvariantCulture))
                    {
                        languageProvider.GenerateCodeFromStatement(transactionDeclaration, stringWriter, options);
                        // The transaction variable is declared outside the try block so the
                        // finally clause can test it for null; if BeginTransaction throws, the
                        // variable stays null and Dispose is skipped.
                        languageProvider.GenerateCodeFromStatement(loadModelTransaction, stringWriter, options);

                        // validating the store has to occur after the transaction has ended
                        if (validationInvokeStatement != null)
                        {
                            languageProvider.GenerateCodeFromStatement(new CodeExpressionStatement(validationInvokeStatement), stringWriter, options);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets the arguments and prepares them to be used later in the code transformation.
        /// </summary>
        /// <param name="requiresArguments">Arguments in Require</param>
        /// <param name="providesArguments">Arguments in Provide</param>
        protected override void PostProcessArguments(string directiveName, IDictionary<string, string> requiresArguments, IDictionary<string, string> providesArguments)
        {
            if (StringComparer.OrdinalIgnoreCase.Compare(directiveName, supportedDirectiveName) == 0)
            {
                // Resolves the FileName relative to the host, normally the template's folder,
                // before any generation step reads it, so every generated literal holds the
                // resolved path.
                requiresArguments[requiresFileParameter] = this.Host.ResolvePath(requiresArguments[requiresFileParameter]);
            }
        }

        public override string[] GetImportsForProcessingRun()
        {
            // The base imports are kept, and the namespaces the generated code relies on are added
            // on top of them.
            List<string> imports = new List<string>(base.GetImportsForProcessingRun());
            imports.Add("Microsoft.VisualStudio.Modeling"); // Used to generate the model based on a model file
            imports.Add("System.CodeDom.Compiler");
            imports.Add("ERPConnectServices.Designer");
            return imports.ToArray();
        }

        public override string[] GetReferencesForProcessingRun()
        {
            List<string> references = new List<string>(base.GetReferencesForProcessingRun());
            // The template assembly must load this assembly to reach ECSModel, ECSDomainModel and
            // ECSSerializationHelper, which are named in the generated code.
            references.Add(this.GetType().Assembly.Location); // This project's built assembly is required in order to use the Modeling .tt Engine Layer
            references.Add(typeof(Store).Assembly.Location); // The Domain Model and Base Language need this reference to compile the template.
            // This entry is a bare file name rather than a full path, so it depends on the host
            // being able to resolve it by name.
            references.Add("Microsoft.VisualStudio.TextTemplating.Modeling.11.0.dll");
            return references.ToArray();
        }
    }
}
