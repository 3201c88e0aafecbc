using System;
using Galbenia.Common;
using System.Windows.Controls;
using Galbenia.Silverlight.Services;
using System.Windows;
using Galbenia.Data.BusinessCommons;
using Galbenia.Windows.Controls;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Data.CustomizationCommons;
using Galbenia.Data.QueryCommons;

namespace Galbenia.Windows.Controls.Primitives
{
    /// <summary>
    /// Match style for a data filter. Like is 0 and the default.
    /// </summary>
    public enum DataFilterType
    {
        Like,
        Range,
        Equals,
        Expression
    }
}
