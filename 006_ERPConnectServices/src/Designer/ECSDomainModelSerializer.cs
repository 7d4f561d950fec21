using System;
using System.Text;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Modeling;
using Microsoft.VisualStudio.Modeling.Diagrams;
using Microsoft.VisualStudio.Modeling.Validation;

namespace ERPConnectServices.Designer
{
	/// <summary>
	/// The DomainModelSerializer for the ECSDomainModel domain model.
	/// <para>It is exported as an IDomainModelSerializer of the Visualization and Modeling SDK.</para>
	/// </summary>
	[DomainModelSerializer(typeof(ECSDomainModel), "http://schemas.microsoft.com/dsltools/ECS", "ecs")]
	[Export(typeof(IDomainModelSerializer))]
	public class ECSDomainModelSerializer : ECSDomainModelSerializerBase
	{
		#region Construction

		/// <summary>
		/// Creates a new instance of the ECSDomainModelSerializer class. 
		/// </summary>
		public ECSDomainModelSerializer()
			: base()
		{
		}
		#endregion // Construction
	}

	/// <summary>
	/// The base serializer for the ECSDomainModel domain model.
	/// <para>This is an abstract base class. It provides the methods for loading and saving the 
	/// serialization format of only the domain model.</para>
	/// <para>IDomainModelSerializer is part of the Visualization and Modeling SDK.</para>
	/// </summary>
	public abstract class ECSDomainModelSerializerBase : IDomainModelSerializer
	{
		#region Construction

		/// <summary>
		/// Creates a new instance of the ECSDomainModelSerializerBase class.
		/// </summary>
		protected ECSDomainModelSerializerBase()
		{
		}
		#endregion // Construction
		#region IDomainModelSerializer Members

		/// <summary>
		/// Gets the target namespace for the serialized model. Returns "http://schemas.microsoft.com/dsltools/ECS".
		/// </summary>
		public virtual string DomainModelNamespace
		{
			// This literal must equal the namespace in the DomainModelSerializer attribute on
			// ECSDomainModelSerializer. They are separate strings, so change both together.
			[System.Diagnostics.DebuggerStepThrough]
			get { return "http://schemas.microsoft.com/dsltools/ECS"; }
		}

		/// <summary>
		/// ECSDomainModel is serializable so this will always return true.
		/// </summary>
		public virtual bool IsSerializable
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return true; }
		}

		/// <summary>
		/// Gets the domain model type corresponding to this serializer.
		/// </summary>
		public virtual Type DomainModelType
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return typeof(ECSDomainModel); }
		}
		#endregion // IDomainModelSerializer Members
		#region Model file extension
		
		/// <summary>
		/// Returns "ecs" as the extension for the model file format.
		/// </summary>
		public string ModelFileExtension
		{
			// The same "ecs" literal appears as the third argument of the DomainModelSerializer
			// attribute. Keep the two in step.
			[System.Diagnostics.DebuggerStepThrough]
			get { return "ecs"; }
		}
		#endregion
		#region IDomainModelSerializer implementation

		/// <summary>
		/// Loads a model from a file.
		/// </summary>
		/// <param name="serializationResult">Use to report errors encountered during loading.</param>
		/// <param name="partition">Use to provide a partition where the created model elements will be placed.</param>
		/// <param name="fileName">Path to the model file.</param>
		/// <param name="serializerLocator">Use to locate other serializers.</param>
		/// <returns>Root model element of ECSDomainModel domain model initialized with the deserialized contents of the file.</returns>
		public virtual ModelElement LoadModel(SerializationResult serializationResult, Partition partition, string fileName, ISerializerLocator serializerLocator)
		{
			if (serializationResult == null)
			{
				throw new ArgumentNullException("serializationResult");
			}
			if (partition == null)
			{
				throw new ArgumentNullException("partition");
			}
			// An empty file name is rejected with ArgumentNullException, the same as a null one.
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}
			
			// This class only checks arguments. Reading the file and building elements in the
			// partition is done by the shared ECSSerializationHelper instance.
			return ECSSerializationHelper.Instance.LoadModel(serializationResult, partition, fileName, null, null, serializerLocator);
		}

		/// <summary>
		/// Saves the model contained by a root model element to a file.
		/// </summary>
		/// <param name="modelRoot">Root model element of ECSDomainModel domain model. 
		/// Expected modelRoot to be of type ECSModel.</param>
		/// <param name="serializationResult">Use to report errors encountered during saving.</param>
		/// <param name="fileName">Target file path.</param>
		/// <param name="encoding">The text encoding to use when storing the model to the file.</param>
		public void SaveModel(SerializationResult serializationResult, ModelElement modelRoot, string fileName, Encoding encoding)
		{
			if (serializationResult == null)
			{
				throw new ArgumentNullException("serializationResult");
			}
			if (modelRoot == null)
			{
				throw new ArgumentNullException("modelRoot");
			}
			if (string.IsNullOrEmpty("fileName"))
			{
				throw new ArgumentNullException("fileName");
			}

			// Validate the type of modelRoot
			ECSModel rootElement = modelRoot as ECSModel;
			// Any root that is not an ECSModel is rejected with ArgumentException naming its
			// runtime type. This happens before the helper is called, so no file is written.
			if (rootElement == null)
			{
				string exceptionMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, ECSDomainModel.SingletonResourceManager.GetString("InvalidSaveRootElementType"), modelRoot.GetType().ToString());
				throw new ArgumentException(exceptionMessage, "modelRoot");
			}

			// Process the file
			ECSSerializationHelper.Instance.SaveModel(serializationResult, rootElement, fileName, encoding, true);
		}

		/// <summary>
		/// Calculates the diagram file name given the model file name.
		/// </summary>
		/// <param name="modelFileName">Model file path.</param>
		/// <returns>Always null, as no separate diagram file is used.</returns>
		public virtual string CalculateDiagramFileName(string modelFileName)
		{
			// Callers must handle null here. The combined model-and-diagram load and save both
			// throw NotSupportedException, so only LoadModel and SaveModel are usable.
			return null;
		}

		/// <summary>
		/// Loading a model together with a diagram is not supported by this serializer.
		/// </summary>
		/// <param name="serializationResult">Use to report errors encountered during loading.</param>
		/// <param name="modelPartition">Use to provide a partition where the created model elements will be placed.</param>
		/// <param name="modelFileName">Path to the model file.</param>
		/// <param name="diagramPartition">Use to provide a partition where the created diagram elements will be placed.</param>
		/// <param name="diagramFileName">Path to the diagram file.</param>
		/// <param name="serializerLocator">Use to locate other serializers.</param>
		/// <returns>Never returns.</returns>
		public virtual ModelElement LoadModelAndDiagram(SerializationResult serializationResult, Partition modelPartition, string modelFileName, Partition diagramPartition, string diagramFileName, ISerializerLocator serializerLocator)
		{
			// This always throws NotSupportedException. No diagram partition or diagram file is
			// ever read.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Saving a model together with a diagram is not supported by this serializer.
		/// </summary>
		/// <param name="serializationResult">Use to report errors encountered during saving.</param>
		/// <param name="modelRoot">Root model element of ECSDomainModel.</param>
		/// <param name="modelFileName">Target file path.</param>
		/// <param name="diagram">Diagram associated with the model.</param>
		/// <param name="diagramFileName">File path for the diagram</param>
		/// <param name="encoding">The text encoding to use when storing the model to the file.</param>
		public virtual void SaveModelAndDiagram(SerializationResult serializationResult, ModelElement modelRoot, string modelFileName, ModelElement diagram, string diagramFileName, Encoding encoding)
		{
			// This always throws NotSupportedException. Nothing is written for either file.
			throw new NotSupportedException();
		}

		#endregion // IDomainModelSerializer implementation

	}//end class
}//end namespace
