using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Contains product version information.
    /// </summary>
    internal class ProductVersion
    {
        /// <summary>
        /// Gets the major version.
        /// </summary>
        public int MajorVersion { get; protected set; }

        /// <summary>
        /// Gets the minor version.
        /// </summary>
        public int MinorVersion { get; protected set; }

        /// <summary>
        /// Gets the revision number.
        /// </summary>
        public int Revision { get; protected set; }

        /// <summary>
        /// Gets the priority symbol.
        /// </summary>
        public string PrioritySymbol { get; protected set; }

        /// <summary>
        /// Gets the release date.
        /// </summary>
        public DateTime ReleaseDate { get; protected set; }

        /// <summary>
        /// Gets the subcomponent name.
        /// </summary>
        public string SubcomponentName { get; protected set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get; protected set; }

        /// <summary>
        /// Gets the product version in the format MAJOR.MINOR.REVISION [PRIORITYSYMBOL].
        /// </summary>
        public string Version
        {
            get
            {
                // Null strings render as empty in interpolation, so a null symbol gives "4.2.17
                // []" rather than throwing.
                return $"{MajorVersion}.{MinorVersion}.{Revision} [{PrioritySymbol}]";
            }
        }

        /// <summary>
        /// Gets the release date as a string.
        /// </summary>
        public string Release
        {
            get
            {
                // ToShortDateString uses the current thread culture, so this text, and the Message
                // built from it, can differ between machines for the same date.
                return ReleaseDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Gets the compound string built out of all fields of this instance.
        /// </summary>
        public string Message
        {
            get
            {
                // This repeats the Version format instead of reusing it, so a change to Version
                // does not reach here. The date goes inside the brackets, for example "4.2.17 [!,
                // 3/5/2021] Designer: Fixed crash".
                return $"{MajorVersion}.{MinorVersion}.{Revision} [{PrioritySymbol}, {Release}] {SubcomponentName}: {Description}";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductVersion"/> class using the specified values.
        /// </summary>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="revision">The revision number.</param>
        /// <param name="prioritySymbol">The priority symbol.</param>
        /// <param name="releaseDate">The release date.</param>
        /// <param name="subcomponentName">The name of the subcomponent being updated or fixed.</param>
        /// <param name="description">A description of the change.</param>
        public ProductVersion(
          int majorVersion,
          int minorVersion,
          int revision,
          string prioritySymbol,
          DateTime releaseDate,
          string subcomponentName,
          string description)
        {
            // Values are stored without checks, so negative numbers and null strings are kept as
            // given. Only this class and subclasses can change them later.
            MajorVersion = majorVersion;
            MinorVersion = minorVersion;
            Revision = revision;
            PrioritySymbol = prioritySymbol;
            ReleaseDate = releaseDate;
            SubcomponentName = subcomponentName;
            Description = description;
        }
    }
}
