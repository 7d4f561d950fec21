/*
 * Plain record for one catalog entry: its file path, name, title, description, version, owning
 * PackageInfo and WebServiceTypes value. The debugger display leaves out the path, version and
 * package.
 */
using WebServiceDesigner.DataModels;
using System;
using System.Diagnostics;

namespace WebServiceDesigner.Core
{
    [DebuggerDisplay("Name = {Name}, Title = {Title}, Description = {Description}, Type = {Type}")]
    internal class CatalogItem
    {
        public string FilePath { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Version { get; set; }
        public PackageInfo Package { get; set; }
        public WebServiceTypes Type { get; set; }
    }
}
