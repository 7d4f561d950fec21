/*
 * Holds request and response data types in one collection and exposes two filtered views split by
 * ClassType; each enumeration re-runs the filter over the items currently held.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Collections.ObjectModel;
using WebServiceDesigner.Core;

namespace WebServiceDesigner.DataModels
{
    internal class RequestResponseDataTypeCollection: Collection<RequestResponseDataType>
    {
        public IEnumerable<RequestResponseDataType> RequestDataTypes { get { return this.Where(t => t.ClassType == RequestResponseDataTypeClasses.Request); } }
        public IEnumerable<RequestResponseDataType> ResponseDataTypes { get { return this.Where(t => t.ClassType == RequestResponseDataTypeClasses.Response); } }
    }



}
