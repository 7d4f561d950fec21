/*
 * Keeps the list of opened files, most recent first, and persists it as RecentFileList.xml in the
 * user's application data folder. Add moves a reopened file to the front. Load replaces the list
 * from disk, and Save writes it, creating the folder when needed. Load and Save log failures
 * instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using WebServiceDesigner.Helpers;

namespace WebServiceDesigner
{
	public class RecentFileListManager
	{
        public RecentFileList List
        {
            get;
            set;
        }

        public string Folder
        {
            get;
            set;
        }

		public string FilePath
		{
			get;
			set;
		}

		public RecentFileListManager()
		{
            List = new RecentFileList();
            Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ERPConnect Services\WebService Designer\");
            FilePath = Path.Combine(Folder, "RecentFileList.xml");
		}

		public void Add(string name, string path)
		{
			// Paths of files that do not exist are ignored.
			if (File.Exists(path))
			{
                // Paths are compared as exact, case-sensitive strings, so differently cased
                // spellings of the same path become separate entries.
                var item = List.FirstOrDefault(i => i.Path == path);
                if (item != null)
                    List.Remove(item);

                item = new RecentFile { Name = name ?? string.Empty, Path = path };
				if (!string.IsNullOrEmpty(item.Path))
                    List.Insert(0, item);
			}
		}

		public void Remove(string path)
		{
            var item = List.FirstOrDefault(i => i.Path == path);
            if (item != null)
                List.Remove(item);
		}

		public void Load()
		{
            try
            {
                if (File.Exists(FilePath))
                {
                    string xml = File.ReadAllText(FilePath);
                    // An empty file leaves the current list unchanged, and invalid XML is logged
                    // by the catch below.
                    if (!string.IsNullOrEmpty(xml))
                        List = RecentFileList.CreateFromXml(xml);
                }
            }
            catch (Exception error)
            {
                LogHelper.Error(error);
            }
		}

		public void Save()
		{
            try
            {
                if (!Directory.Exists(Folder))
                    Directory.CreateDirectory(Folder);

                // FilePath is already rooted, so Path.Combine returns it unchanged.
                string path = Path.Combine(Folder, FilePath);
                string xml = List.ToXml();
                File.WriteAllText(path, xml);
            }
            catch (Exception error)
            {
                LogHelper.Error(error);
            }
		}
	}
}
