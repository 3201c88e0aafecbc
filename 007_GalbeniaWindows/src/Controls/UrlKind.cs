namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 图片等资源地址的种类
    /// </summary>
    public enum UrlKind {
        /// <summary>
        /// 程序包中的资源
        /// </summary>
        ClientResource,

        /// <summary>
        /// 程序集内嵌的资源
        /// </summary>
        Embed,

        /// <summary>
        /// 服务器上的文件
        /// </summary>
        Server,

        /// <summary>
        /// 服务器上文件的缩略图
        /// </summary>
        Thumbnail
    }
}
