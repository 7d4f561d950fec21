/*
 * Keeps a most-recently-used list of files and persists it as XML in the user's roaming
 * application data folder. RecentFile writes and reads one element with Name and Path attributes.
 * RecentFileList is an observable collection that serializes and parses a RecentFileList root of
 * those elements, capped at Length entries. RecentFileListManager owns the list: Add moves or
 * inserts an existing file at the front, and Remove drops it by path. Load and Save move the whole
 * list to and from a fixed file, logging failures instead of throwing.
 */
using BCSConnector.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;

namespace BCSConnector
{
    [DebuggerDisplay("Name = {Name}, Path = {Path}")]
    public class RecentFile
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("RecentFile");
            writer.WriteAttributeString("Name", this.Name);
            writer.WriteAttributeString("Path", this.Path);
            writer.WriteEndElement();
        }

        public static RecentFile CreateFromXml(XmlNode node)
        {
            return new RecentFile()
            {
                Name = XmlHelper.GetXmlAttributeValue(node, "Name", string.Empty),
                Path = XmlHelper.GetXmlAttributeValue(node, "Path", string.Empty)
            };
        }
    }

    public class RecentFileList : ObservableCollection<RecentFile>
    {
        /// <summary>
        /// The cap is applied only when writing or reading XML; Add does not trim the in-memory
        /// list, so it may hold more than this until saved and reloaded.
        /// </summary>
        public const int Length = 10;

        public string ToXml()
        {
            StringWriter stringWriter = new StringWriter();

            XmlTextWriter writer = new XmlTextWriter(stringWriter)
            {
                Formatting = Formatting.Indented
            };

            this.ToXml(writer);

            return stringWriter.ToString();
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("RecentFileList");

            int count = RecentFileList.Length;
            foreach (RecentFile recentFile in this)
            {
                // The test runs before the decrement: with Length 10, items one to ten see counts
                // 10 down to 1 and are written, and the eleventh sees 0 and stops the loop.
                if (count-- <= 0)
                {
                    break;
                }

                recentFile.ToXml(writer);
            }

            writer.WriteEndElement();
        }

        public static RecentFileList CreateFromXml(string xml)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the file are not fetched.
            document.XmlResolver = null;
            document.LoadXml(xml);

            XmlElement documentElement = document.DocumentElement;

            var recentFileList = new RecentFileList();

            int count = RecentFileList.Length;
            foreach (XmlNode node in documentElement.SelectNodes("RecentFile"))
            {
                // Counts every node read, not every entry kept: if 3 of the first 10 nodes lack a
                // Path, only 7 entries load and later nodes are ignored.
                if (count-- <= 0)
                {
                    break;
                }

                var recentFile = RecentFile.CreateFromXml(node);

                if (!string.IsNullOrEmpty(recentFile.Path))
                {
                    recentFileList.Add(recentFile);
                }
            }

            return recentFileList;
        }
    }

    public class RecentFileListManager
    {
        public RecentFileList List { get; set; }

        public string Folder { get; set; }

        public string FilePath { get; set; }

        public RecentFileListManager()
        {
            this.List = new RecentFileList();

            this.Folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                @"ERPConnect Services\BCS Connector\");

            this.FilePath = Path.Combine(Folder, "RecentFileList.xml");
        }

        public void Add(string name, string path)
        {
            if (File.Exists(path))
            {
                // Paths match by exact, case-sensitive string comparison, so the same file written
                // with different casing gets a second entry.
                RecentFile recentFile = this.List.FirstOrDefault(i => i.Path == path);
                if (recentFile != null)
                {
                    this.List.Remove(recentFile);
                }

                recentFile = new RecentFile()
                {
                    Name = name ?? string.Empty,
                    Path = path
                };

                if (!string.IsNullOrEmpty(recentFile.Path))
                {
                    // Newest first, so index 0 is the most recent and the oldest entries past
                    // Length are dropped when saved.
                    this.List.Insert(0, recentFile);
                }
            }
        }

        public void Remove(string path)
        {
            RecentFile recentFile = this.List.FirstOrDefault(i => i.Path == path);
            if (recentFile != null)
            {
                this.List.Remove(recentFile);
            }
        }

        public void Load()
        {
            try
            {
                if (File.Exists(this.FilePath))
                {
                    string xml = File.ReadAllText(this.FilePath);
                    if (!string.IsNullOrEmpty(xml))
                    {
                        // Replaces the List instance rather than filling it, so anything bound to
                        // the previous collection keeps the old one; a missing or empty file
                        // leaves List as it was.
                        this.List = RecentFileList.CreateFromXml(xml);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        public void Save()
        {
            try
            {
                if (!Directory.Exists(this.Folder))
                {
                    Directory.CreateDirectory(this.Folder);
                }

                // FilePath from the constructor is already rooted, and Path.Combine returns a
                // rooted second argument unchanged, so this writes to FilePath.
                string filePath = Path.Combine(this.Folder, this.FilePath);
                string xml = this.List.ToXml();

                File.WriteAllText(filePath, xml);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
    }
}
