/*
 * A collection of MethodInfo objects with lookup by name, a check for a method type, deep cloning
 * and XML output under a "methods" element.
 */
using System.Xml;

namespace BCSConnector.Objects
{
    internal class MethodInfoCollection : InfoObjectCollection<MethodInfo>
    {
        /// <summary>
        /// Linear search returning the first method with this exact, case-sensitive name; an empty
        /// name or no match gives null.
        /// </summary>
        public MethodInfo this[string methodName]
        {
            get
            {
                if (!string.IsNullOrEmpty(methodName))
                {
                    foreach (MethodInfo mi in this)
                    {
                        if (mi.Name == methodName)
                        {
                            return mi;
                        }
                    }
                }
                return null;
            }
        }

        public MethodInfoCollection()
            : base()
        {
        }

        /// <summary>
        /// True as soon as any method has the given type.
        /// </summary>
        public virtual bool Contains(MethodTypes methodType)
        {
            foreach (MethodInfo mi in this)
            {
                if (mi.MethodType == methodType)
                {
                    return true;
                }
            }

            return false;
        }

        public override object Clone()
        {
            MethodInfoCollection clone = new MethodInfoCollection();
            foreach (MethodInfo mi in this)
            {
                // Each item is cloned individually, so editing the clone does not touch the
                // originals.
                clone.Add(mi.Clone() as MethodInfo);
            }
            // The clone keeps the source's dirty flag instead of starting unchanged.
            clone.HasChangesInternal = this.HasChangesInternal;
            return clone;
        }

        public void ToXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("methods");
            foreach (MethodInfo info in this)
            {
                info.ToXml(writer);
            }
            writer.WriteEndElement();
        }
    }
}
