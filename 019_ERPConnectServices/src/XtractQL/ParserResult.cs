using System.Collections;

namespace ERPConnectServices.XtractQL
{
    /// <summary>
    /// ParserResult holds the commands found by the parser
    /// </summary>
    class ParserResult
    {
        /// <summary>
        /// Untyped list; starts empty and is never null after construction.
        /// </summary>
        public ArrayList Commands;

        public ParserResult()
        {
            this.Commands = new ArrayList();
        }
    }
}
