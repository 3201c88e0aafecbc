namespace Galbenia.Windows.Controls
{
    public partial class XWGrid
    {
        /// <summary>
        /// 进入下一层前记下的本层状态，回到上一层时据此恢复页码、每页数量和所选行
        /// </summary>
        internal class LayerInfo
        {
            /// <summary>
            /// 所选行的序号
            /// </summary>
            public int SelectedRowIndex { get; set; }

            /// <summary>
            /// 页码
            /// </summary>
            public int PageIndex { get; set; }

            /// <summary>
            /// 每页数量
            /// </summary>
            public int PageSize { get; set; }

            /// <summary>
            /// 该层的父级ID
            /// </summary>
            public string ParentId { get; set; }
        }
    }
}
