/*
 * Holds column-expression settings keyed by name and converts them to and from an IHashObject.
 * Setting Data clears the collection and rebuilds one ColumnExpressionInfo per source entry.
 * Reading Data builds a new HashObject from each entry's own Data.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using Galbenia.Collections;

namespace Galbenia.Windows.Common
{
    public class ColumnExpressionInfoCollection : Dictionary<string, ColumnExpressionInfo>
    {
        public ColumnExpressionInfoCollection()
        { }

        public ColumnExpressionInfoCollection(IHashObject ho)
            : this()
        {
            Initialize(ho);
        }
        public IHashObject Data
        {
            get
            {
                return SavaData();
            }
            set
            {
                Initialize(value);
            }
        }

        private void Initialize(IHashObject ho)
        {
            Clear();
            // A null source leaves the collection empty rather than failing.
            if (ho == null)
                return;
            foreach (var item in ho)
            {
                // An entry whose value is not an IHashObject is still added, with null passed to
                // ColumnExpressionInfo.
                IHashObject hostItem = item.Value as IHashObject;
                this[item.Key] = new ColumnExpressionInfo(hostItem);

            }
        }
        private IHashObject SavaData()
        {
            IHashObject data = new HashObject();
            foreach (var item in this)
            {
                data[item.Key] = item.Value.Data;
            }
            return data;
        }
    }
}
