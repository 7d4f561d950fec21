// Stands in for ASP.NET Web API OData v3's EnableQueryAttribute: applies the query options $skip and
// $top of the request to the IQueryable an action returns, and answers a SingleResult with its one
// entity (404 Not Found when there is none).
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Web.Http.Filters;

namespace System.Web.Http.OData
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class EnableQueryAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            var response = actionExecutedContext.Response;
            var content = response == null || !response.IsSuccessStatusCode ? null : response.Content as ObjectContent;
            if (content == null)
                return;
            var single = content.Value as SingleResult;
            var query = single != null ? single.Queryable : content.Value as IQueryable;
            if (query == null)
                return;
            var options = actionExecutedContext.Request.GetQueryNameValuePairs().ToList();
            // Only $skip and $top are applied; the public attribute also applies $filter, $orderby
            // and the other query options.
            foreach (string option in new[] { "$skip", "$top" })
            {
                string value = options.Where(o => o.Key == option).Select(o => o.Value).LastOrDefault();
                if (value != null)
                    query = query.Provider.CreateQuery(Expression.Call(typeof(Queryable), option == "$skip" ? "Skip" : "Take", new[] { query.ElementType }, query.Expression, Expression.Constant(int.Parse(value))));
            }
            if (single == null)
            {
                content.Value = query;
                return;
            }
            // Several entities give the first one here; the public attribute answers an error.
            var entity = query.Cast<object>().FirstOrDefault();
            actionExecutedContext.Response = entity == null
                ? actionExecutedContext.Request.CreateResponse(HttpStatusCode.NotFound)
                : new HttpResponseMessage(response.StatusCode) { RequestMessage = actionExecutedContext.Request, Content = new ObjectContent(query.ElementType, entity, content.Formatter, content.Headers.ContentType) };
        }
    }
}
