/*
 * Event arguments that carry one IHashObject in Value, which code outside this assembly can read
 * but only code inside it can set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class HashObjectEventArgs : EventArgs
    {
        private IHashObject __Value;

        public IHashObject Value
        {
            get { return __Value; }
            internal set { __Value = value; }
        }

        public HashObjectEventArgs()
        {

        }
    }
}
