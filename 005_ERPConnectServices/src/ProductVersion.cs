/*
 * ProductVersion.cs
 * 
 * This code represents a release note's version including the release date and descriptional details.
 */
using System;

namespace ERPConnectServices
{
    /// <summary>
    /// Holds one release-note entry: its version numbers, priority symbol, release date,
    /// subcomponent and description, all set by the constructor. Version, Release and Message
    /// rebuild their display text from these fields on every read.
    /// </summary>
    internal class ProductVersion
    {
        /// <summary>
        /// Protected setters let derived classes change values after construction; other code can
        /// only read them.
        /// </summary>
        public int MajorVersion { get; protected set; }
        public int MinorVersion { get; protected set; }
        public int Revision { get; protected set; }
        public string PrioritySymbol { get; protected set; }
        public DateTime ReleaseDate { get; protected set; }
        public string SubcomponentName { get; protected set; }
        public string Description { get; protected set; }

        public string Version
        {
            // Example: 2, 1, 5 with symbol "A" gives "2.1.5 [A]".
            get { return string.Format("{0}.{1}.{2} [{3}]", MajorVersion, MinorVersion, Revision, PrioritySymbol); }
        }

        public string Release
        {
            // ToShortDateString follows the current culture, so the same date can print
            // differently on different machines.
            get { return ReleaseDate.ToShortDateString(); }
        }

        public string Message
        {
            // Uses Release, so the date here follows the same culture; a null subcomponent or
            // description prints as empty text.
            get { return string.Format("{0}.{1}.{2} [{3}, {4}] {5}: {6}", MajorVersion, MinorVersion, Revision, PrioritySymbol, Release, SubcomponentName, Description); }
        }

        /// <summary>
        /// No checks are made, so negative numbers and null strings are stored as given.
        /// </summary>
        public ProductVersion(int majorVersion, int minorVersion, int revision, string prioritySymbol, DateTime releaseDate, string subcomponentName, string description)
        {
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
