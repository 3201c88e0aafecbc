/*
 * Pairs a string name with an object parameter, both public and mutable.
 */
using System;

namespace Galbenia.Windows.Data
{
    internal sealed class _RequiredServerContextInfo
    {
        public String Name;
        public Object Param;

        public _RequiredServerContextInfo()
        {
        }
    }
}
