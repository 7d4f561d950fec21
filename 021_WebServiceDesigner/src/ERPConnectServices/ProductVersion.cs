using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Represents a version defintion for a specific build including the time of the build.
    /// </summary>
    internal class ProductVersion
    {
        /// <summary>
        /// If the there is a version change (performance changes etc.) increase the Minor version. 
        /// A change in the Major version after a build is not allowed and will point to an error of the build system!
        /// </summary>
        public Int32 MajorVersion { get; protected set; }
        /// <summary>
        /// If there is a minor change (bugfix/test etc.) increase one minor version.
        /// </summary>
        public Int32 MinorVersion { get; protected set; }
        /// <summary>
        /// 0:&lt; Only for testing purpose.
        /// </summary>
        public int Revision { get; protected set; }

        /// <summary>
        /// Sets the release type for this version.
        /// </summary>
        public String PrioritySymbol { get; protected set; }
        /// <summary>
        /// This property holds the release date for the version.
        /// </summary>
        public DateTime ReleaseDate { get; protected set; }
        /// <summary>
        /// This property holds the name for the subcomponent the improvement/bugfix is applied to.
        /// </summary>
        public String SubcomponentName { get; protected set; }
        /// <summary>
        /// Holds a description for the version (very usefull if you need to do a lot fixes per day).
        /// </summary>
        public String Description { get; protected set; }
        /// <summary>
        /// Retrieves a string in the form [MajorVersion.MinorVersion.Revision [ReleaseSymbol]] e.g 2.4.0 [BFX]
        /// </summary>
        public String Version
        {
            get
            {
                // A null PrioritySymbol is formatted as empty text, giving for example "2.4.0 []".
                return String.Format("{0}.{1}.{2} [{3}]", MajorVersion, MinorVersion, Revision, PrioritySymbol);
            }
        }
        /// <summary>
        /// Retrieves the date and time when the version has been released.
        /// </summary>
        public String Release
        {
            get
            {
                // The output follows the current culture's short date pattern, so the same record
                // reads differently on different machines.
                return ReleaseDate.ToShortDateString();
            }
        }

        /// <summary>
        /// Generates an informative message stating the version, release date and revision.
        /// </summary>
        public String Message
        {
            get
            {
                // Example: 3.1.2, symbol "HFX", subcomponent "Parser" and description "Text" give
                // "3.1.2 [HFX, <short date>] Parser: Text". Null parts show as empty text.
                return String.Format("{0}.{1}.{2} [{3}, {4}] {5}: {6}", MajorVersion, MinorVersion, Revision, PrioritySymbol, Release, SubcomponentName, Description);
            }
        }

        /// <summary>
        /// Standard constructor for a build definition.
        /// </summary>
        /// <param name="majorVersion">Holds the version of the product: Increase by 1 if (performance changes etc.).</param>
        /// <param name="minorVersion">If there is a minor change (bugfix/test etc.) increase the minor version.</param>
        /// <param name="revision">1:&lt; If this is used it may indicate that this is just a test release.</param>
        /// <param name="prioritySymbol">Defines the release type for this version.</param>
        /// <param name="releaseDate">Holds the release date for the version.</param>
        /// <param name="subcomponentName">Defines the name for the subcomponent the improvement/bugfix is applied to.</param>
        /// <param name="description">Holds a description for the version (very usefull if you need to do a lot fixes per day).</param>
        public ProductVersion(int majorVersion, int minorVersion, int revision, String prioritySymbol, DateTime releaseDate, String subcomponentName, String description)
        {
            // Setters are protected, so after construction only derived classes can change these
            // values. No argument is checked, and null strings and negative numbers are stored as
            // given.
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
