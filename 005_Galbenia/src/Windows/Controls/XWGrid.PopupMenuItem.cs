using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 右键菜单的显示条件：提供菜单项的名称、每一项的显示条件和各项的子项
        /// </summary>
        public interface ICondition
        {
            /// <summary>
            /// 获取所控制的菜单项的名称
            /// </summary>
            string[] GetControlItemsName();

            /// <summary>
            /// 获取菜单项的显示条件
            /// </summary>
            ConditionDelegate DisplayCondition(string name);

            /// <summary>
            /// 获取项的子项；名称为空时获取顶层的各项
            /// </summary>
            Dictionary<string, ItemMessage> GetItem(string name);
        }

        /// <summary>
        /// 右键菜单项
        /// </summary>
        public interface IPopupMenuItem
        {
            /// <summary>
            /// 该菜单是否被设置在分割线的下方
            /// </summary>
            bool IsBeginGroup(string name);
        }

        /// <summary>
        /// 右键菜单项的信息：单击时的处理、是否可用、是否在分割线下方、子项和附带的数据
        /// </summary>
        public class ItemMessage
        {
            public ItemMessage()
            {
                // 菜单项默认可用，只有明确设为false的项才被禁用
                this.IsEnable = true;
            }

            /// <summary>
            /// 单击菜单项时的处理；为空的项只展开它的子项
            /// </summary>
            public EventHandler Handler { get; set; }

            /// <summary>
            /// 菜单项是否可用
            /// </summary>
            public bool IsEnable { get; set; }

            /// <summary>
            /// 菜单项是否被设置在分割线的下方
            /// </summary>
            public bool IsBeginGroup { get; set; }

            /// <summary>
            /// 子项
            /// </summary>
            public Dictionary<string, ItemMessage> SubItemList { get; set; }

            /// <summary>
            /// 附带的数据，菜单项创建后作为它的Tag
            /// </summary>
            public object Tag { get; set; }
        }

        /// <summary>
        /// 添加列菜单项的Tag：菜单项所分配的列或基本信息列的名称
        /// </summary>
        internal class MenuItemTag
        {
            private MenuItem menuItem;

            public MenuItemTag(MenuItem menuItem)
            {
                this.menuItem = menuItem;
            }

            /// <summary>
            /// 菜单项所分配的列
            /// </summary>
            public Column Column { get; set; }

            /// <summary>
            /// 基本信息列的名称，格式为 $类型$主键字段$显示字段
            /// </summary>
            public string ColumnName { get; set; }

            /// <summary>
            /// 是否是基本信息列
            /// </summary>
            public bool IsBaseInfoColumn { get; set; }

            /// <summary>
            /// 是否是基本信息的定制字段
            /// </summary>
            public bool IsCustomField { get; set; }

            /// <summary>
            /// 定制字段所挂靠的主键字段
            /// </summary>
            public string OwnKeyField { get; set; }
        }
    }
}
