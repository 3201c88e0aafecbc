/*
 * Declares the handler signature for tab close events, taking the sender and TabCloseEventArgs.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Galbenia.Windows.Controls.Primitives;

namespace Galbenia.Windows.Controls.Primitives
{
    public delegate void TabCloseEventHandler(object sender, TabCloseEventArgs e);
}
