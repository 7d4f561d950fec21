/*
 * Plain holder for an activity's type, title and bitmap icon; the debugger display shows the type
 * and the title.
 */
using System;
using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace WebServiceDesigner.Core
{
    [DebuggerDisplay("Type = {Type}, Title = {Title}")]
    internal class ActivityItem
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public BitmapSource Icon { get; set; }
    }
}
