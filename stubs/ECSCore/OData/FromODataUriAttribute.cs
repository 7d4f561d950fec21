// Stands in for ASP.NET Web API OData v3's FromODataUriAttribute: binds an action parameter to the
// OData literal of the same name in the URL, e.g. the key of Airlines('AA'), as the value AA.
using System.Globalization;
using System.Web.Http.Controllers;
using System.Web.Http.ModelBinding;
using System.Web.Http.ValueProviders;

namespace System.Web.Http.OData
{
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class FromODataUriAttribute : ModelBinderAttribute
    {
        public FromODataUriAttribute()
            : base(typeof(LiteralBinder))
        {
        }

        internal sealed class LiteralBinder : IModelBinder
        {
            public bool BindModel(HttpActionContext actionContext, ModelBindingContext bindingContext)
            {
                ValueProviderResult value = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);
                if (value == null || value.AttemptedValue == null)
                    return false;
                // A string literal is quoted, and a quote inside it is doubled.
                string text = value.AttemptedValue;
                if (text.Length > 1 && text[0] == '\'' && text[text.Length - 1] == '\'')
                    text = text.Substring(1, text.Length - 2).Replace("''", "'");
                bindingContext.Model = Convert.ChangeType(text, Nullable.GetUnderlyingType(bindingContext.ModelType) ?? bindingContext.ModelType, CultureInfo.InvariantCulture);
                return true;
            }
        }
    }
}
