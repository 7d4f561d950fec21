// Stands in for ASP.NET Web API OData v3's controller base (System.Web.Http.OData.ODataController):
// the results of a write that the generated OData controllers return, Created(entity) and
// Updated(entity).
using System.Net;

namespace System.Web.Http.OData
{
    public abstract class ODataController : ApiController
    {
        /// <summary>201 Created with the new entity as the body.</summary>
        protected virtual IHttpActionResult Created<TEntity>(TEntity entity)
        {
            return Content(HttpStatusCode.Created, entity);
        }

        /// <summary>204 No Content: the entity was written and the client has it already.</summary>
        protected virtual IHttpActionResult Updated<TEntity>(TEntity entity)
        {
            return StatusCode(HttpStatusCode.NoContent);
        }
    }
}
