/*
 * Drives the function picker dialog. A case-insensitive table of built-in report functions, each
 * with a category and help text, is built once per process and then grouped by category.
 * Initialize fills the tree with one expanded node per category holding its function names, and
 * shows the help for Abs. Selecting a tree node looks up the node's text in the table and shows
 * that function's name and description. CreateForm loads the dialog layout from a markup file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Galbenia.Windows.Controls;
using Galbenia.Windows.Gaml;
using TreeView = Galbenia.Windows.Controls.TreeView;

namespace Galbenia.Report.UI
{
    /// <summary>
    /// 函数功能列表响应处理对象
    /// </summary>
    public class ChooseFunctionAction : PageAction<ChooseFunctionForm>
    {
        /// <summary>
        /// 函数功能字典（Key=函数名称，Value=函数信息）
        /// </summary>
        private readonly static IDictionary<string, SFunction> dictFunction;

        /// <summary>
        /// 函数类别字典（Key=类别名称，Value=函数名称集合）
        /// </summary>
        private readonly static IDictionary<string, IList<SFunction>> dictFunctionClass;

        /// <summary>
        /// 构造（静态）函数功能集合
        /// </summary>
        static ChooseFunctionAction()
        {
            // The function table is built first because the grouping loop below reads it. Both
            // tables are filled only here and are only read afterwards.
            dictFunction = _InitDictFunction();

            //将函数按类别组成集合
            dictFunctionClass = new Dictionary<string, IList<SFunction>>(StringComparer.InvariantCultureIgnoreCase);
            // Groups functions by ClassName. The current table gives four categories: 字符串函数
            // (Copy), 数值函数 (Abs, Trunc, Round), 日期函数 (IncDay, DaysInterval) and 时间函数 (IncMinute,
            // MinutesInterval).
            foreach (KeyValuePair<string, SFunction> item in dictFunction)
            {
                // Category names are compared ignoring case, so names that differ only in letter
                // case share one list, keyed by the first spelling seen.
                if (dictFunctionClass.ContainsKey(item.Value.ClassName))
                {
                    dictFunctionClass[item.Value.ClassName].Add(item.Value);
                }
                else
                {
                    IList<SFunction> fclsList = new List<SFunction>();
                    fclsList.Add(item.Value);

                    dictFunctionClass.Add(item.Value.ClassName, fclsList);
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            //加载函数类别及函数树视图列表
            _InitTreeView(Form.tvFunction);

            //加载默认函数信息
            if (dictFunction.ContainsKey("Abs"))
            {
                // The default help is looked up by name and does not depend on which tree node is
                // checked.
                SFunction func = dictFunction["Abs"];

                Form.tlFunctionName.Text = func.Name;
                Form.meDescription.Text = func.Description;
            }
        }

        /// <summary>
        /// 加载函数类别及函数树视图列表
        /// </summary>
        /// <param name="tvFunction"></param>
        private void _InitTreeView(TreeView tvFunction)
        {
            TreeNodeCollection nodes = new TreeNodeCollection();

            // Counts function nodes across all categories, not per category, so only the very
            // first function added to the tree gets checked.
            int srcFuncRootIdx = 0;
            foreach (KeyValuePair<string, IList<SFunction>> clsItem in dictFunctionClass)
            {
                // Category nodes carry the category name as their text and start expanded. Their
                // text normally has no entry in dictFunction, so selecting one leaves the shown
                // help unchanged.
                TreeNode type = new TreeNode
                {
                    Text = clsItem.Key,
                    IsExpanded = true
                };

                foreach (SFunction item in clsItem.Value)
                {
                    // Function nodes are leaves whose text is the function name, the same key the
                    // selection handler looks up.
                    TreeNode func = new TreeNode
                    {
                        Text = item.Name
                    };

                    //默认选中第一个函数
                    if (srcFuncRootIdx == 0)
                    {
                        func.IsChecked = true;
                    }
                    srcFuncRootIdx++;

                    ((List<TreeNode>)type.ChildNodes).Add(func);
                }

                ((List<TreeNode>)nodes).Add(type);
            }

            // The finished collection is assigned in one step, replacing the tree's contents as a
            // whole.
            tvFunction.DataSource = nodes;
        }

        /// <summary>
        /// 构造函数功能字典
        /// </summary>
        private static IDictionary<string, SFunction> _InitDictFunction()
        {
            // Keys ignore case, so a later Add whose name differs only in letter case throws
            // ArgumentException. Inside the static constructor, that would stop the type from
            // initializing.
            IDictionary<string, SFunction> dict = new Dictionary<string, SFunction>(StringComparer.InvariantCultureIgnoreCase);

            #region 常用函数
            //字符串
            dict.Add("Copy", new SFunction("Copy", "字符串函数", "功能：取字符串中的部分内容\r\n"
                + "参数：Copy(Str, Index, Count)\r\n\r\n"
                + "说明：\r\n　第一个参数 Str 为字符串；\r\n"
                + "　第二个参数 Index 为起始位置，传值 1 说明从第一个字符开始取；\r\n"
                + "　第三个参数 Count 为取字符个数，要求 >=1，如果大于字段串长度，会自动取为字段串长度，最大长度为256字符。\r\n\r\n"
                + "例子：\r\n　“Copy(商品名称, 1, 8)”取“商品名称”字段值的前8个字符（四个汉字）\r\n"));

            //数值
            dict.Add("Abs", new SFunction("Abs", "数值函数", "功能：取数值的绝对值\r\n\r\n"
                + "参数：Abs(X)\r\n\r\n"
                + "说明：\r\n　参数 X 为数值变量\r\n\r\n"
                + "例子：\r\n　“Abs(金额)”取“金额”字段的绝对值"));
            dict.Add("Trunc", new SFunction("Trunc", "数值函数", "功能：取数值的整数部分\r\n\r\n"
                + "参数：Trunc(X)\r\n\r\n"
                + "说明：\r\n　参数 X 为数值变量\r\n\r\n"
                + "例子：\r\n　“Trunc(金额)”取“金额”字段的整数部分"));
            dict.Add("Round", new SFunction("Round", "数值函数", "功能：取数值的四舍五入值\r\n\r\n"
                + "参数：Round(X,n)\r\n\r\n"
                + "说明：\r\n　参数 X 为数值变量\r\n"
                + "　参数 n 为四舍五入到小数点后第几位，0为取整数。\r\n\r\n"
                + "例子：\r\n　“Round(金额,2)”取“金额”四舍五入到两位小数。"));


            //日期
            dict.Add("IncDay", new SFunction("IncDay", "日期函数", "功能：日期加天数返回新的日期\r\n\r\n"
                + "参数：IncDay(Date, Days)\r\n\r\n"
                + "说明：\r\n　第一个参数 Date 为日期，要求值采用标准格式，如“2005-10-08”；\r\n"
                + "　第二个参数 Days 为要加的天数\r\n\r\n"
                + "例子：\r\n　“IncDay(单据日期, 1)”取“单据日期”加一天，如果“单据日期”值为“2005-01-31”，则结果为“2005-02-01”\r\n"));
            // Help text is shown verbatim in meDescription. The \r\n pairs break lines, and the
            // full-width spaces indent the notes.
            dict.Add("DaysInterval", new SFunction("DaysInterval", "日期函数", "功能：日期减日期返回天数\r\n\r\n"
                + "参数：DaysInterval(Date1, Date2)\r\n\r\n"
                + "说明：\r\n　参数 Date1 和 Date2 为日期，要求值采用标准格式，如“2005-10-08”；\r\n"
                + "　不管 Date1 > Date2 还是 Date1 < Date2，返回值都是正的\r\n\r\n"
                + "例子：\r\n　“DaysInterval(单据日期, 过帐日期)”取“单据日期”和“过帐日期”之间的天数，如果值分别为“2005-01-31”、“2005-02-01”，则结果为“1”\r\n"));

            //时间
            dict.Add("IncMinute", new SFunction("IncMinute", "时间函数", "功能：时间加分钟数返回新的时间\r\n\r\n"
                + "参数：IncMinute(Time, Minutes)\r\n\r\n"
                + "说明：\r\n　第一个参数 Time 为时间，要求值采用标准格式，如“12:23:56”；\r\n"
                + "　第二个参数 Minutes 为要加的分钟数\r\n\r\n"
                + "例子：\r\n　“IncMinute(创建时间, 1)”取“创建时间”加一分钟，如果“创建时间”值为“23:59:00”，则结果为“00:00:00”"));
            dict.Add("MinutesInterval", new SFunction("MinutesInterval", "时间函数", "功能：时间减时间返回分钟数\r\n\r\n"
                + "参数：MinutesInterval(Time1, Time2)\r\n\r\n"
                + "说明：\r\n　参数 Time1 和 Time2 为时间，要求值采用标准格式，如“12:23:56”；\r\n"
                + "　不管 Time1 > Time2 还是 Time1 < Time2，返回值都是正的\r\n\r\n"
                + "例子：\r\n　“MinutesInterval(创建时间, 修改时间)”取“创建时间”和“修改时间”之间的分钟数，如果值分别为“23:00:00”、“22:59:00”，则结果为“1”\r\n"));
            #endregion

            return dict;
        }


        /// <summary>
        /// 函数选中修改时响应处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DoTreeViewSelectionChanged(object sender, EventArgs e)
        {
            TreeView tv = (sender as TreeView);
            TreeNode node = tv.SelectedNode;
            string key = node.Text;

            SFunction func;
            // TryGetValue matches ignoring case. A miss, such as a category node, leaves the
            // previous name and description on screen.
            if (dictFunction.TryGetValue(key, out func))
            {
                Form.tlFunctionName.Text = func.Name;
                Form.meDescription.Text = func.Description;
            }
        }

        /// <summary>
        /// 节点鼠标单击响应处理，无处理动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DoTreeNodeClick(object sender, EventArgs e)
        {
            //无处理动作
        }

        /// <summary>
        /// 节点鼠标双击响应处理，无处理动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DoTreeNodeDoubleClick(object sender, EventArgs e)
        {
            //无处理动作
        }

        /// <summary>
        /// 关闭表单响应处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DoClose(object sender, EventArgs e)
        {
            Form.Close();
        }

        /// <summary>
        /// 选择函数确认响应处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void DoChoose(object sender, EventArgs e)
        {
            Form.DoOk();
        }


        public ChooseFunctionAction(ChooseFunctionForm form) : base(form) {}

        public ChooseFunctionAction() {}

        protected override ChooseFunctionForm CreateForm()
        {
            // The dialog is read from markup at this relative path rather than built in code.
            return GamlReader.LoadForm<ChooseFunctionForm>("UI/ChooseFunction.gaml");
        }



        /// <summary>
        /// Value type holding a function's name, category and help text. Its fields are set only by
        /// its constructors and exposed read-only.
        /// </summary>
        private struct SFunction
        {
            private string name;
            private string className;
            private string description;

            /// <summary>
            /// Gives no category, so ClassName is the empty string, and the grouping loop would
            /// place such a function under a category node with blank text.
            /// </summary>
            public SFunction(string name, string description)
            {
                this.name = name;
                this.className = string.Empty;
                this.description = description;
            }

            public SFunction(string name, string className, string description)
            {
                this.name = name;
                this.className = className;
                this.description = description;
            }


            public string Name
            {
                get { return name; }
            }

            public string ClassName
            {
                get { return className; }
            }

            public string Description
            {
                get { return description; }
            }
        }
    }
}
