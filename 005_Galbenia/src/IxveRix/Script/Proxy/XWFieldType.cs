namespace Galbenia.IxveRix.Script.Proxy
{
    /// <summary>
    /// 域类型
    /// </summary>
    public enum XWFieldType
    {
        ///<summary>
        /// 文字类型
        ///</summary>
        Text=0, 
        /// <summary>
        /// 数字类型
        /// </summary>
        Number=1, 
        /// <summary>
        /// 日期类型
        /// </summary>
        Date=2,
        /// <summary>
        /// 自定义辅助核算类型
        /// </summary> 
        CustomBaseInfo=3,
        /// <summary>
        /// CheckBox
        /// </summary>
        CheckBox=4,
        /// <summary>
        /// 下拉列表类型
        /// </summary>
        DropDown=5
    }
}
