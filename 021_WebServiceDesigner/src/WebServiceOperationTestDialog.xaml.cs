/*
 * Sets up a test harness for one web service operation. On load it builds the request URL from the
 * connection's web service base path, the package name and the operation name. It also pre-fills a
 * query-string editor with one "name:" line per primitive input parameter, and a JSON request body
 * whose placeholder values are generated recursively from the request data type or the first
 * complex input parameter. Editing the query text rebuilds the URL query, and the execute button
 * posts the body to that URL inside a progress dialog. The package is read from ObjectContext, so
 * it must be set there before the dialog loads.
 */
namespace WebServiceDesigner
{
  using System;
  using System.Data;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Text;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using Core;
  using DataModels;
  using Helpers;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using Resources;
  using ERPConnectServices;

  /// <summary>
  /// Describes the dialog used for testing a demo service.
  /// </summary>
  public partial class WebServiceOperationTestDialog : Window
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="WebServiceOperationTestDialog" /> class.
    /// </summary>
    /// <param name="ecsCoreConnection">The <see cref="ECSCoreConnection" /> to be used.</param>
    /// <param name="operation">The <see cref="WebServiceOperationInfo" /> to set up the dialog for.</param>
    internal WebServiceOperationTestDialog(ECSCoreConnection ecsCoreConnection, WebServiceOperationInfo operation)
    {
      this.InitializeComponent();
      this.ECSCoreConnection = ecsCoreConnection.GetOrThrowIfNull(nameof(ECSCoreConnection));
      this.Operation = operation.GetOrThrowIfNull(nameof(operation));
    }

    /// <summary>
    /// Gets the <see cref="ECSCoreConnection" />.
    /// </summary>
    internal ECSCoreConnection ECSCoreConnection { get; private set; }

    /// <summary>
    /// Gets the <see cref="WebServiceOperationInfo" />.
    /// </summary>
    internal WebServiceOperationInfo Operation { get; private set; }

    /// <summary>
    /// Handles the Loaded event of the <see cref="WebServiceOperationTestDialog" /> dialog.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // Any failure while preparing the test data is shown to the user and closes the dialog, so
      // no half-filled form stays open.
      this.ExecuteAndIgnoreExceptions(() =>
      {
        PackageInfo package = ObjectContext.Get<PackageInfo>();
        // The URL is the base path followed by "package/operation"; for a package "P" and an
        // operation "Op" it ends in "P/Op".
        this.UrlTextBox.Text = new Uri(ECSCoreConnection.FullPathToWebservices + package.Name + "/" + this.Operation.Name).ToString();
        // Caret position for the query box; it stays 0 when no query text is generated, and
        // otherwise lands right after the first separator.
        int queryStringIndentIndex = 0;
        RequestResponseDataType dataType = this.Operation.GetRequestDataType();
        // Without a request data type, inputs come from the operation parameters: primitives go
        // into the query text and only the first complex input goes into the body.
        if (dataType == null)
        {
          ParameterInfo[] primitiveInParameters = this.Operation.Parameters.PrimitiveInParameters.ToArray();
          var parameterQueryStringBuilder = new StringBuilder();
          foreach (var parameter in primitiveInParameters)
          {
            parameterQueryStringBuilder.Append(parameter.Name);
            if (DataTypeHelper.IsDateTimeType(parameter.DataType))
            {
              // DateTime parameters get the current UTC time in invariant format as a sample
              // value; every other parameter is left empty after its colon.
              parameterQueryStringBuilder.AppendLine(": " + DateTime.UtcNow.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
              parameterQueryStringBuilder.AppendLine(":");
            }
          }

          if (parameterQueryStringBuilder.Length > 0)
          {
            this.QueryStringTextBox.Text = parameterQueryStringBuilder.ToString();
            // IndexOf finds the first parameter's colon, so for "id:" followed by "name:" the
            // caret goes to index 3, just behind "id:".
            queryStringIndentIndex = this.QueryStringTextBox.Text.IndexOf(":") + 1;
          }

          ParameterInfo complexInParameter = this.Operation.Parameters.ComplexInParameters.FirstOrDefault();
          if (complexInParameter != null)
          {
            var complexInDataType = DataTypeHelper.GetDataType(complexInParameter.DataType);
            // An empty base indent and addSpecialIndent false make a top-level array close with a
            // bare bracket at column zero.
            this.RequestBodyTextBox.Text = WebServiceOperationTestDialog.CreateJsonForDataTypeDefaultValue(package, complexInDataType, string.Empty, false);
          }
        }
        else
        {
          this.RequestBodyTextBox.Text = WebServiceOperationTestDialog.CreateJsonForRequestDataType(package, dataType);
        }

        this.QueryStringTextBox.CaretIndex = queryStringIndentIndex;
        this.QueryStringTextBox.Focus();
      }, ex =>
      {
        MessageBoxHelper.ShowError("Unable to setup operation test data.", ex);
        this.Close();
      });
    }

    /// <summary>
    /// Handles the TextChanged event of the QueryStringTextBox control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="TextChangedEventArgs" /> instance containing the event data.</param>
    private void OnQueryStringTextChanged(object sender, TextChangedEventArgs e)
    {
      this.Execute(() =>
      {
        // The current URL text is parsed outside the local try below, so a malformed URL here
        // escapes to the Execute wrapper instead of colouring the box.
        Uri url = new Uri(this.UrlTextBox.Text);
        var query = new StringBuilder();
        using (var stringReader = new StringReader(this.QueryStringTextBox.Text))
        {
          var line = string.Empty;
          // Each non-empty line becomes one name=value pair joined by "&"; a line with no
          // separator yields "name=" with an empty value.
          while ((line = stringReader.ReadLine()) != null)
          {
            if (line.Length > 0)
            {
              if (query.Length > 0)
              {
                query.Append("&");
              }

              // Either ':' or '=' separates name from value, and only the first separator splits,
              // so "a: b:c" sends a with the value "b:c".
              var parts = line.Split(new[] { ':', '=' }, 2);
              if (parts.Length > 0)
              {
                // Names and values are trimmed and URL-encoded, so "city: New York" becomes
                // "city=New+York".
                query.Append(WebUtility.UrlEncode(parts[0].Trim())).Append("=");
              }

              if (parts.Length > 1)
              {
                query.Append(WebUtility.UrlEncode(parts[1].Trim()));
              }
            }
          }
        }

        SolidColorBrush newBrush = Brushes.OrangeRed;
        try
        {
          var absoluteUri = (url.Query.IsNullOrEmpty() ? url.AbsoluteUri : url.AbsoluteUri.Replace(url.Query, string.Empty)).TrimEnd('/');
          url = new Uri(query.Length == 0 ? absoluteUri : absoluteUri + "/?" + query.ToString());
          this.UrlTextBox.Text = url.ToString();
          // A reference comparison with the shared OrangeRed brush detects an earlier error state;
          // only then are the local colours cleared so the style's colours return.
          if (this.QueryStringTextBox.Background == newBrush)
          {
            this.QueryStringTextBox.ClearValue(TextBox.BackgroundProperty);
            this.QueryStringTextBox.ClearValue(TextBox.ForegroundProperty);
          }
        }
        catch
        {
          // When the URL cannot be rebuilt, the query box turns orange-red with white text while
          // the URL box keeps its last good value.
          this.QueryStringTextBox.Background = newBrush;
          this.QueryStringTextBox.Foreground = Brushes.White;
        }
      });
    }

    /// <summary>
    /// Handles the OnExecuteButtonClick event of the ExecuteButton control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnExecuteButtonClick(object sender, RoutedEventArgs e)
    {
      this.Execute(() =>
      {
        // Both texts are captured into locals before the progress dialog runs, so the work
        // delegate uses only these strings and never reads the controls.
        string requestBody = this.RequestBodyTextBox.Text;
        string url = this.UrlTextBox.Text;
        string responseBody = string.Empty;
        var result = ProgressDialog.Execute(this, "Executing web service operation method...", () =>
          {
            using (Timeout.Wait(700))
            {
              var client = new ECSCoreClient(this.ECSCoreConnection);
              // The prepared POST request is marked as JSON, and the raw body text is written to
              // it unchanged.
              var request = client.PrepareSimplePostRequest(url);
              request.ContentType = "application/json";
              using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
              {
                writer.Write(requestBody);
                writer.Flush();
                writer.Close();
              }

              using (StreamReader reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
              {
                responseBody = reader.ReadToEnd();
              }

              try
              {
                // A response that parses as JSON is re-serialized with indentation; any other
                // response text is shown exactly as received.
                object responseBodyObject = JsonConvert.DeserializeObject(responseBody);
                responseBody = JsonConvert.SerializeObject(responseBodyObject, Formatting.Indented);
              }
              catch
              {
                // Ignore....
              }
            }
          },
          ProgressDialogSettings.WithLabelOnly);

        if (result.OperationFailed)
        {
          // Non-web failures get the generic progress-dialog error, while a web failure whose
          // message mentions 404 gets a hint that the service may need deploying first.
          var exception = result.Error as WebException;
          if (exception == null)
          {
            MessageBoxHelper.ShowErrorForProgressDialog(result.Error);
          }
          else
          {
            if (!exception.Message.Contains("404"))
            {
              MessageBoxHelper.ShowError(StringTable.ProgressDialogErrorFormat2, exception.Message);
            }
            else
            {
              MessageBoxHelper.ShowError("The current web service is not available on the ECS Core server. You may need to deploy the API before your are able to use the tester dialog. (Error message: {0})".ReplaceWith(exception.Message));
            }
          }
        }
        else
        {
          // The response box is written only on success, so after a failure it keeps the previous
          // response.
          this.ResponseBodyTextBox.Text = responseBody;
        }
      });
    }

    /// <summary>
    /// Handles the Click event of the validate JSON button.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnValidateJsonButtonClick(object sender, RoutedEventArgs e)
    {
      this.Execute(() =>
      {
        string message;
        int lineNumber;
        if (WebServiceOperationTestDialog.IsValidJson(this.RequestBodyTextBox.Text, out message, out lineNumber))
        {
          MessageBoxHelper.Show("JSON is correct.");
        }
        else
        {
          // Highlights the line the parser reported before showing the error; when the bracket
          // check fails, lineNumber stays -1 and the first line is selected.
          SelectTextlineByIndex(this.RequestBodyTextBox, lineNumber);
          MessageBoxHelper.ShowError(message);
        }
      });
    }

    /// <summary>
    /// Handles the Click event of the CloseButton control.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
    private void OnCloseButtonClick(object sender, RoutedEventArgs e)
    {
      this.DialogResult = true;
    }

    /// <summary>
    /// Creates the JSON value from data type.
    /// </summary>
    /// <param name="package">The package.</param>
    /// <param name="request">The <see cref="RequestResponseDataType" /> to create the JSON request object from.</param>
    private static string CreateJsonForRequestDataType(PackageInfo package, RequestResponseDataType request)
    {
      // Renders the request type's properties as a top-level object with no base indent.
      return WebServiceOperationTestDialog.CreateJsonForUserDefinedDataType(package, request.PropertyDescriptors.ToArray(), string.Empty);
    }

    /// <summary>
    /// Creates the JSON value from data type.
    /// </summary>
    /// <param name="package">The package.</param>
    /// <param name="propertyDescriptors">The <see cref="DataTypePropertyDescriptor" /> to create JSON request object from.</param>
    /// <param name="baseIndent">The base indent to use.</param>
    private static string CreateJsonForUserDefinedDataType(PackageInfo package, DataTypePropertyDescriptor[] propertyDescriptors, string baseIndent)
    {
      var dataType = new StringBuilder();
      // The counter is compared before it increments, so with three properties the first two get a
      // trailing comma and the last one does not.
      int propertyDescriptorsCount = 1;
      dataType.Append(baseIndent).AppendLine("{");
      foreach (DataTypePropertyDescriptor descriptor in propertyDescriptors)
      {
        // Each value is generated two spaces deeper than its key, so nested objects and arrays
        // line up beneath it.
        dataType.Append(baseIndent).Append("  \"").Append(descriptor.Name).Append("\": ").Append(WebServiceOperationTestDialog.CreateJsonForDataTypeDefaultValue(package, descriptor.DataType, baseIndent + "  ", true));
        if (propertyDescriptorsCount++ != propertyDescriptors.Length)
        {
          dataType.Append(",");
        }

        dataType.AppendLine();
      }

      dataType.Append(baseIndent).Append("}");

      return dataType.ToString();
    }

    /// <summary>
    /// Gets the current date time as string.
    /// </summary>
    /// <param name="addMinutes">The add minutes.</param>
    /// <param name="format">The format.</param>
    private static string GetCurrentDateTimeAsString(int addMinutes = 0, string format = "")
    {
      // Uses UTC now, optionally shifted by the given minutes; without a format string it uses the
      // invariant culture's general date and time pattern.
      DateTime dateTime = DateTime.UtcNow;
      if (addMinutes != 0)
      {
        dateTime = dateTime.AddMinutes(addMinutes);
      }

      if (format.IsNullOrWhiteSpace())
      {
        return dateTime.ToString(CultureInfo.InvariantCulture);
      }

      return dateTime.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Creates JSON for data type default value.
    /// </summary>
    /// <param name="package">The package.</param>
    /// <param name="dataType">The data type.</param>
    /// <param name="baseIndent">The base indent.</param>
    /// <param name="addSpecialIndent">If set to <c>true</c> additionally indents the value.</param>
    private static string CreateJsonForDataTypeDefaultValue(PackageInfo package, DataType dataType, string baseIndent, bool addSpecialIndent = true)
    {
      // A collection becomes a two-element JSON array of sample values, one per line, indented two
      // spaces past baseIndent.
      if (dataType.IsCollection)
      {
        var collection = new StringBuilder();
        collection.AppendLine("[");
        string indent = baseIndent + "  ";
        switch (dataType.SupportedDataType)
        {
          case SupportedDataType.ListBoolean:
            collection.Append(indent).AppendLine("true,").Append(indent).AppendLine("false");
            break;
          case SupportedDataType.ListDateTime:
            // Two sample dates are written: the first is shifted earlier by the given minute
            // offset and the second is the current time.
            collection.Append(indent).AppendFormat("\"" + GetCurrentDateTimeAsString(-1808) + "\"").AppendLine(",").Append(indent).AppendFormat("\"" + GetCurrentDateTimeAsString() + "\"").AppendLine();
            break;
          case SupportedDataType.ListDouble:
          case SupportedDataType.ListSingle:
          case SupportedDataType.ListDecimal:
          case SupportedDataType.ListInt32:
          case SupportedDataType.ListInt64:
            collection.Append(indent).AppendLine("0,").Append(indent).AppendLine("1");
            break;
          case SupportedDataType.ListString:
            collection.Append(indent).AppendLine("\"\",").Append(indent).AppendLine("\"\"");
            break;
          case SupportedDataType.ListUsedDefined:
            // The element type is looked up by name among the web service's custom data types;
            // when the lookup yields null, the array is left empty.
            CustomDataTypeInfo descriptor = package.WebService.CustomDataTypes[dataType.Name];
            if (descriptor != null)
            {
              // Two sample objects are emitted, separated by a comma and a line break, with none
              // after the last.
              int dataRowsCount = 2;
              for (int index = 0; index < dataRowsCount; index++)
              {
                // The custom type's property descriptors are converted so their data type names
                // resolve through DataTypeHelper before the recursive call.
                collection.Append(WebServiceOperationTestDialog.CreateJsonForUserDefinedDataType(package, descriptor.PropertyDescriptors.Select(pd => new DataTypePropertyDescriptor { Name = pd.Name, DataType = DataTypeHelper.GetDataType(pd.DataType) }).ToArray(), indent));
                if (index < dataRowsCount - 1)
                {
                  collection.AppendLine(",");
                }
              }

              collection.AppendLine();
            }

            break;
          case SupportedDataType.Unsupported:
            throw new ArgumentException("'" + dataType.Name + "' seems to be unsupported.");
          default:
            throw new ArgumentException("'" + dataType.Name + "' seems not to be a collection.");
        }

        // A top-level array (addSpecialIndent false) closes with a bare "]"; a nested one indents
        // the bracket to baseIndent so it lines up under its key's line.
        if (!addSpecialIndent)
        {
          collection.Append("]");
        }
        else
        {
          collection.Append(baseIndent).Append("]");
        }

        return collection.ToString();
      }

      // Scalars get fixed samples: false, the current UTC time as a quoted string, 0 for every
      // numeric type, or an empty quoted string.
      switch (dataType.SupportedDataType)
      {
        case SupportedDataType.Boolean:
          return "false";
        case SupportedDataType.DateTime:
          return "\"" + GetCurrentDateTimeAsString() + "\"";
        case SupportedDataType.Double:
        case SupportedDataType.Single:
        case SupportedDataType.Int32:
        case SupportedDataType.Int64:
        case SupportedDataType.Decimal:
          return "0";
        case SupportedDataType.String:
          return "\"\"";
        case SupportedDataType.UserDefined:
          CustomDataTypeInfo propertyDescriptor = package.WebService.CustomDataTypes[dataType.Name];
          if (propertyDescriptor != null)
          {
            // TrimStart removes the brace's leading indent so the object opens on the same line as
            // its "key": text, while the inner lines keep baseIndent.
            return WebServiceOperationTestDialog.CreateJsonForUserDefinedDataType(package, propertyDescriptor.PropertyDescriptors.Select(pd => new DataTypePropertyDescriptor { Name = pd.Name, DataType = DataTypeHelper.GetDataType(pd.DataType) }).ToArray(), baseIndent).TrimStart();
          }

          break;
        case SupportedDataType.Unsupported:
          throw new ArgumentException("'" + dataType.Name + "' seems to be unsupported.");
        default:
          throw new ArgumentException("'" + dataType.Name + "' seems to be a collection.");
      }

      // Reached only when a user-defined type is not found, in which case the caller inserts empty
      // text as the value.
      return string.Empty;
    }

    /// <summary>
    /// Determines whether the specified string is valid JSON or not.
    /// </summary>
    /// <param name="strInput">The string input to be checked.</param>
    /// <param name="errorMessage">The error message.</param>
    /// <param name="lineNumber">The line number.</param>
    private static bool IsValidJson(string strInput, out string errorMessage, out int lineNumber)
    {
      errorMessage = null;
      lineNumber = -1;
      // Empty input counts as valid, and nothing is selected.
      if (strInput.IsNullOrEmpty())
      {
        return true;
      }

      strInput = strInput.Trim();
      // Only text wrapped in braces or brackets is parsed; anything else, including a bare scalar,
      // fails without parsing and keeps lineNumber at -1.
      if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || (strInput.StartsWith("[") && strInput.EndsWith("]")))
      {
        try
        {
          // A JsonReaderException supplies the message and the 1-based line number; other
          // exception types are not caught here.
          JToken.Parse(strInput);
        }
        catch (JsonReaderException ex)
        {
          errorMessage = ex.Message;
          lineNumber = ex.LineNumber;
        }
      }
      else
      {
        errorMessage = "Missing either an opening or a closing bracket.";
        return false;
      }

      return errorMessage == null;
    }

    /// <summary>
    /// Selects and focuses a specific text line of a textbox.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="lineNumber">The line number.</param>
    private void SelectTextlineByIndex(TextBox sender, int lineNumber)
    {
      if (sender.Text.IsNullOrWhiteSpace())
      {
        return;
      }

      try
      {
        // Converts the parser's 1-based line number into a 0-based line index, mapping 0 and 1 to
        // 0.
        int index = lineNumber > 1 ? lineNumber - 1 : 0;
        // For lines after the first, the newline that precedes the target line is located; when it
        // is not found, the last newline in the text is used instead.
        int newLineIndex = lineNumber > 1 ? sender.Text.NthIndexOf(Environment.NewLine, index == 0 ? 1 : index) : 0;
        if (newLineIndex == -1)
        {
          newLineIndex = sender.Text.LastIndexOf(Environment.NewLine);
        }

        // An empty line still gets a selection length of 1 so that something is visibly
        // highlighted.
        int lineLength = sender.GetLineLength(index);
        if (lineLength == 0)
        {
          lineLength = 1;
        }

        // For lines after the first, the selection begins just past the newline found above; the
        // first line always starts at 0.
        sender.SelectionStart = lineNumber > 1 ? newLineIndex + Environment.NewLine.Length : 0;
        sender.SelectionLength = lineLength;
        sender.ScrollToLine(index);
        sender.Focus();
        // Besides being selected and scrolled into view, the offending line is copied to the
        // clipboard.
        Clipboard.SetText(sender.SelectedText);
      }
      catch
      {
        // ignored
      }
    }
  }
}
