/*
 * Holds the localized display names of a metadata object as LCID and display name pairs. It can be
 * filled from a comma-separated string, where commas and equals signs inside names are escaped as
 * &tscs; and &tseq;, or from a SharePoint client MetadataObject. ToString writes the same string
 * format back. Validate reports at most one error per call, for the first failed check out of:
 * blank name, duplicate LCID, unknown language.
 */
using System;
using System.Linq;

namespace BCSConnector.Objects
{
    internal class LocalizedDisplayNameInfoCollection : InfoObjectCollection<LocalizedDisplayNameInfo>
    {
        public LocalizedDisplayNameInfo this[string lcid]
        {
            get
            {
                // Searches the items in order and returns the first whose LCID matches exactly; a
                // null or empty key, or no match, gives null.
                if (!string.IsNullOrEmpty(lcid))
                {
                    foreach (LocalizedDisplayNameInfo ldni in this)
                    {
                        if (ldni.LCID == lcid)
                        {
                            return ldni;
                        }
                    }
                }
                return null;
            }
        }

        public LocalizedDisplayNameInfoCollection() : base()
        { }

        public LocalizedDisplayNameInfoCollection(string names) : this()
        {
            if (string.IsNullOrEmpty(names))
            {
                return;
            }

            foreach (string item in names.Split(','))
            {
                // Any item that does not split into exactly two parts is dropped without notice,
                // including one with an unescaped '=' in its name.
                string[] parts = item.Split('=');
                if (parts.Length == 2)
                {
                    this.Add(
                            new LocalizedDisplayNameInfo()
                            {
                                LCID = parts[0],
                                DisplayName = parts[1].Replace("&tscs;", ",").Replace("&tseq;", "=")
                            });
                }
            }
        }

        public LocalizedDisplayNameInfoCollection(Microsoft.SharePoint.BusinessData.Administration.Client.MetadataObject mo) : this()
        {
            if (mo == null)
            {
                return;
            }

            if (mo.LocalizedDisplayNames != null)
            {
                foreach (Microsoft.SharePoint.BusinessData.Administration.Client.LocalizedName ln in mo.LocalizedDisplayNames)
                {
                    // Entries whose Lcid is zero or negative are logged and skipped, so the
                    // collection can hold fewer items than the source.
                    if (ln.Lcid > 0)
                    {
                        this.Add(
                            new LocalizedDisplayNameInfo()
                            {
                                LCID = ln.Lcid.ToString(),
                                DisplayName = ln.Value
                            });
                    }
                    else
                    {
                        Helper.LogHelper.Warning("One of the LCID value for the LocalizedDisplayNames collection is 0 for the MetadataObject with name '{0}'", mo.Name);
                    }
                }
            }
        }

        public override object Clone()
        {
            LocalizedDisplayNameInfoCollection clone = new LocalizedDisplayNameInfoCollection();
            foreach (LocalizedDisplayNameInfo ldni in this)
            {
                clone.Add(ldni.Clone() as LocalizedDisplayNameInfo);
            }
            // Items are cloned one by one, and the change flag is then copied last so the clone
            // reports the same change state as the original.
            clone.HasChangesInternal = this.HasChangesInternal;
            return clone;
        }

        public void ToXml(System.Xml.XmlTextWriter writer)
        {
            this.ToXml(writer, "localizedDisplayNames");
        }

        public void ToXml(System.Xml.XmlTextWriter writer, string rootName)
        {
            writer.WriteStartElement(rootName);
            foreach (LocalizedDisplayNameInfo ldni in this)
            {
                ldni.ToXml(writer);
            }
            writer.WriteEndElement();
        }

        public override string ToString()
        {
            System.Text.StringBuilder ret = new System.Text.StringBuilder();

            for (int i = 0; i < this.Count; i++)
            {
                if (i >0)
                {
                    ret.Append(",");
                }

                LocalizedDisplayNameInfo ldni = this[i];
                ret.AppendFormat("{0}={1}", ldni.LCID,
                    ldni.DisplayName.Replace("=", "&tseq;").Replace(",", "&tscs;"));
            }

            return ret.ToString();
        }

        public void Validate(Core.DataContext context, Core.ValidationInfoCollection messages)
        {
            System.Collections.Generic.List<string> lcids = new System.Collections.Generic.List<string>();
            string language = string.Empty;
            Core.LanguageList languageList = new Core.LanguageList();
            string extra = context.Get<string>("LocalizedDisplayNamesErrorMessageExtra");
            // A leading space is added only when the extra text is present, so it joins cleanly
            // onto the end of each message.
            extra = string.IsNullOrWhiteSpace(extra) ? string.Empty : " " + extra;

            // Any stops at the first match, so the captured language is the name of the item that
            // failed the check.
            if (this.Any(ldni => { language = languageList.GetNameByLCID(ldni.LCID); return string.IsNullOrWhiteSpace(ldni.DisplayName); }))
            {
                messages.AddError("Display name for language '{0}' must be defined{1}.", language, extra);
                return;
            }

            // The first time an LCID is seen it is recorded; the second occurrence returns true,
            // and language then names that duplicated language.
            if (this.Any(ldni => {
                language = languageList.GetNameByLCID(ldni.LCID);
                if (lcids.Contains(ldni.LCID))
                {
                    return true;
                }
                else
                {
                    lcids.Add(ldni.LCID);
                    return false;
                }
            }))
            {
                messages.AddError("Language '{0}' is defined more than once{1}.", language, extra);
                return;
            }

            // Runs only after the two checks above pass. It fails an item whose LCID is blank or
            // which LanguageList cannot map to a name.
            if (this.Any(ldni => string.IsNullOrWhiteSpace(ldni.LCID) || string.IsNullOrWhiteSpace(languageList.GetNameByLCID(ldni.LCID))))
            {
                messages.AddError("Language is not valid for at least one item{0}.", extra);
            }
        }
    }
}
