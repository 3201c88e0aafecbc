/*
 * Keeps the application's main menu and turns it into a tree of MenuItemNode values, caching each
 * live menu item by name so that a tree from the server can be matched back to real items. The
 * first time a config is applied, the menu as built is snapshotted as the design tree, and reset
 * rebinds that snapshot. Applying a tree makes it the menu's data source and then saves it through
 * DataServiceProxy. The skin calls set the current skin and push it to the main form, the popup
 * forms and, when there is an MDI panel, the MDI forms.
 */
namespace Galbenia.Windows.Common {
	using System;
	using System.Collections.Generic;
    using Galbenia.Common;
    using Galbenia.Net;
    using Galbenia.Web.Script.Proxy;
    using Galbenia.Windows.Controls;

    /// <summary>
    /// Provides support for UI customization in your application.<br/>
    /// </summary>
    public static class UICustomization 
    {
        /// <summary>
        /// Assigned only through the internal setter; the getter throws while it is null, so every
        /// tree, apply and save path needs it set first.
        /// </summary>
        private static MenuBar mainMenu;

        /// <summary>
        /// Gets the main menu.<br/>
        /// The main menu of the application.
        /// </summary>
        public static MenuBar MainMenu {
            get {
                if( mainMenu == null ) {
                    throw new InvalidOperationException( "找不到主菜单" );
                }
                return mainMenu;
            }
            internal set {
                mainMenu = value;
            }
        }
        private static MenuItemNode designMainMenuNode;
        /// <summary>
        /// Rebuilt from scratch on each tree walk and filled only there, which is why the server
        /// path checks it is non-null before matching names.
        /// </summary>
        private static IDictionary<string, MenuItem> menuItemCache;

        /// <summary>
        /// Gets current menu in the menu tree.
        /// </summary>
        /// <returns>The menu tree.</returns>
        public static MenuItemNode GetMainMenuTree() {
            return GetMainMenuTree( false );
        }
        /// <summary>
        /// saveProps is true only for the design snapshot, so only that tree records visibility,
        /// text and group breaks.
        /// </summary>
        private static MenuItemNode GetMainMenuTree( bool saveProps ) {
            menuItemCache = new Dictionary<string, MenuItem>();
            MenuItemNode root = new MenuItemNode();
            root.Text = "根";
            GetMenuTree( root, MainMenu, saveProps );
            return root;
        }

        /// <summary>
        /// Depth-first: each node's children are filled before the node is appended, so ChildNodes
        /// keeps the menu's item order.
        /// </summary>
        private static void GetMenuTree( MenuItemNode parentNode, System.Windows.Controls.ItemsControl control, bool saveProps ) {
            foreach( MenuItem menuItem in control.Items ) {
                MenuItemNode node = GetMenuItemNode( menuItem, saveProps );
                GetMenuTree( node, menuItem, saveProps );
                parentNode.ChildNodes.Add( node );
            }
        }

        private static MenuItemNode GetMenuItemNode( MenuItem menuItem, bool saveProps ) {
            MenuItemNode itemNode = new MenuItemNode();
            string name = menuItem.Name;
            // An unnamed item takes its Tag's string, which is written back into Name so later
            // walks and the cache agree. An item with neither throws and aborts the whole walk. A
            // duplicate name overwrites the earlier cache entry.
            if( string.IsNullOrEmpty( name ) ) {
                if( string.IsNullOrEmpty( name ) && menuItem.Tag != null ) {
                    name = menuItem.Tag.ToString();
                }
                if( string.IsNullOrEmpty( name ) ) {
                    throw new InvalidOperationException( "取不到菜单项的 Name 或 Tag" );
                }
                menuItem.Name = name;
            }
            menuItemCache[ name ] = menuItem;
            itemNode.Name = name;
            itemNode.MenuItem = menuItem;
            itemNode.ActionName = menuItem.ActionName;
            itemNode.ActionExecuteParam = menuItem.ActionExecuteParam;
            if( saveProps ) {
                itemNode.IsVisible = menuItem.IsVisible;
                itemNode.Text = menuItem.Text;
                itemNode.BeginGroup = menuItem.BeginGroup;
            }
            return itemNode;
        }

        internal static void ApplyMainMenuConfigFromServer( object configDataFromServer ) {
            if( configDataFromServer == null ) throw new ArgumentNullException( "configDataFromServer" );
            // Runs first because it fills menuItemCache when no design snapshot exists yet.
            CheckSaveMainMenuDesignConfig();
            MenuItemNode rootNode = (MenuItemNode)ObjectUtils.ConvertToType<MenuItemNode>( configDataFromServer );
            if( menuItemCache == null ) throw new InvalidOperationException();
            // Only the root's descendants are looked up. A node whose name is not in the cache
            // gets a null MenuItem.
            InitMenuItemNode( rootNode );
            // This public overload also saves the tree, so a config received from the server is
            // sent back to it.
            ApplyMainMenuConfig( rootNode );
        }

        private static void InitMenuItemNode( MenuItemNode parentNode ) {
            foreach( MenuItemNode itemNode in parentNode.ChildNodes ) {
                itemNode.MenuItem = FindMenuItemByName( itemNode.Name );
                InitMenuItemNode( itemNode );
            }
        }

        private static MenuItem FindMenuItemByName( string name ) {
            MenuItem result;
            if( menuItemCache.TryGetValue( name, out result ) ) {
                return result;
            }
            else {
                return null;
            }
        }

        private static void SaveMainMenuConfig( object configData ) {
            DataServiceProxy serverProxy = new DataServiceProxy();
            string menuId = GetMenuId( MainMenu );
            // Both callbacks are empty, so neither success nor failure is reported to the caller.
            serverProxy.SaveMenuConfig( menuId, configData, delegate() {
            }, delegate( Exception ex ) {
            } );
        }

        internal static string GetMenuId( MenuBar mainMenu ) {
            string menuId = mainMenu.Name;
            // For example, a menu bar with an empty Name is saved under the id "mainMenu".
            if( string.IsNullOrEmpty( menuId ) ) menuId = "mainMenu";
            return menuId;
        }

        /// <summary>
        /// 应用新的菜单配置，立即保存到服务器。
        /// </summary>
        public static void ApplyMainMenuConfig( MenuItemNode rootNode ) {
            // The snapshot is taken before the data source is replaced, so it records the menu as
            // originally built.
            CheckSaveMainMenuDesignConfig();
            DoApplyMainMenuConfig( rootNode );
            SaveMainMenuConfig( rootNode );
        }

        private static void DoApplyMainMenuConfig( MenuItemNode rootNode ) {
            MainMenu.DataSource = rootNode;
        }

        private static void CheckSaveMainMenuDesignConfig() {
            if( designMainMenuNode != null ) return;
            designMainMenuNode = GetMainMenuTree( true );
        }

        internal static MenuItemNode GetDesignMainMenuTree() {
            CheckSaveMainMenuDesignConfig();
            return designMainMenuNode;
        }

        /// <summary>
        /// Resets and applies the main menu design.
        /// </summary>
        public static void ResetMainMenuConfig() {
            // If no config was ever applied, no design tree exists and reset does nothing.
            // Otherwise it rebinds the design tree and saves null.
            if( designMainMenuNode == null ) return;
            DoApplyMainMenuConfig( designMainMenuNode );
            SaveMainMenuConfig( null );
        }

        internal static SkinConfigData DefaultSkinConfig {
            get {
                return UISkin.DefaultSkinConfig.Clone();
            }
        }

        internal static SkinConfigData CurrentSkinConfig {
            get {
                return UISkin.CurrentSkinConfig.Clone();
            }
            set {
                // Assigns the value without cloning it and does not apply it to any form.
                UISkin.CurrentSkinConfig = value;
            }
        }

        /// <summary>
        /// Applies the specified skin config.
        /// </summary>
        /// <param name="configData">The config data.</param>
        public static void ApplyUserSkinConfig( SkinConfigData configData ) {
            // The current skin is recorded before the forms are updated. Null forms are skipped in
            // the per-form overload.
            UISkin.CurrentSkinConfig = configData;
            ApplyUserSkinConfig( configData, PageManager.MainForm );
            ApplyUserSkinConfig( configData, PageManager.PopupForms );
            if( PageManager.HasMDIPanel ) {
                ApplyUserSkinConfig( configData, PageManager.MDIForms );
            }
        }

        private static void ApplyUserSkinConfig( SkinConfigData configData, Form[] forms ) {
            foreach( Form form in forms ) {
                ApplyUserSkinConfig( configData, form );
            }
        }

        /// <summary>
        /// Applies the specified skin config to the specified form.
        /// </summary>
        /// <param name="configData">The config data.</param>
        /// <param name="form">The form.</param>
        public static void ApplyUserSkinConfig( SkinConfigData configData, Galbenia.Windows.Controls.Form form ) {
            if( form == null ) return;
            form.ApplyUserSkinConfig( configData );
        }

        /// <summary>
        /// Resets the skin to default and applies it.
        /// </summary>
        public static void ResetUserSkinConfig() {
            // Passes UISkin.DefaultSkinConfig itself, not the Clone result that the
            // DefaultSkinConfig property returns.
            ApplyUserSkinConfig(UISkin.DefaultSkinConfig );
        }

    }
}
