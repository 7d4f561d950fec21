/*
 * Packs a field list into text slices of about SliceSize characters, keyed by the given name with
 * a number suffix. Each field's ToString text is appended whole, with "|" between fields inside a
 * slice, and a field is never split across slices. The first slice uses the bare name and later
 * ones add 2, 3 and so on. An empty field list produces no slices at all.
 */
using BCSConnector.Objects;
using System;
using System.Collections.Generic;
using System.Text;

namespace BCSConnector.Core
{
    internal class FieldListSplitter
    {
        public const int SliceSize = 2000;

        public Dictionary<string, string> Slices { get; private set; }

        public FieldListSplitter(string name, FieldInfoCollection fields)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }
            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            Slices = new Dictionary<string, string>();

            if (fields.Count > 0)
            {
                // we need to slice it the fields into FIELDS, FIELDS2, FIELDS3 ... FIELDSn for convert them to byte string later
                var fieldStringBuilder = new StringBuilder();

                foreach (var fieldInfo in fields)
                {
                    var fieldText = fieldInfo.ToString();

                    // The check counts the current slice plus the whole next field; when that
                    // exceeds SliceSize, the slice is closed before the field is added.
                    if (fieldStringBuilder.Length + fieldText.Length > FieldListSplitter.SliceSize)
                    {
                        // Key naming traced with name "FIELDS": with no slices yet the key is
                        // "FIELDS", with one slice it is "FIELDS2", with two it is "FIELDS3".
                        Slices.Add(name + (Slices.Count > 0 ? (Slices.Count + 1).ToString() : string.Empty), fieldStringBuilder.ToString());
                        fieldStringBuilder.Clear();
                    }

                    if (fieldStringBuilder.Length > 0)
                    {
                        fieldStringBuilder.Append(@"|");
                    }
                    fieldStringBuilder.Append(fieldText);
                }

                // The last partly filled slice is stored here, so a short list yields a single
                // slice under the bare name.
                Slices.Add(name + (Slices.Count > 0 ? (Slices.Count + 1).ToString() : string.Empty), fieldStringBuilder.ToString());
            }
        }
    }
}
