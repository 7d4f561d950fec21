/*
 * A fixed list of five LCID and language-name pairs, built in the constructor, with lookups that
 * compare LCID strings exactly. Callers can shrink the list with RemoveByLCID, and later lookups
 * see the change.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace BCSConnector.Core
{
    [DebuggerDisplay(@"LCID = {LCID}, Name = {Name}")]
    public class Language
    {
        public string LCID { get; set; }
        public string Name { get; set; }
    }

    public class LanguageList : List<Language>
    {
        public LanguageList()
            : base()
        {
            this.Add(new Language() { LCID = "1036", Name = "French" });
            this.Add(new Language() { LCID = "1031", Name = "German" });
            this.Add(new Language() { LCID = "1040", Name = "Italian" });
            this.Add(new Language() { LCID = "3082", Name = "Spanish" });
            this.Add(new Language() { LCID = "1055", Name = "Turkish" });
        }

        public bool ContainsLCID(string lcid)
        {
            // An exact, case-sensitive string comparison, so "1036" matches but " 1036" does not.
            return this.FirstOrDefault((l) => l.LCID == lcid) != null;
        }

        public string GetNameByLCID(string lcid)
        {
            // A null or blank LCID gives null, while a well-formed but unknown LCID gives an empty
            // string. For example, "1033" returns "".
            if (string.IsNullOrWhiteSpace(lcid))
            {
                return null;
            }

            var language = this.FirstOrDefault((l) => l.LCID == lcid);
            if (language != null)
            {
                return language.Name;
            }

            return string.Empty;
        }

        public void RemoveByLCID(string lcid)
        {
            // Only the first matching entry is removed, and an unknown LCID leaves the list
            // unchanged.
            var language = this.FirstOrDefault((l) => l.LCID == lcid);
            if (language != null)
            {
                this.Remove(language);
            }
        }
    }
}
