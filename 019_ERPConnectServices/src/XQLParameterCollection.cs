/*
 * A name-indexed parameter collection for XQL commands, built over a lazily created list of
 * XQLParameter. Every name lookup goes through IndexOf(string), a culture-aware comparison that
 * ignores case, kana type and width. Name-based get, set and remove turn its -1 for an unknown
 * name into an ArgumentOutOfRangeException through the index checks. Add requires a non-null,
 * named, unique parameter, while Insert and the setters check only the type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

namespace ERPConnectServices
{
    public sealed class XQLParameterCollection : DbParameterCollection
    {
        #region Fields

        /// <summary>
        /// Stays null until the first access through InnerList, so an unused collection allocates
        /// nothing.
        /// </summary>
        private List<XQLParameter> _items;

        #endregion Fields

        #region Properties

        private List<XQLParameter> InnerList
        {
            get
            {
                if (_items == null)
                    _items = new List<XQLParameter>();
                return _items;
            }
        }

        public override Object SyncRoot
        {
            get { return ((ICollection)InnerList).SyncRoot; }
        }

        public override Boolean IsFixedSize
        {
            get { return ((IList)InnerList).IsFixedSize; }
        }

        public override Boolean IsReadOnly
        {
            get { return ((IList)InnerList).IsReadOnly; }
        }

        public override Boolean IsSynchronized
        {
            get { return ((ICollection)InnerList).IsSynchronized; }
        }

        public XQLParameter this[string parameterName]
        {
            // An unknown name gives index -1, which the base indexer passes to GetParameter, where
            // it throws ArgumentOutOfRangeException.
            get { return (XQLParameter)this[IndexOf(parameterName)]; }
            set { this[IndexOf(parameterName)] = value; }
        }

        public override Int32 Count
        {
            get
            {
                // Reads _items directly so that counting an unused collection does not create the
                // list.
                if (_items != null)
                    return InnerList.Count;
                else
                    return 0;
            }
        }

        #endregion Properties

        #region Methods

        public override bool Contains(string parameterName)
        {
            return IndexOf(parameterName) != -1;
        }

        public override int IndexOf(object value)
        {
            string parameterName = null;
            // Any value that is neither a string nor an XQLParameter, null included, leaves the
            // name null and ends in ArgumentNullException. As a result, Contains(object) throws
            // instead of returning false for such values.
            if (value is string)
                parameterName = value as string;
            else if (value is XQLParameter)
                parameterName = ((XQLParameter)value).ParameterName;
            if (string.IsNullOrEmpty(parameterName))
                throw new ArgumentNullException("value");

            return IndexOf(parameterName);
        }

        public override int IndexOf(string parameterName)
        {
            int index = 0;
            foreach (XQLParameter item in InnerList)
            {
                // Uses the current culture, so matching follows the thread's culture. "Matnr" and
                // "MATNR" match, as do full-width and half-width forms of the same letters.
                if (CultureInfo.CurrentCulture.CompareInfo.Compare(item.ParameterName, parameterName, CompareOptions.IgnoreCase | CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth) == 0)
                    return index;
                index++;
            }

            return -1;
        }

        public override void RemoveAt(string parameterName)
        {
            RemoveAt(IndexOf(parameterName));
        }

        public int Add(XQLParameter parameter)
        {
            if (parameter == null)
                throw new XQLException("Parameter must not be null");

            if (string.IsNullOrEmpty(parameter.ParameterName))
                throw new XQLException("Parameter must be named");

            // Checks the name, not the reference: a different parameter object with the same name
            // in other casing, such as "Id" after "ID", is rejected.
            if (IndexOf(parameter) > -1)
                throw new XQLException("Parameter '{0}' is already part of the collection", parameter.ParameterName);

            InnerList.Add(parameter);
            // The new item is always last, so its index is the count minus one.
            return InnerList.Count - 1;
        }

        public override int Add(object parameter)
        {
            if (parameter == null)
                throw new XQLException("Parameter must not be null");
            else if (parameter is XQLParameter)
                return Add(parameter as XQLParameter);
            else
                throw new XQLException("Parameter must be of type XQLParameter");
        }

        public int Add(string parameterName, object value)
        {
            return Add(new XQLParameter(parameterName, value));
        }

        public override void AddRange(Array values)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            foreach (var value in values)
            {
                // An element that is not an XQLParameter becomes null and Add throws, leaving the
                // elements added before it in the collection.
                var parameter = value as XQLParameter;
                Add(parameter);
            }
        }

        public override void Clear()
        {
            InnerList.Clear();
        }

        public bool Contains(XQLParameter parameter)
        {
            return IndexOf(parameter) != -1;
        }

        public override bool Contains(object value)
        {
            return IndexOf(value) != -1;
        }

        public void CopyTo(XQLParameter[] parameters, int index)
        {
            InnerList.CopyTo(parameters, index);
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)InnerList).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            // Uses List enumeration, so adding or removing items while enumerating throws
            // InvalidOperationException on the next step.
            return InnerList.GetEnumerator();
        }

        public void Insert(int index, XQLParameter parameter)
        {
            Insert(index, (object)parameter);
        }

        public override void Insert(int index, object value)
        {
            if (value == null)
                throw new XQLException("Parameter must not be null");
            // Unlike Add, Insert makes no name or duplicate check, so it can place an unnamed
            // parameter or a second one with an existing name.
            if (!(value is XQLParameter))
                throw new XQLException("Parameter must be of type XQLParameter");
            InnerList.Insert(index, (XQLParameter)value);
        }

        public override void Remove(object value)
        {
            // A value not in the collection gives -1, and RemoveAt then throws
            // ArgumentOutOfRangeException rather than doing nothing.
            RemoveAt(IndexOf(value));
        }

        public override void RemoveAt(int index)
        {
            if (index < 0 || Count <= index)
                throw new ArgumentOutOfRangeException("index");

            InnerList.RemoveAt(index);
        }

        protected override DbParameter GetParameter(int index)
        {
            if (index < 0 || Count <= index)
                throw new ArgumentOutOfRangeException("index");

            return InnerList[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            if (string.IsNullOrEmpty(parameterName))
                throw new ArgumentNullException("parameterName");

            int index = IndexOf(parameterName);
            return GetParameter(index);
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            int index = IndexOf(parameterName);
            SetParameter(index, value);
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            if (index < 0 || Count <= index)
                throw new ArgumentOutOfRangeException("index");
            // The slot is replaced without checking the new parameter's name against the others.
            if (!(value is XQLParameter))
                throw new XQLException("Parameter must be of type XQLParameter");

            InnerList[index] = (XQLParameter)value;
        }

        #endregion Methods
    }
}
