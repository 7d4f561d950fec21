/*
 * Holds an MDX query text and its Into target. Both start as empty strings rather than null.
 */
using System.Linq.Expressions;

namespace ERPConnectServices.XtractQL
{
    class MDX
    {
        string _query;
        public string Query { get { return _query; } set { _query = value; } }
        string _into;
        public string Into { get { return _into; } set { _into = value; } }
        public MDX()
        {
            Query = string.Empty;
            Into = string.Empty;
        }
    }
}
