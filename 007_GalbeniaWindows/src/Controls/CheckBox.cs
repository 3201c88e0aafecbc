/*
 * A framework check box whose template must supply an inner platform CheckBox named InnerControl;
 * the constructor selects the default style keyed to this type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls.Primitives;
using Galbenia.Windows.Data;
using Galbenia.Net;
using Galbenia.Web.Script.Proxy;

namespace Galbenia.Windows.Controls
{
    [TemplatePartAttribute(Name = "InnerControl", Type = typeof(System.Windows.Controls.CheckBox))]
    public class CheckBox : ToggleButton
    {
        public CheckBox()
        {
            DefaultStyleKey = typeof(CheckBox);
        }
    }
}
