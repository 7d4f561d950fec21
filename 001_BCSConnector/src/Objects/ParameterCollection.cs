using Microsoft.BusinessData.MetadataModel.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BCSConnector.Objects
{
    internal class ParameterCollection : Collection<Parameter>
    {
        public ParameterCollection()
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="ParameterCollection"/> class with the specified parameters.
        /// </summary>
        public ParameterCollection(IParameterCollection parameters)
        {
            // A null collection gives an empty list; otherwise every parameter is wrapped in
            // enumeration order.
            if (parameters != null)
            {
                foreach (var parameter in (IEnumerable<Microsoft.BusinessData.MetadataModel.IParameter>)parameters)
                    Add(Objects.Parameter.CreateFrom(parameter));
            }
        }
    }
}
