/*
 * Ways a data filter matches values, from substring-style matching to JSON and expression filters.
 */
using System;
using Galbenia.Common;
using System.Windows.Controls;
using System.Windows;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.Primitives
{
    public enum DataFilterType
    {
        Like,
        Range,
        Equals,
        Expression,
        Json,
        ModularMatch
    }
}
