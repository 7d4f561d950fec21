/*
 * Describes the scalar and list types a designed service may use, pairing each with the type name
 * and default-value text emitted for C# and Visual Basic. Two static, lazily built lists hold the
 * built-in entries. The scalar list is created on first read, and the combined list copies it when
 * first read and appends list counterparts. Collection and user-defined status are not stored but
 * derived from SupportedDataType, and TypeName builds its display text from Name and that status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace WebServiceDesigner.Core {
	/// <summary>
	/// Represents a valid data type.
	/// </summary>
	[DebuggerDisplay("Name = {Name}, TypeName = {TypeName}, IsUserDefined = {IsUserDefined}, IsCollection = {IsCollection}")]
	internal class DataType {
		/// <summary>
		/// Created on the first read of BuiltIn and kept for the life of the process; every later
		/// read returns this same mutable list.
		/// </summary>
		private static List<DataType> _builtIn;
		/// <summary>
		/// Holds the scalar entries copied from BuiltIn at its own first read plus eight list
		/// entries; later edits to BuiltIn do not reach it.
		/// </summary>
		private static List<DataType> _builtInWithListTypes;

		#region Properties

		/// <summary>
		/// Collection of built-in, primitive types.
		/// </summary>
		public static List<DataType> BuiltIn {
			get {
				if (_builtIn == null) {
					// Nine scalar entries; Byte has no list counterpart below. Default values are
					// source text, so String uses the literal null and Nothing rather than an
					// empty string.
					_builtIn = new List<DataType> {
						new DataType(name: "Boolean", 
										supportedDataType: SupportedDataType.Boolean, 
										csharpTypeName: "bool", 
										visualBasicTypeName: "Boolean", 
										csharpDefaultValue: "false", 
										visualBasicDefaultValue: "False"),
						new DataType(name: "Byte",
										supportedDataType: SupportedDataType.Byte,
										csharpTypeName: "byte",
										visualBasicTypeName: "Byte",
										csharpDefaultValue: "0",
										visualBasicDefaultValue: "0"),
						new DataType(name: "DateTime",
										supportedDataType: SupportedDataType.DateTime,
										csharpTypeName: "DateTime",
										visualBasicTypeName: "Date",
										csharpDefaultValue: "DateTime.MinValue",
										visualBasicDefaultValue: "DateTime.MinValue"),
						new DataType(name: "Decimal",
										supportedDataType: SupportedDataType.Decimal,
										csharpTypeName: "decimal",
										visualBasicTypeName: "Decimal",
										csharpDefaultValue: "0",
										visualBasicDefaultValue: "0"),
						new DataType(name: "Double",
										supportedDataType: SupportedDataType.Double,
										csharpTypeName: "double",
										visualBasicTypeName: "Double",
										csharpDefaultValue: "0",
										visualBasicDefaultValue: "0"),
						new DataType(name: "Int32",
										supportedDataType: SupportedDataType.Int32,
										csharpTypeName: "int",
										visualBasicTypeName: "Integer",
										csharpDefaultValue: "0",
										visualBasicDefaultValue: "0"),
						new DataType(name: "Int64",
										supportedDataType: SupportedDataType.Int64,
										csharpTypeName: "long",
										visualBasicTypeName: "Long",
										csharpDefaultValue: "0",
										visualBasicDefaultValue: "0"),
						new DataType(name: "Single",
										supportedDataType: SupportedDataType.Single,
										csharpTypeName: "float",
										visualBasicTypeName: "Single",
										csharpDefaultValue: "0",
										visualBasicDefaultValue: "0"),
						new DataType(name: "String",
										supportedDataType: SupportedDataType.String,
										csharpTypeName: "string",
										visualBasicTypeName: "String",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing")
					};
				}
				// Returns the cached list, so callers that add or remove entries change what every
				// later reader sees.
				return _builtIn;
			}
		}
		/// <summary>
		/// Collection of built-in, primitive types along with their list counterparts.
		/// </summary>
		public static List<DataType> BuiltInWithListTypes {
			get {
				if (_builtInWithListTypes == null) {
					// The List constructor copies the element references of BuiltIn, so the scalar
					// DataType objects are shared between both lists while the list entries exist
					// only here. Each list entry reuses the scalar Name (for example, Name Int32
					// with ListInt32) and is told apart only by SupportedDataType, giving 9 + 8 =
					// 17 entries.
					_builtInWithListTypes = new List<DataType>(BuiltIn) {
						new DataType(name: "Boolean",
										supportedDataType: SupportedDataType.ListBoolean,
										csharpTypeName: "List<bool>",
										visualBasicTypeName: "List(Of Boolean)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing"),
						new DataType(name: "DateTime",
										supportedDataType: SupportedDataType.ListDateTime,
										csharpTypeName: "List<DateTime>",
										visualBasicTypeName: "List(Of Date)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing"),
						new DataType(name: "Decimal",
										supportedDataType: SupportedDataType.ListDecimal,
										csharpTypeName: "List<decimal>",
										visualBasicTypeName: "List(Of Decimal)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing"),
						new DataType(name: "Double",
										supportedDataType: SupportedDataType.ListDouble,
										csharpTypeName: "List<double>",
										visualBasicTypeName: "List(Of Double)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing"),
						new DataType(name: "Int32",
										supportedDataType: SupportedDataType.ListInt32,
										csharpTypeName: "List<int>",
										visualBasicTypeName: "List(Of Integer)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing"),
						new DataType(name: "Int64",
										supportedDataType: SupportedDataType.ListInt64,
										csharpTypeName: "List<long>",
										visualBasicTypeName: "List(Of Long)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing"),
						new DataType(name: "Single",
										supportedDataType: SupportedDataType.ListSingle,
										csharpTypeName: "List<float>",
										visualBasicTypeName: "List(Of Single)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing"),
						new DataType(name: "String",
										supportedDataType: SupportedDataType.ListString,
										csharpTypeName: "List<string>",
										visualBasicTypeName: "List(Of String)",
										csharpDefaultValue: "null",
										visualBasicDefaultValue: "Nothing")
					};
				}
				return _builtInWithListTypes;
			}
		}

		/// <summary>
		/// The name of the type.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// The display name of the type.
		/// </summary>
		public string TypeName {
			get {
				// For example, an entry with Name Int32 and SupportedDataType ListInt32 has
				// IsCollection true, so its display text is List of Int32; the scalar Int32 entry
				// shows just Int32.
				if (IsCollection == false) {
					return Name;
				}
				return "List" + " of " + Name;
			}
		}
		/// <summary>
		/// Whether or not the current instance represents a list type.
		/// </summary>
		public bool IsCollection {
			get {
				// Nine enum values count as lists: the eight built-in list kinds plus
				// ListUsedDefined. Any new list kind in SupportedDataType must be added here or it
				// reads as scalar.
				return (SupportedDataType == SupportedDataType.ListBoolean ||
						SupportedDataType == SupportedDataType.ListDateTime ||
						SupportedDataType == SupportedDataType.ListDecimal ||
						SupportedDataType == SupportedDataType.ListDouble ||
						SupportedDataType == SupportedDataType.ListInt32 ||
						SupportedDataType == SupportedDataType.ListInt64 ||
						SupportedDataType == SupportedDataType.ListSingle ||
						SupportedDataType == SupportedDataType.ListString ||
						SupportedDataType == SupportedDataType.ListUsedDefined);
			}
		}
		/// <summary>
		/// Whether or not the current instance was user defined.
		/// </summary>
		public bool IsUserDefined {
			// User-defined covers both the single and the list form, so a ListUsedDefined entry is
			// both IsUserDefined and IsCollection.
			get { return (SupportedDataType == SupportedDataType.UserDefined || SupportedDataType == SupportedDataType.ListUsedDefined); }
		}
		/// <summary>
		/// The type name that will be used when generating CSharp code.
		/// </summary>
		public string CSharpTypeName { get; set; }
		/// <summary>
		/// The default value that will be used when generating CSharp code.
		/// </summary>
		public string CSharpDefaultValue { get; set; }
		/// <summary>
		/// The type name that will be used when generating Visual Basic code.
		/// </summary>
		public string VisualBasicTypeName { get; set; }
		/// <summary>
		/// The default value that will be used when generating Visual Basic code.
		/// </summary>
		public string VisualBasicDefaultValue { get; set; }
		/// <summary>
		/// The only stored source for IsCollection, IsUserDefined and TypeName; since it has a
		/// public setter, changing it after construction changes all three.
		/// </summary>
		public SupportedDataType SupportedDataType { get; set; }
		#endregion Properties

		/// <summary>
		/// Every string argument passes through ThrowIfNullOrWhiteSpace, and Unsupported is
		/// rejected with ArgumentException, before any property is assigned, so a failed call
		/// leaves no half-filled instance.
		/// </summary>
		public DataType(string name, SupportedDataType supportedDataType, string csharpTypeName, string visualBasicTypeName, string csharpDefaultValue, string visualBasicDefaultValue) {
			name.ThrowIfNullOrWhiteSpace("name");
			csharpTypeName.ThrowIfNullOrWhiteSpace("csharpTypeName");
			visualBasicTypeName.ThrowIfNullOrWhiteSpace("visualBasicTypeName");
			csharpDefaultValue.ThrowIfNullOrWhiteSpace("csharpDefaultValue");
			visualBasicDefaultValue.ThrowIfNullOrWhiteSpace("visualBasicDefaultValue");
			if (supportedDataType == SupportedDataType.Unsupported) {
				throw new ArgumentException("supportedDataType");
			}

			// The property setters are public, so these values fixed at construction can still be
			// replaced later without the checks above.
			Name = name;
			CSharpTypeName = csharpTypeName;
			VisualBasicTypeName = visualBasicTypeName;
			CSharpDefaultValue = csharpDefaultValue;
			VisualBasicDefaultValue = visualBasicDefaultValue;
			SupportedDataType = supportedDataType;
		}
	}
}
