/*
 * Adds no members to EventArgs, so handlers receive no extra data.
 */
using System;

namespace Galbenia.Report.Controls.CustomEvent
{
    public class SaveControlsIntoBandEventArgs:EventArgs
    {
       
    }
}
