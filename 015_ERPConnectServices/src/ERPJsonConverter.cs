/*
 * Gives JSON converters for one exact class T a shared set of tools for reading and writing ERP
 * values over a Json.NET reader or writer. ReadJson and WriteJson store the current reader or
 * writer, serializer and contract resolver in fields, then call the subclass's ReadJsonInternal or
 * WriteJsonInternal. Those methods reach that state through the protected properties and the Read
 * and Write helpers. Most read helpers check the current token, consume the value and leave the
 * reader on the next token, so calls can be chained in document order. ReadStructure and
 * WriteStructure walk ERPStructure columns recursively, with STRUCTURE columns as nested objects
 * and ITAB columns as arrays of row objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;


namespace ERPConnectServices
{
	/// <summary>
	/// Subclasses implement both ReadJsonInternal and WriteJsonInternal. The helpers only work
	/// inside those calls, because the fields they use are set at the start of ReadJson or
	/// WriteJson and are not reset afterwards.
	/// </summary>
	internal abstract class ERPJsonConverter<T> : JsonConverter where T : class
	{
		#region Fields

		/// <summary>
		/// Only WriteJson assigns this, so during a read it still holds the value from this
		/// instance's last write, or null before any write.
		/// </summary>
		T _object;
		Type _objectType;
		JsonReader _reader;
		JsonWriter _writer;
		JsonSerializer _serializer;

		// contract resolver to return correct (not mixed up) property names
		Newtonsoft.Json.Serialization.DefaultContractResolver _contractResolver;

		// READING

		protected abstract object ReadJsonInternal();

		// WRITING

		protected abstract void WriteJsonInternal();

		#endregion

		#region "Properties"

		protected T Object { get { return _object; } }
		protected Type ObjectType { get { return _objectType; } }
		protected JsonReader Reader { get { return _reader; } }
		protected JsonWriter Writer { get { return _writer; } }
		protected JsonSerializer Serializer { get { return _serializer; } }
		public override bool CanRead { get { return true; } }
		public override bool CanWrite { get { return true; } }

		#endregion

		#region JsonConverter

		/// <summary>
		/// Matches the exact type only, so a class derived from T is not handled by this converter.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return (objectType == typeof(T));
		}

		/// <summary>
		/// existingValue is ignored, and the subclass builds the result itself. The resolver is
		/// kept only if it is a DefaultContractResolver; otherwise it is null, which
		/// GetResolvedPropertyName treats as no renaming.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, Object existingValue, JsonSerializer serializer)
		{
			_objectType = objectType;
			_reader = reader;
			_serializer = serializer;
			_contractResolver = serializer.ContractResolver as Newtonsoft.Json.Serialization.DefaultContractResolver;

			return ReadJsonInternal();
		}

		/// <summary>
		/// The cast to T happens before any output is written, so a value of another type throws
		/// without touching the writer.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			_object = (T)value;
			_objectType = typeof(T);
			_writer = writer;
			_serializer = serializer;
			_contractResolver = serializer.ContractResolver as Newtonsoft.Json.Serialization.DefaultContractResolver;

			WriteJsonInternal();
		}

		#endregion

		#region "Write"

		/// <summary>
		/// Writes the value at the writer's current position with no property name. Because it uses
		/// the full serializer, registered converters apply to nested values.
		/// </summary>
		public void Serialize(object value)
		{
			_serializer.Serialize(_writer, value);
		}

		public void Serialize(string name, object value)
		{
			Serialize(name, value, true);
		}

		/// <summary>
		/// The name is optionally passed through ConvertNameToValidJavascriptIdentifier before the
		/// value is serialized.
		/// </summary>
		public void Serialize(string name, object value, bool convertNameToValidJavascriptIdentifier)
		{
			WritePropertyName(name, convertNameToValidJavascriptIdentifier);
			_serializer.Serialize(_writer, value);
		}

		#endregion

		#region "Read"

		public TObject Deserialize<TObject>()
		{
			return _serializer.Deserialize<TObject>(_reader);
		}

		public bool Read() { return _reader.Read(); }

		public JsonToken ReadTokenType() { return _reader.TokenType; }

		/// <summary>
		/// Returns the current token's value without checking its type and advances one token. On a
		/// StartObject or StartArray token this yields null and steps inside the container rather
		/// than past it.
		/// </summary>
		public object ReadRawValue()
		{
			var value = _reader.Value;

			_reader.Read();

			return value;
		}

		/// <summary>
		/// Requires the reader to be on StartArray and steps past it. The lambda given to
		/// DisposableAction then requires EndArray and steps past that, so the using body must
		/// consume every element and stop exactly on the closing bracket.
		/// </summary>
		public IDisposable ReadStartArrayScope()
		{
			if (_reader.TokenType == JsonToken.StartArray)
			{
				_reader.Read();
			}
			else
			{
				throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.StartArray);
			}

			return new DisposableAction(() =>
			{
				if (_reader.TokenType != JsonToken.EndArray) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.EndArray);

				_reader.Read();
			});

		}

		/// <summary>
		/// Same contract as ReadStartArrayScope, but for StartObject and EndObject around a
		/// property list.
		/// </summary>
		public IDisposable ReadStartObjectScope()
		{
			if (_reader.TokenType == JsonToken.StartObject)
			{
				_reader.Read();
			}
			else
			{
				throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.StartObject);
			}

			return new DisposableAction(() =>
			{
				if (_reader.TokenType != JsonToken.EndObject) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.EndObject);

				_reader.Read();
			});

		}

		/// <summary>
		/// Checks and skips the opening token only; the caller must consume the matching EndArray
		/// itself.
		/// </summary>
		public void ReadStartArray()
		{
			if (_reader.TokenType != JsonToken.StartArray) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.StartArray);

			_reader.Read();
		}

		public void ReadStartObject()
		{
			if (_reader.TokenType != JsonToken.StartObject) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.StartObject);

			_reader.Read();
		}

		/// <summary>
		/// Leaves the reader on the property's value, which the caller reads next.
		/// </summary>
		public string ReadPropertyName()
		{
			if (_reader.TokenType != JsonToken.PropertyName) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.PropertyName);

			var propertyName = _reader.Value as string;

			_reader.Read();

			return propertyName;
		}

		/// <summary>
		/// A lazy iterator: nothing is read until it is enumerated. Each step expects a
		/// property-name token whose lowercased name is in the given list, yields that name and
		/// moves to its value. The caller must read the value before asking for the next name.
		/// Enumeration ends once every distinct expected name has been removed, so ("a","b") reads
		/// two properties in either order.
		/// </summary>
		public IEnumerable<string> ReadPropertyNames(params string[] propertyNames)
		{
			var names = new List<string>(propertyNames);

			while (names.Count > 0)
			{
				if (_reader.TokenType != JsonToken.PropertyName) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.PropertyName);

				var propertyName = (_reader.Value as string).ToLower();

				if (!propertyNames.Contains(propertyName)) throw new JsonException("Unexpected property name '{0}'".ReplaceWith(propertyName));
				if (_reader.ValueType != typeof(string)) throw new JsonException("Unexpected property type '{0}'".ReplaceWith(_reader.ValueType));

				names.Remove(propertyName);

				_reader.Read();

				yield return propertyName;
			}
		}

		/// <summary>
		/// Each branch leaves the reader past the value. In the numeric branches a failed
		/// conversion throws before the reader advances, so Reader.Value in the message is the
		/// offending value. For example, the string "abc" read as INT gives a JsonException naming
		/// 'abc', with the conversion error as the inner exception.
		/// </summary>
		public object Read(ERPType type)
		{
			object value;

			switch (type)
			{
				case ERPType.INT:
				case ERPType.INT2:
				case ERPType.INT1:
					{
						try
						{
							value = ReadInteger();
						}
						catch (Exception ex)
						{
							throw new JsonException("Unable to convert value '{0}' into a value of type 'Int32'".ReplaceWith(Reader.Value ?? string.Empty), ex);
						}

						break;
					}
				case ERPType.BCD:
					{
						try
						{
							value = ReadDecimal();
						}
						catch (Exception ex)
						{
							throw new JsonException("Unable to convert value '{0}' into a value of type 'Decimal'".ReplaceWith(Reader.Value ?? string.Empty), ex);
						}

						break;
					}
				case ERPType.FLOAT:
					{
						try
						{
							value = ReadDouble();
						}
						catch (Exception ex)
						{
							throw new JsonException("Unable to convert value '{0}' into a value of type 'Double'".ReplaceWith(Reader.Value ?? string.Empty), ex);
						}

						break;
					}
				case ERPType.STRUCTURE:
					{
						// Deserialize leaves the reader on the last token of the nested value, so
						// the extra Read moves past it to match the other branches.
						var ret = Read<ERPStructure>();
						Read();
						return ret;
					}
				case ERPType.ITAB:
					{
						var ret = Read<ERPTable>();
						Read();
						return ret;
					}
				// Values of these types arrive as base64 strings.
				case ERPType.BYTE:
				case ERPType.XSTRING:
					{
						return ReadBytes();
					}
				// Every ERP type not listed above must arrive as a JSON string token.
				default:
					{
						value = ReadString();

						break;
					}
			}

			return value;
		}

		public ERPType ReadType()
		{
			try
			{
				// Enum.Parse is case-sensitive here. A non-string token or a name that is not an
				// ERPType member both end in the same JsonException.
				return (ERPType)Enum.Parse(typeof(ERPType), ReadString());
			}
			catch (Exception ex)
			{
				throw new JsonException("Parameter type (ERPType) is not valid", ex);
			}
		}

		public string ReadString()
		{
			if (_reader.TokenType != JsonToken.String) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.String);

			string value = _reader.Value as string;

			_reader.Read();

			return value;
		}

		public string ReadStringOrEmpty()
		{
			// A null token becomes an empty string. Any other non-string token throws, reported as
			// expecting String.
			if ((_reader.TokenType != JsonToken.String) && (_reader.TokenType != JsonToken.Null)) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.String);

			if (_reader.TokenType == JsonToken.Null)
			{
				_reader.Read();
				return string.Empty;
			}

			string value = _reader.Value as string;

			_reader.Read();

			return value;
		}

		/// <summary>
		/// Workaround, if value is missing or empty, use 0 as default value
		/// REST assumes to get numbers formatted as strings, but your SOAP service may return numbers formmatted as strings.
		/// </summary>
		public Int32 ReadInteger()
		{
			// Accepts integer, string and null tokens. A string token is parsed, and an empty one
			// yields 0. Null goes through Convert.ToInt32(null), which is also 0.
			if ((_reader.TokenType != JsonToken.Integer) && (_reader.TokenType != JsonToken.String) && (_reader.TokenType != JsonToken.Null)) throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.Integer);

			Int32 value = 0;
			// Conversion is skipped only for an empty string token. For example, "42" gives 42 and
			// "" stays 0. The string "4.2" throws FormatException, and an integer token above
			// Int32.MaxValue throws OverflowException.
			if ((_reader.TokenType != JsonToken.String) || !String.IsNullOrEmpty((string)_reader.Value))
			{
				value = Convert.ToInt32(_reader.Value, CultureInfo.InvariantCulture);
			}

			_reader.Read();

			return value;
		}

		/// <summary>
		/// Workaround, if value is missing or empty, use 0 as default value
		/// REST assumes to get numbers formatted as strings, but your SOAP service may return numbers formmatted as strings.
		/// Therefor we check if the token is a valid number type or a string .
		/// </summary>
		public decimal ReadDecimal()
		{
			if ((_reader.TokenType != JsonToken.Float) 
			    && (_reader.TokenType != JsonToken.Integer)
			    && (_reader.TokenType != JsonToken.String) 
			    && (_reader.TokenType != JsonToken.Null))
					throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.Float);

			decimal value = 0;
			// An empty string token yields 0; other strings, float, integer and null tokens are
			// converted, and null gives 0.
			if ((_reader.TokenType != JsonToken.String) || !String.IsNullOrEmpty((string)_reader.Value))
			{
				value = Convert.ToDecimal(_reader.Value, CultureInfo.InvariantCulture);
			}

			_reader.Read();

			return value;
		}

		/// <summary>
		/// Workaround, if value is missing or empty, use 0 as default value
		/// REST assumes to get numbers formatted as strings, but your SOAP service may return numbers formmatted as strings.
		/// Therefor we check if the token is a valid number type or a string .
		/// </summary>
		public double ReadDouble()
		{
			if ((_reader.TokenType != JsonToken.Float)
			    && (_reader.TokenType != JsonToken.Integer)
			    && (_reader.TokenType != JsonToken.String) 
			    && (_reader.TokenType != JsonToken.Null))
					throw CreateUnexpectedTokenException(_reader.TokenType, JsonToken.Float);

			double value = 0;
			// Same token handling as ReadDecimal: an empty string gives 0, null gives 0.
			if ((_reader.TokenType != JsonToken.String) || !String.IsNullOrEmpty((string)_reader.Value))
			{
				value = Convert.ToDouble(_reader.Value, CultureInfo.InvariantCulture);
			}

			_reader.Read();

			return value;
		}

		/// <summary>
		/// An empty string gives an empty array. A null token is rejected by ReadString, and text
		/// that is not valid base64 throws FormatException.
		/// </summary>
		public byte[] ReadBytes()
		{
			var base64 = ReadString();

			return base64.Length == 0 ? new byte[0] : Convert.FromBase64String(base64);
		}

		public TObject Read<TObject>()
		{
			return Deserialize<TObject>();
		}

		/// <summary>
		/// Property names must equal a column name exactly (case-sensitive) and may come in any
		/// order. Columns with no property are not assigned here. ITAB columns expect an array
		/// whose elements are objects, each read with the column's nested columns; other
		/// non-STRUCTURE types go through Read(ERPType).
		/// </summary>
		public ERPStructure ReadStructure(ERPTableColumnCollection columns)
		{
			var structure = new ERPStructure(columns);

			using (ReadStartObjectScope()) // {
			{ 
				while (ReadTokenType() == JsonToken.PropertyName) 
				{ 
					var propertyName = ReadPropertyName(); 
					var column = structure.Columns.FirstOrDefault(c => c.Name == propertyName);

					// An unknown property is an error, not skipped.
					if (column == null) throw new JsonException("Column with name '{0}' not defined".ReplaceWith(propertyName));

					switch (column.Type)
					{
					case ERPType.STRUCTURE:  
						{
							structure[propertyName] = ReadStructure(column.NestedColumns);
						} 
						break;
					case ERPType.ITAB:
						{
							var table = new ERPTable(column.NestedColumns.ABAPStructureName, column.NestedColumns);

							using (ReadStartArrayScope()) // [
							{ 
								// The loop stops at the first token that is not an object. The
								// closing scope then requires EndArray, so a null or scalar
								// element throws.
								while (ReadTokenType() == JsonToken.StartObject) 
									table.Rows.Add(ReadStructure(column.NestedColumns)); 
							}

							structure[propertyName] = table;
						} 
						break;
					default: 
						{
							structure[propertyName] = Read(column.Type); 
						}  
						break;
					} 
				}
			}

			return structure;
		}

		#endregion

		#region "Write"

		public void Write(string name, object value)
		{
			Serialize(name, value, true);
		}

		public void Write(string name, object value, bool convertNameToValidJavascriptIdentifier)
		{
			Serialize(name, value, convertNameToValidJavascriptIdentifier);
		}

		public void WriteStartArray() { _writer.WriteStartArray(); }

		public void WriteEndArray() { _writer.WriteEndArray(); }

		public void WriteStartObject() { _writer.WriteStartObject(); }

		public void WriteEndObject() { _writer.WriteEndObject(); }

		/// <summary>
		/// The returned scope closes the array when disposed, so nested writes inside the using
		/// block stay balanced.
		/// </summary>
		public IDisposable WriteStartArrayScope()
		{
			WriteStartArray();

			return new DisposableAction(() =>
			{
				WriteEndArray();
			});
			
		}

		public IDisposable WriteStartArrayScope(string name)
		{
			return WriteStartArrayScope(name, true);
		}

		public IDisposable WriteStartArrayScope(string name, bool convertNameToValidJavascriptIdentifier)
		{
			WritePropertyName(name, convertNameToValidJavascriptIdentifier);
			
			WriteStartArray();

			return new DisposableAction(() =>
			{
				WriteEndArray();
			});

		}

		public IDisposable WriteStartObjectScope()
		{
			WriteStartObject();

			return new DisposableAction(() =>
			{
				WriteEndObject();
			});
			
		}

		/// <summary>
		/// This overload always converts the name into a JavaScript identifier.
		/// </summary>
		public IDisposable WriteStartObjectScope(string name)
		{
			WritePropertyName(name);

			WriteStartObject();

			return new DisposableAction(() =>
			{
				WriteEndObject();
			});
		}

		public void WriteProperty(string name, object value) { WritePropertyName(name); WriteValue(value); }

		public void WriteProperty(string name, object value, ERPType type) { WritePropertyName(name); WriteValue(value, type); }

		public void WritePropertyName(string name) { WritePropertyName(name, true); }

		public void WritePropertyName(string name, bool convertNameToValidJavascriptIdentifier)
		{
			_writer.WritePropertyName(convertNameToValidJavascriptIdentifier ? ConvertNameToValidJavascriptIdentifier(name) : name);
		}

		public void WriteNull() { _writer.WriteNull(); }

		public void WriteValue(object value) { _writer.WriteValue(value); }

		/// <summary>
		/// BCD and FLOAT values are round-tripped through a fixed-point string, which sets how many
		/// decimals they carry. For example, 2m becomes "2.0" and parses back as 2.0m, and 1.500m
		/// becomes 1.5m. Values of other CLR types pass through unchanged, and ITAB and STRUCTURE
		/// values go through the full serializer.
		/// </summary>
		public void WriteValue(object value, ERPType type)
		{
			switch (type)
			{
				case ERPType.BCD:
					{
						if (value is decimal) value = Convert.ToDecimal(((decimal)value).ToString("0.0############################", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
						WriteValue(value);
					}
					break;
				case ERPType.FLOAT:
					{
						if (value is double) value = Convert.ToDouble(((double)value).ToString("0.0############################", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
						WriteValue(value);
					}
					break;
				case ERPType.ITAB:
					{
						Serialize(value);
					}
					break;
				case ERPType.STRUCTURE:
					{
						Serialize(value);
					}
					break;
				case ERPType.INT:
				case ERPType.INT2:
				case ERPType.INT1:
				default:
					{
						WriteValue(value);
					}
					break;
			}
		}

		/// <summary>
		/// Writes one object with a property for each ItemArray entry, taking the column at the
		/// same index. Columns must therefore have at least as many entries as ItemArray. Names
		/// pass through the JavaScript identifier conversion. STRUCTURE values must be ERPStructure
		/// and ITAB values must be ERPTable, or the casts throw.
		/// </summary>
		public void WriteStructure(ERPStructure structure)
		{
			using (WriteStartObjectScope()) // {
			{
				var columns = structure.Columns;

				for (int columnIndex = 0; columnIndex < structure.ItemArray.Length; columnIndex++)
				{
					var column = columns[columnIndex];
					var value = structure.ItemArray[columnIndex];

					WritePropertyName(column.Name);

					if (column.Type == ERPType.STRUCTURE)
					{
						WriteStructure((ERPStructure)value); 
						continue;
					}

					if(column.Type == ERPType.ITAB)
					{
						using (WriteStartArrayScope()) //  [
						{ 
							foreach( var row in ((ERPTable)value).Rows) 
								WriteStructure(row); 
						}

						continue;
					}

					WriteValue(value, column.Type);
				}
			}
		}

		#endregion

		#region "Helper Methods"

		/// <summary>
		/// With no DefaultContractResolver captured, the name is returned unchanged.
		/// </summary>
		public string GetResolvedPropertyName(string propertyName) 
		{ 
			return _contractResolver == null ? propertyName : _contractResolver.GetResolvedPropertyName(propertyName);
		}

		/// <summary>
		/// Virtual so a subclass can change the exception raised by every token check.
		/// </summary>
		public virtual JsonException CreateUnexpectedTokenException(JsonToken tokenfound, JsonToken tokenExpected)
		{
			return new JsonException("Unexpected token '{0}' found, expected token of type '{1}'".ReplaceWith(tokenfound, tokenExpected));
		}

		/// <summary>
		/// Replaces each character that is not a lower- or upper-case letter, digit or underscore
		/// with '_'. Letters without case are replaced too. If the result starts with a digit, '_'
		/// is prefixed, so "1st-name" becomes "1st_name" and then "_1st_name". Null or empty input
		/// is returned as is.
		/// </summary>
		public string ConvertNameToValidJavascriptIdentifier(string name)
		{
			if (string.IsNullOrEmpty(name)) return name;

			var builder = new StringBuilder();

			foreach (var c in name.ToCharArray())
			{
				builder.Append((char.IsLower(c) || char.IsUpper(c) || char.IsDigit(c) || (c == '_')) ? c : '_');
			}

			var ret = builder.ToString();

			if (char.IsDigit(ret[0])) return "_" + ret; else return ret;
		}

		#endregion

	}
}
