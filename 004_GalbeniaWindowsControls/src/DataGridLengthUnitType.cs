/*
 * Ways a data grid column width is measured or sized.
 */
namespace Galbenia.Windows.Controls
{
    internal enum DataGridLengthUnitType
    {
        Auto,        
        Pixel,        
        SizeToCells,        
        SizeToHeader
    }
}
