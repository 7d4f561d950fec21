/*
 * Supports the dialog that edits a field's localized display names and, through the second
 * constructor, its format type and title flag. The first constructor works on the Clone result of
 * the given collection, or on a new empty one, and ties the delete command to the current
 * selection. The second constructor also builds the format choices from the field's .NET type and
 * checks the incoming format type against them. Add and Delete change the working collection, and
 * Validate checks it as a whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BCSConnector.Core;
using BCSConnector.Helper;
using BCSConnector.Objects;

namespace BCSConnector.ViewModels
{
    internal class LocalizationDialogViewModel : ViewModelBase
    {
        #region Commands
        public System.Windows.Input.ICommand DeleteLocalizedDisplayNameCommand { get; private set; }
        #endregion

        #region Event handlers
        public System.EventHandler DeleteLocalizedDisplayNameCommandExecuted;
        #endregion

        #region Properties
        public LocalizedDisplayNameInfoCollection LocalizedDisplayNames { get; set; }
        public LocalizedDisplayNameInfo LocalizedDisplayName { get; set; }
        /// <summary>
        /// Set to false when the field type offers only "No formatting".
        /// </summary>
        public bool FormatTypeEnabled { get; set; }
        public bool SetAsTitle { get; set; }
        /// <summary>
        /// Holds a FormatType value code, not its caption; "-" means no formatting.
        /// </summary>
        public string FormatType { get; set; }
        public FormatTypeList FormatTypes { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor 1
        /// </summary>
        public LocalizationDialogViewModel(LocalizedDisplayNameInfoCollection localizedDisplayNames)
        {
            // A null argument starts an empty collection, so the other members never see null
            // here.
            if (localizedDisplayNames == null)
            {
                this.LocalizedDisplayNames = new LocalizedDisplayNameInfoCollection();
            }
            else
            {
                this.LocalizedDisplayNames = (LocalizedDisplayNameInfoCollection)localizedDisplayNames.Clone();
            }

            this.LocalizedDisplayName = null;

            this.DeleteLocalizedDisplayNameCommand = new RelayCommand(p =>
            {
                this.RaiseEventHandler(this.DeleteLocalizedDisplayNameCommandExecuted);
            },
            c =>
            {
                // Delete is enabled only while a display name is selected.
                return (this.LocalizedDisplayName != null);
            });
        }

        /// <summary>
        /// Constructor 2
        /// </summary>
        public LocalizationDialogViewModel(LocalizedDisplayNameInfoCollection localizedDisplayNames, string fieldTypeName, string formatType, bool setAsTitle)
            : this(localizedDisplayNames)
        {
            // Only string and decimal fields get formatting options; every other type gets "No
            // formatting" alone.
            Type fieldType = TypeHelper.GetDotNetType(fieldTypeName);

            if (fieldType == typeof(string))
            {
                // Each caption shows the current date or time in one standard format of the
                // current culture as a live example.
                DateTime now = DateTime.Now;

                this.FormatTypes = new FormatTypeList
                {
                    new FormatType("No formatting", "-"),
                    new FormatType(string.Format("Format as date ({0})", now.ToString("d")), "DTFd"),
                    new FormatType(string.Format("Format as date ({0})", now.ToString("D")), "DTFD"),
                    new FormatType(string.Format("Format as date ({0})", now.ToString("Y")), "DTFY"),
                    new FormatType(string.Format("Format as time ({0})", now.ToString("t")), "DTFt"),
                    new FormatType(string.Format("Format as time ({0})", now.ToString("T")), "DTFT"),
                    new FormatType(@"Format as number and remove leading zeros", "NRLZ")
                };
                this.FormatTypeEnabled = true;
            }
            else if (fieldType == typeof(decimal))
            {
                // The arguments (lo 123456, mid 0, hi 0, negative, scale 2) give -1234.56, which
                // the "N" format shows as "-1,234.56" under an en-US culture.
                decimal d = new decimal(123456, 0, 0, true, 2);

                this.FormatTypes = new FormatTypeList
                {
                    new FormatType("No formatting", "-"),
                    new FormatType(string.Format("Format as string ({0})", d.ToString("N")), "DCFN")
                };
                this.FormatTypeEnabled = true;
            }
            else
            {
                this.FormatTypes = new FormatTypeList { new FormatType("No formatting", "-") };
                this.FormatTypeEnabled = false;
            }

            // A blank input becomes "-", and so does a code not offered for this field type; for
            // example, a decimal field given a date code ends up unformatted.
            this.FormatType = (String.IsNullOrWhiteSpace(formatType) ? "-" : formatType);
            if (!this.FormatTypes.Exists(ft => ft.Value == this.FormatType))
            {
                this.FormatType = "-";
            }

            this.SetAsTitle = setAsTitle;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Adds an entry with an empty display name, so Validate fails until it is filled in. A
        /// null lcid is stored as empty.
        /// </summary>
        public LocalizedDisplayNameInfo Add(string lcid)
        {
            LocalizedDisplayNameInfo ldni = new LocalizedDisplayNameInfo
            {
                LCID = lcid ?? string.Empty,
                DisplayName = string.Empty
            };

            this.LocalizedDisplayNames.Add(ldni);
            return ldni;
        }

        public void Delete(LocalizedDisplayNameInfo ldni)
        {
            this.LocalizedDisplayNames.Remove(ldni);
        }

        /// <summary>
        /// Runs three checks, and the first failure wins: a blank display name, then a duplicate
        /// LCID, then a blank or unknown LCID. Each Any lambda writes the language name of the item
        /// it is examining into language. Because Any stops at the first match, language then names
        /// the offending item in the message.
        /// </summary>
        public bool Validate(out string message)
        {
            message = null;
            List<string> lcids = new List<string>();
            string language = string.Empty;
            LanguageList languages = new LanguageList();

            if (this.LocalizedDisplayNames.Any(ldni => { language = languages.GetNameByLCID(ldni.LCID); return string.IsNullOrWhiteSpace(ldni.DisplayName); }))
            {
                message = string.Format("Display name for language '{0}' must be defined.", language);
            }
            else if (this.LocalizedDisplayNames.Any(ldni =>
            { 
                language = languages.GetNameByLCID(ldni.LCID);
                // lcids collects the LCIDs seen so far, and the second occurrence of any LCID ends
                // the search; items "1033", "1031", "1033" stop at the third.
                if (lcids.Contains(ldni.LCID))
                {
                    return true;
                }
                lcids.Add(ldni.LCID);
                return false;
            }))
            {
                message = string.Format("Language '{0}' is defined more than once.", language);
            }
            else if (this.LocalizedDisplayNames.Any(ldni => string.IsNullOrWhiteSpace(ldni.LCID) || string.IsNullOrWhiteSpace(languages.GetNameByLCID(ldni.LCID))))
            {
                message = "Language is not valid for at least one item.";
            }
            return message == null;
        }
        #endregion
    }
}
