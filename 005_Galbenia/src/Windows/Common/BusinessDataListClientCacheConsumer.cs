/*
 * Implements IClientCacheConsumer; its SetData takes any object and does nothing with it.
 */
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;
using System.Windows.Controls;
using System.Windows;

using System.Windows.Media.Effects;

namespace Galbenia.Windows.Common
{
  public class BusinessDataListClientCacheConsumer : IClientCacheConsumer
  {

    public void SetData(
      object value)
    {
    }
  }
}
