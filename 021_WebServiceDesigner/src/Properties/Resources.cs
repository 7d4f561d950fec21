/*
 * Each icon property loads a new Bitmap from the PNG embedded under
 * "WebServiceDesigner.Resources.Images." every time it is read, so two reads give two separate
 * objects.
 */
namespace WebServiceDesigner.Properties {
    using System;
    using System.Drawing;
    
    
    /// <summary>
    ///   The activity icons. The images under Resources/Images are blank placeholders.
    /// </summary>
    internal class Resources {
        
        internal Resources() {
        }
        
        /// <summary>
        /// GetManifestResourceStream returns null when no resource has that name, and the Bitmap
        /// constructor then throws, so a misspelled name fails on first use.
        /// </summary>
        private static Bitmap GetBitmap(string name) {
            // The stream stays open for the bitmap's lifetime, as GDI+ requires.
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("WebServiceDesigner.Resources.Images." + name + ".png"));
        }
        
        /// <summary>
        /// For example, AddItem reads the resource
        /// "WebServiceDesigner.Resources.Images.AddItem.png".
        /// </summary>
        internal static Bitmap AddItem {
            get {
                return GetBitmap("AddItem");
            }
        }
        
        internal static Bitmap Assignment {
            get {
                return GetBitmap("Assignment");
            }
        }
        
        internal static Bitmap Code {
            get {
                return GetBitmap("Code");
            }
        }
        
        internal static Bitmap Condition {
            get {
                return GetBitmap("Condition");
            }
        }
        
        internal static Bitmap DoWhile {
            get {
                return GetBitmap("DoWhile");
            }
        }
        
        internal static Bitmap ForEach {
            get {
                return GetBitmap("ForEach");
            }
        }
        
        internal static Bitmap Function {
            get {
                return GetBitmap("Function");
            }
        }
        
        internal static Bitmap Switch {
            get {
                return GetBitmap("Switch");
            }
        }
        
        internal static Bitmap Table {
            get {
                return GetBitmap("Table");
            }
        }
    }
}
