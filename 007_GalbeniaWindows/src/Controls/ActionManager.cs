/*
 * Keeps a process-wide registry of named actions and runs them by name. Registration fills two
 * maps kept in step, name to type and type to name. ExecuteAction consults the optional
 * PermitProvider, then either hands the call to a custom ActionExecutor or creates the registered
 * type, prepares it through its optional interfaces and calls Execute. Related actions come in two
 * layers: design-time lists registered in code, and user lists loaded from the client cache and
 * saved to the server, with a non-empty user list taking precedence. A further map records plug-in
 * types attached to an owner type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Galbenia.Common;
using Galbenia.Web.Script.Proxy;
using Galbenia.Net;
using Galbenia.Windows.Common;
using System.Collections;

namespace Galbenia.Windows.Controls
{
    /// <summary>
    /// 功能管理器
    /// </summary>
    public static class ActionManager
    {
        /// <summary>
        /// Name to action type; registering a name again replaces its type.
        /// </summary>
        private static IDictionary<string, Type> actions = new Dictionary<string, Type>();
        /// <summary>
        /// Reverse lookup for TryGetActionName; if one type is registered under several names, the
        /// last name registered wins.
        /// </summary>
        private static IDictionary<Type, string> actionMap = new Dictionary<Type, string>();

        /// <summary>
        /// Per source action name, the related action names declared in code.
        /// </summary>
        private static IDictionary<string, IList<string>> designCorrelativeActions = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Per source action name, the user's chosen related actions. The client cache consumer
        /// replaces this map wholesale, and the whole map is sent to the server on each save.
        /// </summary>
        private static IDictionary<string, IList<string>> userCorrelativeActions = new Dictionary<string, IList<string>>();

        private static IDictionary<Type, AttachTypeCollection> actionAttachs = new Dictionary<Type, AttachTypeCollection>();

        /// <summary>
        /// 注册一个功能类型
        /// </summary>
        /// <param name="actionName">功能名称</param>
        /// <param name="actionType">功能对应的类型</param>
        public static void RegisterAction(string actionName, Type actionType)
        {
            if (string.IsNullOrEmpty(actionName))
                throw new ArgumentNullException("actionName");
            if (actionType == null)
                throw new ArgumentNullException("actionType");
            // The type must implement IAction because ExecuteAction casts the created instance to
            // it.
            if (!typeof(IAction).IsAssignableFrom(actionType))
            {
                throw new InvalidOperationException(actionType.FullName + " 没有实现 IAction");
            }
            // 保存功能及其对应的类型
            actions[actionName] = actionType;
            actionMap[actionType] = actionName;
        }

        public static void RegisterAction<T>(string actionName) where T : IAction
        {
            RegisterAction(actionName, typeof(T));
        }

        public static void ExecuteAction(string actionName)
        {
            ExecuteAction(actionName, null);
        }

        public static void ExecuteAction(string actionName, ActionExecuteParam executeParam)
        {
            // A denied permission makes the call return silently, without an error.
            if (PermitProvider != null)
            {
                bool canExecute = PermitProvider.GetCanExecute(actionName);
                if (!canExecute)
                {
                    return;
                }
            }

            // A custom executor takes over completely, so the registration lookup and the
            // interface setup below are skipped.
            if (ActionExecutor != null) // 用户自定义的执行器
            {
                ActionExecutor.ExecuteAction(actionName, executeParam);
            }
            else
            {
                Type actionType;
                if (!actions.TryGetValue(actionName, out actionType))
                {
                    throw new InvalidOperationException(string.Format("功能 {0} 没有注册", actionName));
                }

                // Each call creates a fresh instance, which needs a public parameterless
                // constructor.
                IAction action = (IAction)Activator.CreateInstance(actionType);

                IActionLoading actionLoading = action as IActionLoading;
                if (actionLoading != null)
                {
                    // This runs before ActionName and ExecuteParam are set, so the loading step
                    // cannot see them.
                    actionLoading.DoActionLoading();
                }

                IActionEx actionEx = action as IActionEx;
                if (actionEx != null)
                {
                    actionEx.ActionName = actionName;
                    if (executeParam != null)
                    {
                        actionEx.ExecuteParam = executeParam;

                        IPageAction pageAction = action as IPageAction;

                        PageActionExecuteParam pageActionExecuteParam = executeParam as PageActionExecuteParam;
                        // Page parameters reach the action's Form only when the action is a page
                        // action and the parameter object is the page-specific kind.
                        if (pageAction != null && pageActionExecuteParam != null)
                        {
                            pageAction.Form.PageParams = pageActionExecuteParam.PageParams;
                        }
                    }
                }

                action.Execute();
            }
        }

        #region 相关功能

        public static void RegisterCorrelativeAction(string fromActionName, string toActionName)
        {
            // Both ends must already be registered, so register actions before relating them;
            // registering the same pair twice throws.
            CheckAction(fromActionName);
            CheckAction(toActionName);

            IList<string> toActionNames;
            if (!designCorrelativeActions.TryGetValue(fromActionName, out toActionNames))
            {
                toActionNames = new List<string>();
                designCorrelativeActions.Add(fromActionName, toActionNames);
            }
            if (toActionNames.Contains(toActionName))
                throw new InvalidOperationException(string.Format("“{0}”的相关功能“{1}”已注册", fromActionName, toActionName));
            toActionNames.Add(toActionName);
        }

        private static void CheckAction(string actionName)
        {
            if (!actions.ContainsKey(actionName))
            {
                throw new InvalidOperationException(string.Format("功能 {0} 没有注册", actionName));
            }
        }

        internal static IList<string> GetCanExecuteActions()
        {
            IList<string> toActionNames = new List<string>();
            foreach (string actionName in actions.Keys)
            {
                // Without a PermitProvider every registered action is returned.
                if (PermitProvider == null || PermitProvider.GetCanExecute(actionName))
                    toActionNames.Add(actionName);
            }
            return toActionNames;
        }

        internal static IList<string> GetUserCorrelativeActions(string fromActionName)
        {
            IList<string> toActionNames;
            if (!userCorrelativeActions.TryGetValue(fromActionName, out toActionNames))
            {
                toActionNames = new List<string>();
            }
            // A missing or empty user list falls back to the design-time list, which matches
            // SaveUserCorrelativeActions dropping empty lists.
            if (toActionNames.Count == 0)
            {
                toActionNames = GetDesignCorrelativeActions(fromActionName);
            }
            return toActionNames;
        }

        internal static void SaveUserCorrelativeActions(string fromActionName, IList<string> toActionNames)
        {
            if (string.IsNullOrEmpty(fromActionName))
                throw new ArgumentNullException("fromActionName");
            if (toActionNames == null)
                throw new ArgumentNullException("toActionNames");

            // An empty list removes the entry instead of being stored; otherwise the caller's list
            // object itself is stored.
            userCorrelativeActions.Remove(fromActionName);
            if (toActionNames.Count > 0)
            {
                userCorrelativeActions[fromActionName] = toActionNames;
            }
            DataServiceProxy proxy = new DataServiceProxy();
            // The whole user map is sent on every save, or null once the map is empty. Both
            // callbacks are empty, so the in-memory change stands whatever the server replies.
            object value = userCorrelativeActions.Count > 0 ? userCorrelativeActions : null;
            proxy.SaveCorrelativeActionConfig(value, delegate
            {
                // succeeded
            }, delegate(Exception ex)
            {
                // failed
            });
        }

        internal static IList<string> GetDesignCorrelativeActions(string fromActionName)
        {
            IList<string> toActionNames;
            if (!designCorrelativeActions.TryGetValue(fromActionName, out toActionNames))
            {
                // A fresh empty list is returned and not stored, so adding to it registers
                // nothing.
                toActionNames = new List<string>();
            }
            return toActionNames;
        }

        #endregion

        public static IActionPermitProvider PermitProvider { get; set; }

        internal static IActionExecutor ActionExecutor { get; set; }

        internal static Type CorrelativeActionConfigActionType { get; set; }

        internal static bool TryGetActionName(Type actionType, out string actionName)
        {
            return actionMap.TryGetValue(actionType, out actionName);
        }

        internal static void RegisterCorrelativeActionConfigClientCacheConsumer()
        {
            // Under this key the cached related-action config is handed to the consumer, whose
            // SetData replaces the user map.
            ClientSettings.RegisterClientCacheConsumer("__CorrelativeActionConfig",
                new CorrelativeActionConfigClientCacheConsumer());
        }

        private class CorrelativeActionConfigClientCacheConsumer : IClientCacheConsumer
        {
            #region IClientCacheConsumer 成员

            public void SetData(object value)
            {
                IDictionary<string, IList<string>> config =
                     ObjectUtils.ConvertToType<IDictionary<string, IList<string>>>(value);
                // A null conversion result leaves an empty map rather than null, so the lookups
                // above always have a dictionary to read.
                ActionManager.userCorrelativeActions = config != null ? config
                    : new Dictionary<string, IList<string>>();
            }

            #endregion
        }

        #region 功能插件

        /// <summary>
        /// Collects plug-in types per owner type; adding the same plug-in twice to one owner
        /// throws.
        /// </summary>
        internal static void RegisterAttachAction(Type ownerType, Type attachType)
        {
            AttachTypeCollection attachTypes;
            if (!actionAttachs.TryGetValue(ownerType, out attachTypes))
            {
                attachTypes = new AttachTypeCollection();
                actionAttachs[ownerType] = attachTypes;
            }
            if (attachTypes.Contains(attachType))
            {
                throw new InvalidOperationException(string.Format("{0} 已经注册为 {1} 的插件，不能注册两次",
                    attachType.FullName, ownerType.FullName));
            }
            attachTypes.Add(attachType);
        }

        internal static AttachTypeCollection GetActionAttachs(Type ownerType)
        {
            AttachTypeCollection attachTypes;
            if (!actionAttachs.TryGetValue(ownerType, out attachTypes))
            {
                // Callers get null, not an empty collection, when the owner has no plug-ins.
                return null;
            }
            return attachTypes;
        }

        #endregion
    }


    /// <summary>
    /// 功能的插件集合
    /// </summary>
    internal sealed class AttachTypeCollection : List<Type>
    {

    }
}
