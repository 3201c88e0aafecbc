/*
 * Enumerates the basic-information categories with fixed ordinals 0 to 28. BaseFieldCaptionHelper
 * switches on these values to choose field ranges and to map type names, and it treats btNo as the
 * no-type fallback.
 */
namespace Galbenia.Windows.Controls {

    /// <summary>
    /// 基础信息类型。
    /// </summary>
    public enum BasicType {
        btNo = 0,
        btAtype = 1,
        btPtype = 2,
        btBtype = 3,
        btEtype = 4,
        btKtype = 5,
        btDtype = 6,
        btRtype = 7,
        btVchType = 8,
        btMtype = 9,
        btZtype = 10,
        btNType = 11,
        btCtype = 12,
        btFtype = 13,
        btFMtype = 14,
        btStype = 15,
        btSXtype = 16,
        btZCType = 17,
        btFDType = 18,
        btFDCType = 19,
        btFDUType = 20,
        btLXType = 21,
        btFACType = 22,
        btPPType = 23,
        btKWType = 24,
        btAll = 25,
        btMdType = 26,
        btXJType = 27,
        btSLType = 28,
    }
}
