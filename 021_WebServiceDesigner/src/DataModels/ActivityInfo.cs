using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using WebServiceDesigner.Core;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner.DataModels
{
	/// <summary>
	/// Defines an activity info that can be processed by WebServiceDesigner.
	/// </summary>
	internal abstract class ActivityInfo : InfoObject
	{
		/// <summary>
		/// Every type in this assembly that derives from ActivityInfo, found once by the static
		/// constructor. CreateFromXml picks from this list by name, so a new activity type only
		/// needs the "ActivityInfo" suffix to become loadable.
		/// </summary>
		private static readonly Type[] _types;

		private string _type;
		private string _title;
		private string _subtext;
		private string _description;
		private bool _isActivated;

		/// <summary>
		/// Gets or sets the type of the activity.
		/// </summary>
		/// <value>
		/// The type.
		/// </value>
		public string Type
		{
			get { return _type; }
			set { this.SetProperty(value, ref _type, "Type"); }
		}

		/// <summary>
		/// Gets or sets the title of the activity.
		/// </summary>
		/// <value>
		/// The title.
		/// </value>
		public string Title
		{
			get { return _title; }
			set { this.SetProperty(value, ref _title, "Title"); }
		}

		/// <summary>
		/// Gets or sets the subtext of the activity.
		/// </summary>
		/// <value>
		/// The subtext.
		/// </value>
		public string Subtext
		{
			get { return _subtext; }
			set { this.SetProperty(value, ref _subtext, "Subtext"); }
		}

		/// <summary>
		/// Gets or sets the description of the activity.
		/// </summary>
		/// <value>
		/// The description of the activity.
		/// </value>
		public string Description
		{
			get { return _description; }
			set { this.SetProperty(value, ref _description, "Description"); }
		}

		/// <summary>
		/// Gets or sets a value, whether the activity is activated.
		/// </summary>
		/// <value>
		/// A <see cref="bool"/> value, whether the activity is activated.
		/// </value>
		public bool IsActivated
		{
			get { return _isActivated; }
			set { this.SetProperty(value, ref _isActivated, "IsActivated"); }
		}

		/// <summary>
		/// Static constructor for this class.
		/// </summary>
		static ActivityInfo()
		{
			try
			{
				// GetTypes can throw when a referenced assembly is missing. The handler collects
				// every loader message into one exception so the cause can be seen.
				_types = typeof(ActivityInfo).Assembly.GetTypes().Where((t) => t.InheritsOrImplements(typeof(ActivityInfo))).ToArray();
			}
			catch (ReflectionTypeLoadException ex)
			{
				// When LoaderExceptions is null, the exception is swallowed and _types stays null,
				// so a later CreateFromXml call throws a NullReferenceException instead.
				if (ex.LoaderExceptions != null)
				{
					// https://msdn.microsoft.com/en-us/library/system.reflection.module.gettypes%28v=vs.110%29.aspx
					var messages = new StringBuilder("Unable to load all assemblies, please check if you have installed the ECS Client libraries.");

					messages.AppendFormat(" [Internal message: {0}", ex.Message);

					foreach (var loaderException in ex.LoaderExceptions)
					{
						messages.AppendFormat(" - {0} [{1}]", loaderException.Message, loaderException.GetType().FullName);
					}

					messages.AppendFormat("]");

					// Throwing from a static constructor makes the type unusable for the rest of
					// the process. Every later access raises a TypeInitializationException that
					// wraps this one.
					throw new InvalidOperationException(messages.ToString(), ex);
				}
			}
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ActivityInfo"/> type.
		/// </summary>
		/// <param name="type">The type of the activity.</param>
		/// <param name="title">The title of the activity.</param>
		protected ActivityInfo(string type, string title)
			: base(true)
		{
			// Type and title are required for every activity. Null or whitespace values throw
			// here, so the Validate checks only catch values that are changed after construction.
			this.Type = type.GetOrThrowIfNullOrWhiteSpace("type");
			this.Title = title.GetOrThrowIfNullOrWhiteSpace("title");

			this.Subtext = String.Empty;
			this.Description = String.Empty;
			this.IsActivated = true;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A new cloned instance of this instance.
		/// </returns>
		public override object Clone()
		{
			// Clone and CreateFromXml both need a public parameterless constructor on each
			// concrete activity type, or Activator throws.
			var clone = (ActivityInfo)Activator.CreateInstance(this.GetType());

			clone.Type = this.Type;
			clone.Title = this.Title;
			clone.Subtext = this.Subtext;
			clone.Description = this.Description;
			clone.IsActivated = this.IsActivated;
			// Subclass state is copied after the base fields. The change flag is restored last,
			// because each setter above may have marked the clone as changed.
			this.CloneInternal(clone);
			clone.HasChangesInternal = this.HasChangesInternal;

			return clone;
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">A <see cref="ValidationInfoCollection"/> instance which collects all validation messages.</param>
		public void Validate(ValidationInfoCollection messages)
		{
			// This reads the current operation from ObjectContext, which is used only for the
			// message text. The caller must set it before validating, or operation.Name throws.
			var operation = ObjectContext.Get<WebServiceOperationInfo>();

			if (this.Type.IsNullOrWhiteSpace())
			{
				messages.AddError("Activity type must be defined for operation '{0}'.", operation.Name);
			}

			if (this.Title.IsNullOrWhiteSpace())
			{
				messages.AddError("Activity title must be defined for operation '{0}'.", operation.Name);
			}

			this.ValidateInternal(messages);
		}

		/// <summary>
		/// Writes this instance as XML to the given <see cref="XmlTextWriter"/>.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter"/> which is used to write the XML output.</param>
		public void ToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Activity");

			writer.WriteAttributeString("Type", this.Type);
			writer.WriteAttributeString("Title", this.Title);
			writer.WriteAttributeString("Subtext", this.Subtext);
			writer.WriteAttributeString("Description", this.Description);

			// IsActivated is written only when it is false. On reading, a missing attribute
			// defaults to true, so the saved output stays smaller.
			if (!this.IsActivated)
			{
				writer.WriteAttributeString("IsActivated", "False");
			}

			this.ToXmlInternal(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Creates a new <see cref="ActivityInfo"/> instance, which is based on the information from the given <paramref name="node"/> instance.
		/// </summary>
		/// <param name="node">A <see cref="XmlNode"/> instance with the XML information.</param>
		/// <returns>A new <see cref="ActivityInfo"/> instance, which is created based on the information from the given <paramref name="node"/> instance.</returns>
		public static object CreateFromXml(XmlNode node)
		{
			return CreateFromXml<ActivityInfo>(node);
		}

		/// <summary>
		/// Creates a new <see cref="ActivityInfo"/> instance, which is based on the information from the given <paramref name="node"/> instance.
		/// </summary>
		/// <typeparam name="TActivity">Type of activity that should be created.</typeparam>
		/// <param name="node">A <see cref="XmlNode"/> instance with the XML information.</param>
		/// <returns>A new <see cref="ActivityInfo"/> instance, which is created based on the information from the given <paramref name="node"/> instance.</returns>
		public static TActivity CreateFromXml<TActivity>(XmlNode node)
			where TActivity : ActivityInfo
		{
			// The Type attribute is the class name without its suffix. For example, "Condition"
			// resolves to ConditionActivityInfo. A missing attribute gives an empty name, which
			// fails the lookup below.
			var type = node.GetXmlAttributeValue("Type", String.Empty);
			// The match is on the simple type name only, so two activity types with the same name
			// in different namespaces would be ambiguous. FirstOrDefault takes the first one.
			var activityType = _types.Where((t) => t.Name == type + "ActivityInfo").FirstOrDefault();

			if (activityType == null)
			{
				throw new InvalidOperationException("Activity type '{0}' is not supported".ReplaceWith(type));
			}

			var activity = (ActivityInfo)Activator.CreateInstance(activityType);

			activity.Type = type;
			activity.Title = node.GetXmlAttributeValue("Title");
			activity.Subtext = node.GetXmlAttributeValue("Subtext", String.Empty);
			activity.Description = node.GetXmlAttributeValue("Description", String.Empty);
			activity.IsActivated = node.GetXmlAttributeValueAsBoolean("IsActivated", true);
			activity.UpdateFromXmlInternal(activity, node);
			// The load is marked as unchanged so that a freshly opened definition does not report
			// edits caused by the setters above.
			activity.SetUnchanged();

			// The cast through object is needed for the generic conversion. It throws when the XML
			// type does not match TActivity.
			return (TActivity)(object)activity;
		}

		/// <summary>
		/// Checks whether the given value is used within this <see cref="ActivityInfo"/> instance.
		/// </summary>
		/// <param name="value">A <see cref="string"/> value which is proved, whether it is used within this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the given value is used within this instance; otherwise, <c>false</c>.
		/// </returns>
		public abstract bool IsExpressionObjectUsed(string value);

		/// <summary>
		/// Check whether a custom data type is used within this mapping.
		/// </summary>
		/// <param name="value">The custom data type which should be checked.</param>
		/// <returns><c>true</c>, when the given custom data type is used; otherwise <c>false</c>.</returns>
		public abstract bool IsCustomDataTypePropertyDescriptorUsed(string value);

		/// <summary>
		/// Generates source code for this instance.
		/// </summary>
		/// <param name="sourceCode">An <see cref="SourceCode"/> instance which is used to generate the source code.</param>
		public abstract void GenerateSourceCodes(SourceCode sourceCode);

		/// <summary>
		/// Clone's the internal elements to the given data member instance.
		/// </summary>
		/// <param name="activity">The activity which should get the additional information.</param>
		protected abstract void CloneInternal(ActivityInfo activity);

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="messages">A <see cref="ValidationInfoCollection"/> instance which collects all validation messages.</param>
		protected abstract void ValidateInternal(ValidationInfoCollection messages);

		/// <summary>
		/// Writes this instance as XML to the given <see cref="XmlTextWriter"/>.
		/// </summary>
		/// <param name="writer">A <see cref="XmlTextWriter"/> which is used to write the XML output.</param>
		protected abstract void ToXmlInternal(XmlTextWriter writer);

		/// <summary>
		/// Updates the given activity with information from the given XML node.
		/// </summary>
		/// <param name="activity">The <see cref="ActivityInfo"/> instance that should be updated with the infomation from the given XML node.</param>
		/// <param name="node">A <see cref="XmlNode"/> instance with the XML information.</param>
		protected abstract void UpdateFromXmlInternal(ActivityInfo activity, XmlNode node);
	}
}
