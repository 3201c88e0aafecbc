/*
 * Three display choices; Fill is the zero value, so the default.
 */
namespace Galbenia.Windows.Controls {
    /// <summary>
    /// 图片的显示方式
    /// </summary>
    public enum ImageDisplayMode {
        Fill,
        Uniform,
        Thumbnail
    }
}
