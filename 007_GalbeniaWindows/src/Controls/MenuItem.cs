/*
 * Implements a hierarchical menu entry control. Each item can hold child items shown in a template
 * popup, and it tracks selection, highlight and check state through dependency properties. A click
 * runs a named action, or shows a page and raises Click and the root menu's item-click
 * notification. Items find their parent through ParentMenuItem, which is set when containers are
 * prepared or items are added, or through ParentMenu, and RootMenu walks that chain upward.
 * Pointer entry and exit start delayed timers that open or close submenus. Keyboard navigation
 * works on the shared static MenuBar.CurrentMenuItem rather than on the item that received the
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Galbenia.Windows.Common;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Galbenia.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Specialized;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// OnApplyTemplate looks up these parts by name, along with ElementIcon, ElementChildren,
    /// CheckIcon, ElementHover, ElementShortcut and ElementSeperator.
    /// </summary>
    [TemplatePart(Name = "Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "ElementContent", Type = typeof(ContentControl))]
    public class MenuItem : ItemsControl, IControl, IVersionPermitControl, IUserLimitControl
    {
        #region Constants
        /// <summary>
        /// Time in milliseconds before automatically showing a requested submenu.
        /// </summary>
        private const double ShowSubMenuDelay = 300;

        /// <summary> 
        /// Time in milliseconds before automatically hiding an open submenu.
        /// </summary> 
        private const double CloseSubMenuDelay = 300;
        #endregion

        #region visual state names
        /// <summary>
        /// ChangeVisualState applies these states in three separate groups: HasItems/NoItems,
        /// Checked/UnChecked, and Disabled/Normal/MouseOver.
        /// </summary>
        private const string MouseOverState = "MouseOver";
        private const string CheckedState = "Checked";
        private const string UnCheckedState = "UnChecked";
        private const string HasItemsState = "HasItems";
        private const string NoItemsState = "NoItems";

        private const string NormalState = "Normal";
        private const string DisabledState = "Disabled";
        #endregion

        /// <summary>
        /// Written only through ParentMenuItem, which also moves the OnSubMenuOpened subscription
        /// from the old parent to the new one.
        /// </summary>
        private MenuItem m_ParentMenuItem;
        /// <summary>
        /// Owning menu of a top-level item; when it is null, RootMenu climbs through
        /// m_ParentMenuItem instead.
        /// </summary>
        private MenuBase m_ParentMenu;
        /// <summary>
        /// Currently selected child; assigning a different child through SelectedItem deselects the
        /// previous one.
        /// </summary>
        private MenuItem m_SelectedItem;
        /// <summary>
        /// The submenu events are raised from the popup's Opened and Closed handlers wired in
        /// OnApplyTemplate; _Checked is raised when IsChecked becomes true.
        /// </summary>
        private event RoutedEventHandler _OnSubMenuOpened;
        private event RoutedEventHandler _OnSubMenuClosed;
        private event RoutedEventHandler _Checked;

        /// <summary>
        /// Template children cached by OnApplyTemplate; each is null until a template has been
        /// applied.
        /// </summary>
        private Popup _popup;
        private System.Windows.Controls.Image _icon;
        private ContentControl _elementContent;
        private Polygon _polygon;
        private UIElement _checkIcon;
        private Rectangle _rectangle;
        /// <summary>
        /// Passed by reference to VersionPermitManager.CheckInitVersionPermit, and set to true
        /// whenever IsVisible is assigned through its setter.
        /// </summary>
        private bool versionPermitInited;
        /// <summary>
        /// Both timers are created on demand; StopTimer sets a field back to null, so the next Set
        /// call builds a fresh timer.
        /// </summary>
        private DispatcherTimer _closeHierarchyTimer;
        private DispatcherTimer _openHierarchyTimer;

        internal MenuItem ParentMenuItem
        {
            get { return m_ParentMenuItem; }
            // The old parent is unsubscribed before replacement, so the item is never left
            // attached to a former parent's OnSubMenuOpened event.
            set
            {
                if (m_ParentMenuItem != null) m_ParentMenuItem.OnSubMenuOpened -= OnMenuOpened;
                m_ParentMenuItem = value;
                if (m_ParentMenuItem != null) m_ParentMenuItem.OnSubMenuOpened += OnMenuOpened;
            }
        }

        private void OnMenuOpened(object sender, RoutedEventArgs e)
        {
        }

        internal MenuBase ParentMenu
        {
            get { return m_ParentMenu; }
            // Only a PopupMenu parent gets an Opened subscription; any other MenuBase is stored
            // without one.
            set
            {
                PopupMenu popupMenu = m_ParentMenu as PopupMenu;
                if (popupMenu != null) popupMenu.Opened -= OnParentMenuOpened;
               
                m_ParentMenu = value;
                popupMenu = m_ParentMenu as PopupMenu;
                if (popupMenu != null) popupMenu.Opened += OnParentMenuOpened;
            }
        }

        private void OnParentMenuOpened(object sender, RoutedEventArgs e)
        {
        }

        protected internal MenuBase RootMenu
        {
            // Climbs parent items until one has a ParentMenu. For example, a third-level item
            // whose own and whose parent's ParentMenu are null returns its grandparent's
            // ParentMenu. The result is null when no ancestor has one.
            get
            {
                if (m_ParentMenu == null)
                {
                    if (m_ParentMenuItem != null)
                        return m_ParentMenuItem.RootMenu;
                }
                return m_ParentMenu;
            }
        }

        internal virtual MenuItem SelectedItem
        {
            get { return m_SelectedItem; }
            // Replacing the child sets IsSelected false on the old one; that child's handler then
            // closes its submenu and clears its own SelectedItem, so deselection cascades down the
            // open chain. The new child is not touched here, because it assigns itself from its
            // own IsSelected handler.
            set
            {
                if (m_SelectedItem != value)
                {
                    if (m_SelectedItem != null)
                    {
                        m_SelectedItem.IsSelected = false;
                    }
                    m_SelectedItem = value;
                }
            }
        }

        internal event RoutedEventHandler OnSubMenuOpened
        {
            add { _OnSubMenuOpened += value; }
            remove { _OnSubMenuOpened -= value; }
        }

        internal event RoutedEventHandler OnSubMenuClosed
        {
            add { _OnSubMenuClosed += value; }
            remove { _OnSubMenuClosed -= value; }
        }

        internal event RoutedEventHandler Checked
        {
            add { _Checked += value; }
            remove { _Checked -= value; }
        }

        /// <summary>
        /// Raised by DoRaiseClick only when ActionName is empty, and after ShowPage has been
        /// opened.
        /// </summary>
        public event EventHandler Click;
        #region ItemsControl Inheritance.
        public MenuItem()
        {
            DefaultStyleKey = typeof(MenuItem);
            IsEnabledChanged += OnMenuItemIsEnabledChanged;
            // The cache must exist before any container is prepared, because
            // PrepareContainerForItemOverride writes to it.
            m_ItemsCache = new Dictionary<object, DependencyObject>();
        }

        private void OnMenuItemIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ChangeVisualState();
        }

        #region ElementVisible

        bool IControl.CanFocus
        {
            // Menu items report that they cannot take focus through the IControl interface.
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Re-reads the template parts and copies the Foreground and HoverBackground brushes. It
        /// then applies Text and Icon, which may have been set before the parts existed, because
        /// their change callbacks do nothing while the parts are null. It wires the popup events
        /// and sets the arrow, check, shortcut and separator visibility once; later changes to
        /// Shortcut or BeginGroup do not reach the template until it is applied again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _popup = (Popup)GetTemplateChild("Popup");
            _icon = (System.Windows.Controls.Image)GetTemplateChild("ElementIcon");
            _elementContent = (ContentControl)GetTemplateChild("ElementContent");
            _polygon = (Polygon)GetTemplateChild("ElementChildren");
            _checkIcon = (UIElement)GetTemplateChild("CheckIcon");
            _rectangle = (Rectangle)GetTemplateChild("ElementHover");

            if (Foreground != null)
            {
                _elementContent.Foreground = Foreground;
            }

            if (HoverBackground != null)
            {
                _rectangle.Fill = HoverBackground;
            }

            if (Text != null) InitElementContent(Text);
            UpdateIconSource(Icon);
            if (_popup != null)
            {
                // Popup open and close are forwarded as the internal OnSubMenuOpened and
                // OnSubMenuClosed events, with this item as the sender.
                _popup.Opened += (o, e) => { if (_OnSubMenuOpened != null) _OnSubMenuOpened(this, new RoutedEventArgs()); };
                _popup.Closed += (o, e) => { if (_OnSubMenuClosed != null) _OnSubMenuClosed(this, new RoutedEventArgs()); };
            }

            if (_popup != null)
            {
                // Entering the submenu content cancels a close started when the pointer left this
                // item, so moving from the item into its submenu keeps the submenu open.
                _popup.Child.MouseEnter += _ItemsHost_MouseEnter;
                _popup.Child.MouseLeave += _ItemsHost_MouseLeave;
            }

            // The arrow and check icons are set only here; later HasItems or IsChecked changes
            // update the visual state, not these visibilities.
            if (_polygon != null) _polygon.Visibility = HasItems ? Visibility.Visible : Visibility.Collapsed;
            if (_checkIcon != null) _checkIcon.Visibility = IsChecked == true ? Visibility.Visible : Visibility.Collapsed;

            TextBlock _elementShortcut = (TextBlock)GetTemplateChild("ElementShortcut");
            if (_elementShortcut != null && Shortcut != Shortcut.None)
            {
                _elementShortcut.Text = UIUtils.ShortcutToString(Shortcut);
                _elementShortcut.Visibility = Visibility.Visible;
            }

            UIElement _elementSeperator = (UIElement)GetTemplateChild("ElementSeperator");
            // A BeginGroup item gets a separator unless it is the first visible entry of its list,
            // so no list starts with a separator line.
            if (_elementSeperator != null && BeginGroup && !GetIsFirstVisibleItem())
            {
                _elementSeperator.Visibility = Visibility.Visible;
            }

            // Permission and user-limit rules run after the parts exist, and the visual state is
            // applied last so it reflects the final enabled and checked values.
            CheckInitVersionPermitAndUserLimit();

            ChangeVisualState();
        }


        /// <summary>
        /// 指示当前菜单是否为所在菜单中第一个可见的菜单项
        /// </summary>
        private bool GetIsFirstVisibleItem()
        {
            // Searches the parent item's Items for a submenu entry and the root menu's Items
            // otherwise. Every entry is cast to MenuItem, so the list must hold only MenuItem
            // objects. Example: for items [A hidden, B visible, C], only B gets true.
            ItemCollection allItems = null;
            if (ParentMenuItem != null)
            {
                allItems = ParentMenuItem.Items;
            }
            else if (RootMenu != null)
            {
                allItems = RootMenu.Items;
            }
            else
            {
                return false;
            }

            MenuItem curItem;
            foreach (object item in allItems)
            {
                curItem = (MenuItem)item;

                if (curItem.IsVisible)
                {
                    return this == curItem;
                }
            }

            return false;
        }

        internal void CheckInit(Form form)
        {
            // Called with the owning form. It registers the shortcut with that form so that
            // DoShortcut runs on the key combination, unless Shortcut is None or DisableShortcut
            // is set.
            CheckInitVersionPermitAndUserLimit();
            if (Shortcut != Shortcut.None && !DisableShortcut)
            {
                form.AddShortcut(this, Shortcut, DoShortcut);
            }
        }

        internal void CheckInitVersionPermitAndUserLimit()
        {
            // versionPermitInited is passed by reference, so the manager can read and update this
            // item's flag.
            VersionPermitManager.CheckInitVersionPermit(ref versionPermitInited, this);
            LoginUser.CheckInitUserLimit(this);
        }

        /// <summary>
        /// True between OnMouseEnter and OnMouseLeave; OnIsSubMenuOpenPropertyChanged keeps the
        /// item highlighted on close while this is true.
        /// </summary>
        private bool _MouseOverNow = false;
        private void _ItemsHost_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void _ItemsHost_MouseEnter(object sender, MouseEventArgs e)
        {
            StopTimer(ref _closeHierarchyTimer);
        }

        /// <summary>
        /// Hover flag kept apart from IsSelected; ChangeVisualState shows MouseOver when either one
        /// is true.
        /// </summary>
        internal static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(MenuItem), new PropertyMetadata(false, OnIsHighlightedPropertyChanged));

        protected internal bool IsHighlighted
        {
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }

        public Form Form
        {
            // Resolved from RootMenu, so an item with no root menu in its parent chain passes null
            // to UIUtils.GetForm; DoShortcut compares this form with the active modal form.
            get { return UIUtils.GetForm(RootMenu); }
        }

        private string _ActionName;
        /// <summary>
        /// When non-empty, a click runs this action through ActionManager and skips ShowPage, Click
        /// and the root menu notification.
        /// </summary>
        public string ActionName
        {
            get { return _ActionName; }
            set { _ActionName = value; }
        }

        private PageActionExecuteParam _ActionExecuteParam;
        /// <summary>
        /// Passed along with ActionName to ActionManager.ExecuteAction.
        /// </summary>
        public PageActionExecuteParam ActionExecuteParam
        {
            get { return _ActionExecuteParam; }
            set { _ActionExecuteParam = value; }
        }

        private ulong _LimitID = 0;
        public ulong LimitID
        {
            get { return _LimitID; }
            set { _LimitID = value; }
        }



        // Using a DependencyProperty as the backing store for Text.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(MenuItem), new PropertyMetadata(OnTextPropertyChanged));

        /// <summary>
        /// A Text change updates the content part through InitElementContent; before a template
        /// exists the change is dropped there, and OnApplyTemplate applies the stored value later.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// XAML 中的 IsVisible 属性：WPF 的 XAML 读取器先按名称找依赖属性，没有本类的这个属性时会找到
        /// UIElement 只读的 IsVisible 而无法载入；设置时转到本类的 IsVisible。
        /// </summary>
        public static readonly DependencyProperty XamlIsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(MenuItem), new PropertyMetadata(true, (d, e) => ((MenuItem)d).IsVisible = (bool)e.NewValue));

        public bool IsVisible
        {
            // The getter reads the element's actual visibility through UIUtils, not the value of
            // XamlIsVisibleProperty.
            get { return UIUtils.GetElementVisible(this); }
            set
            {
                // VersionPermitManager.GetVisible may replace the requested value before it is
                // applied, and the flag is then marked so the permission check is recorded as
                // done.
                value = VersionPermitManager.GetVisible(this, value);
                DoSetVisible(value);
                versionPermitInited = true;
            }
        }

        /// <summary>
        /// Interface path that applies visibility directly, without GetVisible and without touching
        /// versionPermitInited.
        /// </summary>
        void IVersionPermitControl.SetVisibleInternal(bool value)
        {
            DoSetVisible(value);
        }

        private void DoSetVisible(bool value)
        {
            // Only a real change is applied and reported to the root menu through
            // RaiseIsVisibleChanged; setting the same value twice raises nothing.
            bool oldVisible = UIUtils.GetElementVisible(this);
            if (value != oldVisible)
            {
                UIUtils.SetElementVisible(this, value);
                MenuBase menuBase = RootMenu;
                if (menuBase != null)
                {
                    menuBase.RaiseIsVisibleChanged(this);
                }
            }
        }

        private string _VersionTag;
        public string VersionTag
        {
            get { return _VersionTag; }
            set { _VersionTag = value; }
        }

        private string _ModuleTag;
        public string ModuleTag
        {
            get { return _ModuleTag; }
            set { _ModuleTag = value; }
        }

        internal bool IsVisibleEx
        {
            // A leaf returns its own IsVisible. A parent returns true only if some descendant leaf
            // is visible, whatever its own IsVisible is; for example, a visible item whose
            // children are all hidden gives false. Items must all be MenuItem, because the loop
            // casts each one.
            get
            {
                if (!HasItems) return IsVisible;
                foreach (MenuItem item in Items)
                {
                    if (item.IsVisibleEx) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Nullable, and only true counts as checked: both null and false give the UnChecked state
        /// and a hidden check icon.
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Resource string turned into an image by UIUtils.GetFormImageSource when applied.
        /// </summary>
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        private string _ShowPage;
        /// <summary>
        /// Page opened through PageManager before Click fires, and only when ActionName is empty.
        /// </summary>
        public string ShowPage
        {
            get { return _ShowPage; }
            set { _ShowPage = value; }
        }

        private Shortcut _Shortcut;
        /// <summary>
        /// Read by CheckInit and OnApplyTemplate only; assigning it afterwards does not register
        /// the key again.
        /// </summary>
        public Shortcut Shortcut
        {
            get
            {
                return _Shortcut;
            }
            set
            {
                _Shortcut = value;
            }
        }

        private bool _DisableShortcut;
        /// <summary>
        /// Stops CheckInit from registering the key, while OnApplyTemplate still shows the shortcut
        /// text.
        /// </summary>
        public bool DisableShortcut
        {
            get { return _DisableShortcut; }
            set { _DisableShortcut = value; }
        }

        private bool _BeginGroup;
        /// <summary>
        /// Requests a separator above this item; the separator is hidden when this is the first
        /// visible item.
        /// </summary>
        public bool BeginGroup
        {
            get { return _BeginGroup; }
            set { _BeginGroup = value; }
        }
        #endregion

        #region Internal Properties


        // Using a DependencyProperty as the backing store for IsChecked.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(MenuItem), new PropertyMetadata(null, OnIsCheckedPropertyChanged));



        /// <summary>
        /// Marks the item on the open path. True registers it with its parent and, under a MenuBar,
        /// opens the submenu; false closes the submenu and clears child selection.
        /// </summary>
        internal static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(MenuItem), new PropertyMetadata(false, OnIsSelectedPropertyChanged));


        internal bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }


        /// <summary>
        /// Its change callback drives _popup.IsOpen and the popup's position.
        /// </summary>
        internal static readonly DependencyProperty IsSubMenuOpenProperty =
            DependencyProperty.Register("IsSubMenuOpen", typeof(bool), typeof(MenuItem), new PropertyMetadata(false, OnIsSubMenuOpenPropertyChanged));



        internal bool IsSubMenuOpen
        {
            get { return (bool)GetValue(IsSubMenuOpenProperty); }
            set { SetValue(IsSubMenuOpenProperty, value); }
        }


        /// <summary>
        /// Kept equal to Items.Count &gt; 0 by OnItemsChanged; its change callback updates the
        /// visual state.
        /// </summary>
        internal static readonly DependencyProperty HasItemsProperty =
            DependencyProperty.Register("HasItems", typeof(bool), typeof(MenuItem), new PropertyMetadata(false, OnHasItemsPropertyChanged));


        internal bool HasItems
        {
            get { return (bool)GetValue(HasItemsProperty); }
            private set { SetValue(HasItemsProperty, value); }
        }
        #endregion

        #region SubMenu Properties

        // Using a DependencyProperty as the backing store for Icon.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(string), typeof(MenuItem), new PropertyMetadata(null, OnIconPropertyChanged));


        /// <summary>
        /// Data item this container was generated for; ItemClick hands it to the root menu instead
        /// of the container when it is set.
        /// </summary>
        private object _Item;
        internal object Item { get { return _Item; } set { _Item = value; } }

        private Brush _Foreground;

        /// <summary>
        /// Stored in a plain field rather than a dependency property; OnApplyTemplate copies it to
        /// the content part, and only when it is non-null.
        /// </summary>
        public Brush Foreground
        {
            get { return _Foreground; }
            set { _Foreground = value; }
        }

        private Brush _HoverBackground;

        /// <summary>
        /// Fill for the ElementHover rectangle, copied only in OnApplyTemplate and only when it is
        /// non-null.
        /// </summary>
        public Brush HoverBackground
        {
            get { return _HoverBackground; }
            set { _HoverBackground = value; }
        }
        #endregion

        #region Override Methods

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // The keyboard current item follows the pointer, except for items whose ParentMenu is
            // a MenuBar.
            if ((ParentMenu as MenuBar) == null) MenuBar.CurrentMenuItem = this;
            _MouseOverNow = true;
            IsHighlighted = true;
            // Hover selects submenu items and items of non-bar menus at once. A bar entry is
            // selected on hover only after the bar already has a selected entry, so hovering
            // across the bar switches menus only once one was opened by a click.
            if (ParentMenuItem != null || (!(ParentMenu is MenuBar) || (ParentMenu is MenuBar && ((MenuBar)ParentMenu).SelectedMenuItem != null)))
                IsSelected = true;
            StopTimer(ref _closeHierarchyTimer);
            // Non-bar items open their submenu after ShowSubMenuDelay, which is 300 ms; bar
            // entries open through selection instead, in OnIsSelectedPropertyChanged.
            if (HasItems && !IsSubMenuOpen && (ParentMenuItem != null || !(ParentMenu is MenuBar))) SetOpenHierarchyTimer();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the shared current item, whatever it was, and cancels a pending open.
            MenuBar.CurrentMenuItem = null;
            _MouseOverNow = false;
            IsHighlighted = false;

            StopTimer(ref _openHierarchyTimer);
          
            // An open non-bar submenu closes after CloseSubMenuDelay unless the pointer re-enters
            // this item or the popup content first.
            if (HasItems && IsSubMenuOpen && (ParentMenuItem != null || !(ParentMenu is MenuBar)))
                SetCloseHierarchyTimer(ref _closeHierarchyTimer);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Selection is left alone while the item is selected with its submenu closed, or
            // unselected with its submenu open.
            if (IsSelected && HasItems && !IsSubMenuOpen)
            {
                return;
            }
            if (!IsSelected && HasItems && IsSubMenuOpen)
            {
                return;
            }

            // Bar entries toggle, so a second click on an open bar entry deselects it and closes
            // its menu; other items only ever become selected here.
            if (ParentMenu is MenuBar)
            {
                IsSelected = !IsSelected;
            }
            else if (!IsSelected)
            {
                IsSelected = true;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // The click fires on left button release for parents as well as leaves; for a parent
            // only RaiseClick runs.
            ItemClick();
        }

        private void ItemClick()
        {
            // For a leaf with a root menu, it closes every open ancestor submenu from the bottom
            // up, then records the data item, or this container, as the root menu's selected item.
            if (!HasItems && RootMenu != null)
            {
                MenuItem curMenuItem = ParentMenuItem;

                // When the parent's popup content has not been laid out yet, the method returns
                // without closing menus or raising the click.
                if (GetParentMenuItemIsRendering(curMenuItem))
                {
                    return;
                }

                while (curMenuItem != null)
                {
                    if (curMenuItem.HasItems && curMenuItem.IsSubMenuOpen)
                    {
                        curMenuItem.IsSubMenuOpen = false;
                    }
                    curMenuItem = curMenuItem.ParentMenuItem;
                }

                RootMenu.SelectedItem = Item ?? this;
            }
            RaiseClick();
        }

        static bool GetParentMenuItemIsRendering(MenuItem parentItem)
        {
            if (parentItem == null || parentItem._popup == null || parentItem._popup.Child == null)
            {
                return false;
            }

            // Returns true when the popup content exists but its rendered width is not positive;
            // the negated comparison also treats NaN as not rendered.
            return !(parentItem._popup.Child.RenderSize.Width > 0);
        }

        private void RaiseClick()
        {
            // A set ActionName takes precedence; otherwise ShowPage opens first and DoRaiseClick
            // follows.
            if (!string.IsNullOrEmpty(ActionName))
            {
                ActionManager.ExecuteAction(ActionName, (ActionExecuteParam)ActionExecuteParam);
            }
            else
            {
                if (!string.IsNullOrEmpty(ShowPage))
                {
                    PageManager.ShowPage(ShowPage);
                }
                DoRaiseClick();
            }
        }

        private void DoRaiseClick()
        {
            // Click listeners run before the root menu's RaiseItemClick, and the root menu hears
            // only about leaf items.
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
            if (!HasItems && RootMenu != null)
            {
                RootMenu.RaiseItemClick(this);
            }
        }

        internal void DoShortcut()
        {
            // Calls RaiseClick directly, skipping ItemClick, so no menus close and no selection is
            // recorded. It runs only when the item is enabled and visible, and either no modal
            // form is active, the active modal form is this item's Form, or no form is loading.
            if (IsEnabled && IsVisible && (PageManager.HasNoActiveModalForm || PageManager.ActiveModalForm == Form || !PageManager.HasFormIsLoading))
            {
                RaiseClick();
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Any item that is not itself a MenuItem gets a new MenuItem as its container;
            // MenuItem objects serve as their own containers.
            return new MenuItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is MenuItem);
        }

        /// <summary>
        /// Maps each data item to its container; OnIsSubMenuOpenPropertyChanged clears highlight on
        /// every MenuItem value.
        /// </summary>
        private IDictionary<object, DependencyObject> m_ItemsCache;
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Records the container and links it back to its data item and to this parent, so
            // RootMenu and selection work for generated children.
            m_ItemsCache[item] = element;
            MenuItem menuItem = element as MenuItem;
            if (menuItem != null)
            {
                menuItem.Item = item;
                menuItem.ParentMenuItem = this;
            }
            base.PrepareContainerForItemOverride(element, item);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // Reverses PrepareContainerForItemOverride by dropping the cache entry and detaching
            // the parent link.
            m_ItemsCache.Remove(item);
            MenuItem menuItem = element as MenuItem;
            if (menuItem != null)
            {
                menuItem.ParentMenuItem = null;
            }
            base.ClearContainerForItemOverride(element, item);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            base.OnItemsChanged(e);

            // Recomputed after the base update; a flip of this value triggers a visual state
            // change through the property callback.
            HasItems = Items.Count > 0;

            MenuItem item;
            // MenuItem objects that are added or removed get their parent link set or cleared
            // here; other data items are linked later in PrepareContainerForItemOverride.
            if (e.NewItems != null)
            {
                foreach (MenuItem tviItem in e.NewItems.OfType<MenuItem>())
                {
                    item = tviItem;
                    item.ParentMenuItem = this;
                }
            }
            if (e.OldItems != null)
            {
                foreach (MenuItem tviItem in e.OldItems.OfType<MenuItem>())
                {
                    item = tviItem;
                    item.ParentMenuItem = null;
                }
            }
        }
        #endregion

        #region Override Private methods


        private void ChangeVisualState()
        {
            if (HasItems) VisualStateManager.GoToState(this, HasItemsState, true);
            else VisualStateManager.GoToState(this, NoItemsState, true);
            if (IsChecked == true) VisualStateManager.GoToState(this, CheckedState, true);
            else VisualStateManager.GoToState(this, UnCheckedState, true);
            // Disabled overrides hover. Selected or highlighted gives MouseOver, and otherwise
            // Normal; for example, enabled, unselected and with the pointer over it gives
            // MouseOver.
            if (!IsEnabled) VisualStateManager.GoToState(this, DisabledState, true);
            else if (!IsSelected && !IsHighlighted) VisualStateManager.GoToState(this, NormalState, true);
            else VisualStateManager.GoToState(this, MouseOverState, true);
        }


        private void OnHasItemsPropertyChanged(bool newValue)
        {
            ChangeVisualState();
        }

        private void OnIsHighlightedPropertyChanged(bool newValue)
        {
            ChangeVisualState();
        }
        private void OnIconPropertyChanged(string newValue)
        {
            UpdateIconSource(newValue);
        }

        private void UpdateIconSource(string resourceUrl)
        {
            // A null or empty source leaves the previous image in place, and nothing happens
            // before the template supplies the icon part.
            if (_icon != null && !string.IsNullOrEmpty(resourceUrl))
            {
                _icon.Source = UIUtils.GetFormImageSource(this, resourceUrl);
            }
        }


        private void OnIsSelectedPropertyChanged(bool newValue)
        {
            // On selection the item registers with its parent item, which deselects any sibling
            // through SelectedItem, or else with ParentMenu; only items whose ParentMenu is a
            // MenuBar open their submenu immediately.
            if (newValue)
            {
                if (ParentMenuItem != null) ParentMenuItem.SelectedItem = this;
                else if (ParentMenu != null) ParentMenu.SelectedMenuItem = this;
                if (ParentMenu is MenuBar) OpenSubMenu();
            }
            else
            {
                // On deselection it closes an open submenu, clears the menu's selection if it
                // points here, and clears SelectedItem, which deselects the selected child.
                if (HasItems && IsSubMenuOpen)
                {
                    CloseSubMenu();
                }
                if (ParentMenu != null && ParentMenu.SelectedMenuItem == this) ParentMenu.SelectedMenuItem = null;
                SelectedItem = null;
            }
            ChangeVisualState();
        }

        private void OnIsCheckedPropertyChanged(bool? newValue)
        {
            ChangeVisualState();
            // Checked is raised only on a change to true; changes to false or null raise nothing.
            if (newValue == true)
            {
                if (_Checked != null)
                    _Checked(this, new RoutedEventArgs());
            }
        }


        private void OnIsSubMenuOpenPropertyChanged(bool newValue)
        {
            // Every cached child loses its highlight whenever this submenu opens or closes.
            foreach (MenuItem item in m_ItemsCache.Values.OfType<MenuItem>())
            {
                item.IsHighlighted = false;
            }

            if (_popup != null)
            {
                _popup.IsOpen = newValue;
            }

            // On open the item stays highlighted and the popup is positioned. When the open came
            // through OpenSubMenu, ShowSubMenu has already run once to produce the value and runs
            // again here.
            if (newValue)
            {
                IsHighlighted = true;
                ShowSubMenu();
            }
            else
            {
                // On close the highlight is kept only while the pointer is still over this item.
                if (!_MouseOverNow) IsHighlighted = false;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Static dependency property callbacks cast the sender to MenuItem and forward the typed
        /// new value to the instance handlers.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuItem)d).OnTextPropertyChanged((string)e.NewValue);
        }

        private void OnTextPropertyChanged(string newValue)
        {
            InitElementContent(newValue);
        }

        private void InitElementContent(string text)
        {
            if (_elementContent == null) return;

            // UISkin padding is applied each time, before the text is set as the content.
            UISkin.InitMenuItemContentPadding(_elementContent);

            _elementContent.Content = text;
        }

        private static void OnHasItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuItem)d).OnHasItemsPropertyChanged((bool)e.NewValue);
        }

        private static void OnIsHighlightedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuItem)d).OnIsHighlightedPropertyChanged((bool)e.NewValue);
        }
        private static void OnIconPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuItem)d).OnIconPropertyChanged((string)e.NewValue);
        }

        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuItem)d).OnIsSelectedPropertyChanged((bool)e.NewValue);
        }

        private static void OnIsCheckedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuItem)d).OnIsCheckedPropertyChanged((bool?)e.NewValue);
        }


        private static void OnIsSubMenuOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MenuItem)d).OnIsSubMenuOpenPropertyChanged((bool)e.NewValue);
        }
        #endregion

        #region Submenu Control Methods
        private void StopTimer(ref DispatcherTimer timer)
        {
            // The field is passed by reference, so it is stopped and set to null in place, and any
            // later Set call starts from a new timer.
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        private void SetCloseHierarchyTimer(ref DispatcherTimer timer)
        {
            // An existing timer is reused. On tick it stops the captured instance and calls
            // CloseSubMenu, but the field stays set until StopTimer runs in OnMouseEnter or in the
            // popup's MouseEnter.
            if (timer == null) timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(CloseSubMenuDelay);
            DispatcherTimer closeTimer = timer;
            timer.Tick += (o, e) => { closeTimer.Stop(); CloseSubMenu(); };
            timer.Start();
        }

        private void SetOpenHierarchyTimer()
        {
            if (_openHierarchyTimer == null) _openHierarchyTimer = new DispatcherTimer();
            _openHierarchyTimer.Interval = TimeSpan.FromMilliseconds(ShowSubMenuDelay);
            // On tick the field is cleared through StopTimer before OpenSubMenu runs, so a later
            // mouse leave finds no pending open.
            _openHierarchyTimer.Tick += (o, e) => { StopTimer(ref _openHierarchyTimer); OpenSubMenu(); };
            _openHierarchyTimer.Start();
        }

        protected virtual void OpenSubMenu()
        {
            if (HasItems)
            {
                // IsSubMenuOpen becomes whatever ShowSubMenu reports, so a submenu that could not
                // be positioned stays closed.
                IsSubMenuOpen = ShowSubMenu();
            }
        }

        private int Level
        {
            get
            {
                // Depth counted from 1 for an item with no parent item; for example, a grandchild
                // of a top-level item gives 3.
                int level = 1;
                MenuItem item = ParentMenuItem;
                while (item != null)
                {
                    level++;
                    item = item.ParentMenuItem;
                }
                return level;
            }
        }

        /// <summary>
        /// 显示子菜单
        /// </summary>
        private bool ShowSubMenu()
        {
            // Returns false without items or without a popup part, which leaves IsSubMenuOpen
            // false when called through OpenSubMenu.
            if (!HasItems || _popup == null) return false;

            // cx and cy give this item's position from UIUtils.GetPosition; the final offsets are
            // relative to the item, which is why they are subtracted at the end.
            Point currentItemPosition = UIUtils.GetPosition(this);

            bool isPopupMenu = ParentMenu is PopupMenu;
                   
            double cx = currentItemPosition.X;
            double cy = currentItemPosition.Y;

            // Inside a PopupMenu, an item whose Y position is not positive (zero, negative or NaN)
            // does not open its submenu.
            if (isPopupMenu && !(cy > 0))
            {
                return false;
            }

            // One-unit gap used by the side-opening placement below.
            double border = 1;

            // Determine the area of the screen that is occupied by the menu host
            Size screenSize = UIUtils.ApplicationHostSize;

            double screenWidth = screenSize.Width;
            double screenHeight = screenSize.Height;

            // The popup child must be a MenuPopup, because the cast throws otherwise.
            MenuPopup mp = (MenuPopup)_popup.Child;
            //每次打开子菜单都取消人为设置的高度
            mp.Width = double.NaN;
            // Resetting both sizes to NaN lets the measure below report the natural content size
            // instead of an earlier clamp.
            mp.Height = double.NaN;

            //解决第一次打开后，不能Measure的问题
            _popup.IsOpen = true;

            //测量出子菜单的高度
            mp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            // Measuring against infinite space yields the content's unconstrained desired size.
            double popupItemsHostWidth = mp.DesiredSize.Width;
            double popupItemsHostHeight = mp.DesiredSize.Height;

            // A top-level bar entry drops its submenu below itself.
            if (ParentMenuItem == null && ParentMenu is MenuBar)
            {
                double itemHeightPlus = this.ActualHeight;

                //由于主菜单显示的暂时没有控制边界，可能导致人为canvas溢出问题，
                //故默认增加高度不能小于20px.
                double maxAvailHeight = screenHeight - itemHeightPlus - 6;
                // Example: host height 600 and item height 24 give a limit of 570, so a 700-high
                // submenu is clamped to 570. With a host height of 40 the limit would be 10, which
                // is not above 20, so the measured height is kept.
                if (popupItemsHostHeight > maxAvailHeight && maxAvailHeight > 20)
                {
                    mp.Height = maxAvailHeight;
                }

                // The submenu starts one unit below the item's bottom edge.
                _popup.VerticalOffset = itemHeightPlus + 1;
                double resultX = 0;

                double dx = popupItemsHostWidth + cx;
                // Example: host width 800, item X 700 and submenu width 200 give 900 > 800, so
                // resultX = 800-200-1-700 = -101, and the popup's right edge ends at 799.
                if (dx > screenWidth)
                {
                    resultX = screenWidth - popupItemsHostWidth - 1 - cx;
                }

                _popup.HorizontalOffset = resultX;
            }
            else
            {
                //横向显示区域,有限式地显示在右侧
                double currentClientWidth = double.IsNaN(Width) ? ActualWidth : Width;
               
                double heightPlus = border;

                // dx is the item's right edge plus the one-unit border.
                double dx = (cx + currentClientWidth) + heightPlus;
               
                double y = cy;

                // A submenu at least as tall as the host is fixed at host height minus one,
                // through mp.Height as well.
                if (popupItemsHostHeight >= screenHeight)
                {
                    popupItemsHostHeight = mp.Height = screenHeight - 1;
                }

                double mny = y + popupItemsHostHeight;

                double resultX = 0;
                double resultY = 0;

                // Fits on the right. Example: cx 100, width 150, submenu 200, host 800 give dx
                // 251, and 451 ≤ 800, so resultX = 250, flush with the item's right edge.
                if (dx + popupItemsHostWidth <= screenWidth)
                {
                    resultX = (cx + currentClientWidth) + heightPlus - 1;
                    if (mny <= screenHeight)
                    {
                        resultY = y;
                    }
                    else
                    {
                        // Bottom overflow takes the larger of moving the submenu up by its height
                        // and aligning its bottom with the host's bottom, but never above 0.
                        // Example: y 500, height 300, host 600 give max(200, 300) = 300, ending at
                        // 600.
                        resultY = Math.Max(0, Math.Max(y - popupItemsHostHeight, screenHeight - popupItemsHostHeight));
                    }
                }
                else
                {
                    // Opens to the left: the result equals cx minus the submenu width. Example: cx
                    // 600, width 150, submenu 200, host 800 give 400, so the right edge meets the
                    // item at 600.
                    resultX = dx - currentClientWidth - popupItemsHostWidth - 1;

                    if (mny <= screenHeight)
                    {
                        resultY = y;
                    }
                    else
                    {
                        //发生了显示溢出用户屏幕的情况
                        resultY = Math.Max(0, Math.Max(y - popupItemsHostHeight, screenHeight - popupItemsHostHeight));
                    }
                }

                // Absolute targets are turned into offsets from the item's own position.
                _popup.HorizontalOffset = resultX - cx;
                _popup.VerticalOffset = resultY - cy;
            }

            return true;

        }

        protected internal virtual void CloseSubMenu()
        {
            // The submenu is not closed while the shared current item is a different item anywhere
            // in this item's subtree, so a pending close timer does not collapse the branch
            // holding it.
            if (MenuBar.CurrentMenuItem != null && MenuBar.CurrentMenuItem != this && IsExist(MenuBar.CurrentMenuItem, this))
            {
                return;
            }
            else
                IsSubMenuOpen = false;
        }

        /// <summary>
        /// This is a recursive search of the whole subtree. Only MenuItem items are searched
        /// further; other items are skipped.
        /// </summary>
        private bool IsExist(MenuItem menuItem, MenuItem parentMenuItem)
        {
            // Direct children are checked first, then the search descends into each MenuItem
            // child; an item two levels down is found in the second call.
            if (parentMenuItem.Items.Contains(menuItem)) return true;
            foreach (MenuItem item in parentMenuItem.Items.OfType<MenuItem>())
            {
                if (IsExist(menuItem, item)) return true;
            }
            return false;
        }
        #endregion // End of Submenu Control Methods

        #region KeyBoard

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Keys act on MenuBar.CurrentMenuItem, which need not be this item, and nothing
            // happens while it is null.
            if (MenuBar.CurrentMenuItem == null)
            {
                //这里不要使用base.OnKeyDown, 以便让MainMenu进行处理.
                return;
            }
            DoKeyDown(e);
        }

        internal void DoKeyDown(KeyEventArgs e)
        {
            // Only the arrow keys and Enter are acted on; e.Handled is not set here.
            switch (e.Key)
            {
                case Key.Up:
                    OnUp();
                    break;
                case Key.Left:
                    OnLeft();
                    break;
                case Key.Right:
                    OnRight();
                    break;
                case Key.Down:
                    DoDown();
                    break;
                case Key.Enter:
                    OnEnter();
                    break;
            }
        }

        private void OnUp()
        {
            // Inside a PopupMenu it moves among the popup's items, and the fallback at index 0 is
            // the current item itself, so nothing changes. In a submenu, index 0 moves to the
            // parent item. A top-level bar item does nothing.
            MenuItem curItem = MenuBar.CurrentMenuItem;
            if (curItem.ParentMenu is PopupMenu)
            {
                MoveUp(curItem, MenuBar.CurrentMenuItem, curItem.ParentMenu.Items);
            }
            else
            {
                if (curItem.ParentMenuItem == null)
                {
                    return;
                }
                MoveUp(curItem, curItem.ParentMenuItem, curItem.ParentMenuItem.Items);
            }
        }

        private void MoveUp(MenuItem menuItem, MenuItem selectedMenuItem, ItemCollection collection)
        {
            // Searches backward for the nearest visible item; if every earlier item is hidden, the
            // current item stays. An index of -1 becomes -2, so the loop does not run.
            int start = collection.IndexOf(menuItem);
            if (start == 0)
            {
                MenuBar.CurrentMenuItem = selectedMenuItem;
            }
            else
            {
                start--;
                while (start >= 0)
                {
                    if (((MenuItem)collection[start]).IsVisible)
                    {
                        MenuBar.CurrentMenuItem = (MenuItem)collection[start];
                        return;
                    }
                    start--;
                }
            }
        }

        private void OnLeft()
        {
            // Items directly under a PopupMenu ignore Left.
            MenuItem curItem = MenuBar.CurrentMenuItem;
            if (curItem.ParentMenu is PopupMenu)
            {
                return;
            }
            // A top-level bar entry moves to the previous bar entry without skipping hidden ones
            // and stays put at index 0.
            if (curItem.ParentMenuItem == null)
            {
                int index = curItem.ParentMenu.Items.IndexOf(curItem);
                if (index == 0)
                {
                    return;
                }
                MenuBar.CurrentMenuItem = (MenuItem)curItem.ParentMenu.Items[index - 1];
            }
            else
            {
                int index = curItem.ParentMenuItem.Items.IndexOf(curItem);
                // In a submenu only the first child reacts, and only when it lies within a popup
                // menu or its parent is itself a submenu item; focus then returns to that parent.
                if (index != 0 || (!IsPopupMenu(curItem) && curItem.ParentMenuItem.ParentMenuItem == null))
                {
                    return;
                }
                else MenuBar.CurrentMenuItem = curItem.ParentMenuItem;
            }
        }

        private void OnRight()
        {
            MenuItem curItem = MenuBar.CurrentMenuItem;
            bool isPopupMenu = IsPopupMenu(curItem);
            // A top-level bar entry moves to the next bar entry and stays put at the last one.
            if (curItem.ParentMenuItem == null && !isPopupMenu)
            {
                int count = curItem.ParentMenu.Items.IndexOf(curItem) + 1;
                if (curItem.ParentMenu.Items.Count == count)
                {
                    return;
                }
                else MenuBar.CurrentMenuItem = (MenuItem)curItem.ParentMenu.Items[count];
            }
            else
            {
                // Elsewhere, Right opens the current item's submenu and moves to its first child,
                // which need not be visible; an item without children does nothing.
                if (curItem.Items.Count == 0)
                {
                    return;
                }

                MenuBar.CurrentMenuItem.IsSubMenuOpen = true;
                MenuBar.CurrentMenuItem = (MenuItem)curItem.Items[0];

            }
        }

        private void DoDown()
        {
            MenuItem curItem = MenuBar.CurrentMenuItem;
            // Inside a PopupMenu it moves to the next visible sibling; a top-level bar entry moves
            // into its first child without opening the submenu here; a submenu item moves to the
            // next visible sibling.
            if (curItem.ParentMenu is PopupMenu)
            {
                MoveDown(curItem, curItem.ParentMenu.Items);
            }
            else if (curItem.ParentMenuItem == null)
            {
                if (curItem.Items.Count != 0)
                {
                    MenuBar.CurrentMenuItem = (MenuItem)MenuBar.CurrentMenuItem.Items[0];
                }
            }
            else MoveDown(curItem, curItem.ParentMenuItem.Items);
        }

        private void MoveDown(MenuItem menuItem, ItemCollection collection)
        {
            // At the last item nothing changes. Hidden items are skipped, and the current item
            // stays if every later one is hidden.
            int count = collection.IndexOf(menuItem) + 1;
            if (collection.Count == count)
            {
                return;
            }
            for (; count < collection.Count; count++)
            {
                if (((MenuItem)collection[count]).IsVisible)
                {
                    MenuBar.CurrentMenuItem = (MenuItem)collection[count];
                    return;
                }
            }
        }

        private void OnEnter()
        {
            MenuItem enterMenu = MenuBar.CurrentMenuItem;
            if (enterMenu != null)
            {
                // Only the enabled check happens now. The click is deferred through the dispatcher
                // and then runs on whichever item is current at that time.
                if (!enterMenu.IsEnabled) return;
                Dispatcher.BeginInvoke(() =>
                {
                    if (MenuBar.CurrentMenuItem != null)
                    {
                        MenuBar.CurrentMenuItem.ItemClick();
                    }
                });
            }
        }

        private bool IsPopupMenu(MenuItem menuItem)
        {
            // Returns true if this item or any ancestor item has a PopupMenu as its ParentMenu,
            // checking recursively and giving false past the top.
            if (menuItem == null)
            {
                return false;
            }
            else if (menuItem.ParentMenu is PopupMenu)
            {
                return true;
            }
            return IsPopupMenu(menuItem.ParentMenuItem);
        }

        #endregion
        #region IControl Members

        /// <summary>
        /// Explicit IControl members forward to the control's own properties.
        /// </summary>
        string IControl.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        bool IControl.Focus()
        {
            return Focus();
        }

        bool IControl.IsEnabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        bool IControl.IsTabStop
        {
            get { return IsTabStop; }
            set { IsTabStop = value; }
        }

        double IControl.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        double IControl.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        #endregion

        #region IUserLimitControl Members

        /// <summary>
        /// Maps to the same IsEnabled that IControl exposes.
        /// </summary>
        bool IUserLimitControl.IsEnabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        #endregion
    }
}
