/*
 * Packs a directory into a cabinet file, rejecting null or whitespace paths before anything is
 * written.
 */
using Microsoft.Deployment.Compression;
using Microsoft.Deployment.Compression.Cab;
using System.Linq;

namespace WebServiceDesigner.Helpers
{
    class CabFileHelper
    {
        public static void Create(string cabFilePath, string sourceDirectory)
        {
            cabFilePath.ThrowIfNullOrWhiteSpace("cabFilePath");
            sourceDirectory.ThrowIfNullOrWhiteSpace("sourceDirectory");

            var cabInfo = new CabInfo(cabFilePath);
            // Subdirectories are included, compression is minimal, and no progress handler is
            // passed.
            cabInfo.Pack(sourceDirectory, true, CompressionLevel.Min, null);
        }
    }
}
