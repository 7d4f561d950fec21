/*
 * Maps the metadata model's method instance types one to one onto the connector's MethodTypes for
 * Finder, SpecificFinder, Creator, Updater and Deleter.
 */
using BCSConnector.Objects;
using Microsoft.BusinessData.MetadataModel;
using System;

namespace BCSConnector.Helper
{
    internal class MethodHelper
    {
        /// <summary>
        /// Converts method instance type to method types.
        /// </summary>
        /// <param name="methodType">Type of the method.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">methodType</exception>
        public static MethodTypes ConvertToMethodTypes(MethodInstanceType methodType)
        {
            // Each supported case returns the connector member of the same name.
            switch (methodType)
            {
                case MethodInstanceType.Finder:
                    return MethodTypes.Finder;
                case MethodInstanceType.SpecificFinder:
                    return MethodTypes.SpecificFinder;
                case MethodInstanceType.Creator:
                    return MethodTypes.Creator;
                case MethodInstanceType.Updater:
                    return MethodTypes.Updater;
                case MethodInstanceType.Deleter:
                    return MethodTypes.Deleter;
                default:
                    // Any other instance type is rejected, with its name included in the exception
                    // message.
                    throw new ArgumentOutOfRangeException("methodType", String.Format("Method type '{0}' is not supported", methodType.ToString()));
            }
        }
    }
}
