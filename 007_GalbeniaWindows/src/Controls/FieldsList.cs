/*
 * Field identifiers whose implicit numbers carry their grouping: members are numbered from 0 in
 * declaration order, and each block under a bt comment forms one unbroken range of numbers for its
 * base-information type.
 */
namespace Galbenia.Windows.Controls {

    /// <summary>
    /// 字段列表。
    /// BaseFieldCaptionHelper 按序号判断字段所属的基础信息类型：每类的字段连续排列，
    /// 从 GetBeginFieldList 给出的字段到 GetEndFieldList 给出的字段为止；
    /// flNull 及其之前、flNDigital1 及其之后的不是基础信息字段。
    /// </summary>
    public enum FieldsList {
        /// <summary>
        /// flNull is 0 and each later member is one higher, for example flARowIndex 1, flAFullName
        /// 3 and FLMCustomerCount 4; inserting a member anywhere shifts every later number and
        /// every range after it.
        /// </summary>
        flNull,

        // btAtype
        flARowIndex,
        flAUserCode,
        flAFullName,

        // btPtype
        FLMCustomerCount,
        /// <summary>
        /// FLMCustomerCount above sits in the btPtype block despite its different prefix:
        /// membership follows position, not the name.
        /// </summary>
        flPUserCode,
        flPFullName,
        FLPIsDel,

        // btBtype
        flBUserCode,
        flBFullName,
        flBAreaTypeName,

        // btEtype
        FLESupplierType,
        flEUserCode,
        flEFullName,
        FLEIsDel,

        // btKtype
        FLKIsServe,
        flKUserCode,
        flKFullName,
        FLKIsDel,

        // btDtype
        FLDFit,
        flDUserCode,
        flDFullName,
        FLDIsDel,

        // btRtype
        FLROrigin,
        flRUserCode,
        flRFullName,
        FLRIsDel,

        // btVchType
        flVVchtype,
        flVFullname,

        // btMtype
        FLMISBind,
        flMUserCode,
        flMFullName,
        FLMIsDel,

        // btZtype
        FLZAlias,
        flZUserCode,
        flZFullName,
        FLZIsDel,

        // btCtype
        flCAlias,
        flCUserCode,
        flCFullname,
        flCRowIndex,

        // btFtype
        flFWPrice,
        flFUserCode,
        flFFullname,
        flFisStock,

        // btFMtype
        FLFMIsSale,
        flFMUsercode,
        flFMFullname,
        FLFMIsDel,

        // btStype
        FlSIsPos,
        flSUsercode,
        flSFullname,
        FLSIsDel,

        // btSXtype
        FLSXAlias,
        FLSXIsDel,

        // btZCType
        FLZCPrice,
        flZCUsercode,
        flZCFullname,
        FLZCIsDel,

        // btFDType
        FLFDType,
        flFDUsercode,
        flFDFullname,
        FLFDIsDel,

        // btFDCType
        FLFDCRemark,
        flFDCUsercode,
        flFDCFullname,
        FLFDCIsDel,

        // btFDUType
        FLFDUIsMarket,
        flFDUUsercode,
        flFDUFullname,
        FLFDUIsDel,

        // btLXType
        FLLXColor,
        flLXUsercode,
        flLXFullname,
        FLLXIsDel,

        // btFACType
        FLFACFullname,
        flFACUsercode,
        /// <summary>
        /// Distinct from FLFACFullname only by letter case, which C# treats as a different name;
        /// that one is 75 and this one is 77.
        /// </summary>
        flFACFullname,
        FLFACIsDel,

        // btPPType
        FlPPIsUnit,
        flPPUsercode,
        flPPFullname,
        FlPPIsDel,

        // btKWType
        flSLRowIndex,
        flKWUsercode,
        flKWFullname,

        // btNType：自由项目
        flNDigital1,
        /// <summary>
        /// flNDigital1 above is 86, so base-information fields run from 1 to 85; a new block has to
        /// go before flNDigital1 to fall inside those ranges.
        /// </summary>
        flVSF1,
        flVSF2,
        flVSF3,
        flVSF4,
        flVSF5,
        flVSF6,
        /// <summary>
        /// Last member, numbered 93.
        /// </summary>
        flNDigital2
    }
}
