using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    ///     MenuItem class does not have any template. The collection of items is defined using
    ///     generics. By doing it this way user can xaml define submenu items and menu items.
    ///     This approach will automatically correctly asociate sub menus with correct owner.
    /// </summary>
    public class MenuItemCollection : List<MenuItem>
    {
    }
}
