/*
 * Maps basic-information types and field enum values to on-screen captions and ordinal ranges.
 * GetBaseFieldCaption takes the per-type bounds from GetBeginFieldList and GetEndFieldList and
 * filters the field with IsNotBasicField and IsVsfField. It then reads the caption from the shared
 * FieldHelp.FFieldConfig store. GetCaption pads or truncates a caption to the length of an edit
 * control's Label text and returns any overflow through an out parameter. The two lookup methods
 * lowercase a type name or a data-field name and map it to a BasicType or FieldsList value,
 * falling back to btNo and flNull.
 */
using System;
using System.Collections.Generic;

namespace Galbenia.Windows.Controls {

    /// <summary>
    /// 基础服务列名帮助类。
    /// </summary>
    public class BaseFieldCaptionHelper {

        /// <summary>
        /// 获取列名。
        /// </summary>
        /// <param name="basicType">基础信息类型。</param>
        /// <param name="fieldsList">字段类型。</param>
        public static string GetBaseFieldCaption(BasicType basicType, FieldsList fieldsList) {
            // The empty string is the result whenever any of the checks below fails.
            string result = "";
            // btNo returns an empty caption without consulting the range tables at all.
            if (basicType != BasicType.btNo) {
                // The comparison is on the underlying enum ordinals, so a field belongs to a type
                // when it lies inclusively between the type's begin and end members; membership
                // therefore depends entirely on the declared order of FieldsList.
                if (fieldsList >= GetBeginFieldList(basicType) && fieldsList <= GetEndFieldList(basicType)) {
                    // A field in range still gets a caption only when it is outside the
                    // IsNotBasicField ordinal bands, or when it is one of the six VSF fields,
                    // which pass even if they fall inside those bands.
                    if (!IsNotBasicField(fieldsList) || IsVsfField(fieldsList)) {
                        // Reading through the HHDictionary indexer creates and stores a blank
                        // FieldConfig for a field with no entry yet, so an unconfigured field
                        // yields that new object's DisplayCaption, which is null, instead of
                        // throwing.
                        result = FieldHelp.FFieldConfig[fieldsList].DisplayCaption;
                    }
                }
            }
            return result;
        }

        /// <summary>
        ///  卡片字段私有属性GetCaption。
        /// </summary>
        public static string GetCaption(string caption, TextEditBase teb, out string hhhuit) {
            // Both hint outputs are reset before any early return; the out parameter must be
            // assigned on every path, and a caption that fits leaves no hint behind.
            teb.HHHint = "";   //旧窗体里使用
            hhhuit = "";
            // Without a Label there is no reference width, so the caption is dropped and an empty
            // string is returned.
            if (teb.Label == null) return "";
            // The Label length is the target width; caption must not be null, or reading its
            // Length throws.
            int textLen = teb.Label.Length;  // Label标准文本字符长度
            int captionLen = caption.Length;
            // A caption shorter than the label is left-padded with one tab per missing character;
            // for a 4-character label and a 2-character caption, the loop runs for j = 2 and j = 3
            // and prefixes two tabs.
            if (textLen > captionLen) {
                for (int j = captionLen; j <= textLen - 1; j++) {
                    caption = "\t" + caption;
                }
            }
            // A longer caption is cut to the label's length and the full text is returned through
            // hhhuit; a 6-character caption with a 4-character label comes back as its first 4
            // characters. Equal lengths pass through unchanged.
            if (textLen < captionLen) {
                hhhuit = caption;
                caption = caption.Substring(0, textLen);
            }

            return caption;
        }

        /// <summary>
        /// 是否非基础信息字段。
        /// </summary>
        /// <param name="fieldsList">字段列表。</param>
        public static Boolean IsNotBasicField(FieldsList fieldsList) {
            // The test is on raw ordinals: a field counts as non-basic when it lies from
            // flNDigital1 up to ordinal 386, or from 0 up to flNull, with all bounds inclusive.
            int ord = (int)fieldsList;
            //是否自由项目字段
            return (ord >= (int)FieldsList.flNDigital1 && ord <= 386) || (ord >= 0 && ord <= (int)FieldsList.flNull);
        }

        /// <summary>
        /// 检查是否为VSF字段。
        /// </summary>
        /// <param name="fieldsList">字段类型。</param>
        public static Boolean IsVsfField(FieldsList fieldsList) {
            // A new list is built on every call, and membership is a linear Contains over exactly
            // the six VSF members.
            IList<FieldsList> AList = new List<FieldsList>();
            AList.Add(FieldsList.flVSF1);
            AList.Add(FieldsList.flVSF2);
            AList.Add(FieldsList.flVSF3);
            AList.Add(FieldsList.flVSF4);
            AList.Add(FieldsList.flVSF5);
            AList.Add(FieldsList.flVSF6);
            return AList.Contains(fieldsList);
        }


        #region 基础信息字段转化成整型成为枚举组值的下限边界值

        /// <summary>
        /// The cast turns the ordinal back into the enum without checking that the value is a
        /// declared member.
        /// </summary>
        public static FieldsList GetBeginFieldList(BasicType ABasicType) {
            return (FieldsList) GetBeginFieldsListOrd(ABasicType);
        }

        /// <summary>
        /// Returns the ordinal of the first field of the given type. btAll and btAtype share
        /// flARowIndex, and btNo maps to flNull. A type without a case here, such as btMdType,
        /// btXJType or btSLType, leaves the result at 0.
        /// </summary>
        public static int GetBeginFieldsListOrd(BasicType ABasicType) {
            var result = 0;
            switch (ABasicType) {
                case BasicType.btAll:
                    result = (int)FieldsList.flARowIndex;
                    break;
                case BasicType.btAtype:
                    result = (int)FieldsList.flARowIndex;
                    break;
                case BasicType.btPtype:
                    result = (int)FieldsList.FLMCustomerCount; 
                    break;
                case BasicType.btBtype:
                    result = (int)FieldsList.flBUserCode;
                    break;
                case BasicType.btEtype:
                    result = (int)FieldsList.FLESupplierType;
                    break;
                case BasicType.btKtype:
                    result = (int)FieldsList.FLKIsServe;
                    break;
                case BasicType.btDtype:
                    result = (int)(FieldsList.FLDFit);
                    break;
                case BasicType.btVchType:
                    result = (int)(FieldsList.flVVchtype);
                    break;
                case BasicType.btRtype:
                    result = (int)(FieldsList.FLROrigin);
                    break;
                case BasicType.btMtype:
                    result = (int)(FieldsList.FLMISBind);
                    break;
                case BasicType.btZtype:
                    result = (int)(FieldsList.FLZAlias);
                    break;
                case BasicType.btNType:
                    result = (int)(FieldsList.flNDigital1);
                    break;
                case BasicType.btCtype:
                    result = (int)(FieldsList.flCAlias);
                    break;
                case BasicType.btFtype:
                    result = (int)(FieldsList.flFWPrice);
                    break;
                case BasicType.btFMtype:
                    result = (int)(FieldsList.FLFMIsSale);
                    break;
                case BasicType.btStype:
                    result = (int)(FieldsList.FlSIsPos);
                    break;
                case BasicType.btSXtype:
                    result = (int)(FieldsList.FLSXAlias);
                    break;
                case BasicType.btZCType:
                    result = (int)(FieldsList.FLZCPrice);
                    break;
                case BasicType.btFDType:
                    result = (int)(FieldsList.FLFDType);
                    break;
                case BasicType.btFDCType:
                    result = (int)(FieldsList.FLFDCRemark);
                    break;
                case BasicType.btFDUType:
                    result = (int)(FieldsList.FLFDUIsMarket);
                    break;
                case BasicType.btLXType:
                    result = (int)(FieldsList.FLLXColor);
                    break;
                case BasicType.btFACType:
                    result = (int)(FieldsList.FLFACFullname);
                    break;
                case BasicType.btPPType:
                    result = (int)(FieldsList.FlPPIsUnit);
                    break;
                case BasicType.btKWType:
                    result = (int)FieldsList.flSLRowIndex;
                    break;
                case BasicType.btNo:
                    result = (int)(FieldsList.flNull);
                    break;
            }
            // The result is paired with GetEndFieldList to form the inclusive range tested in
            // GetBaseFieldCaption.
            return result;
        }

        /// <summary>
        /// Returns the inclusive upper bound that pairs with GetBeginFieldList. btAtype, btVchType
        /// and btKWType have the same begin and end member, so each admits a single field. btAll,
        /// btNo and any type without a case end at flNDigital2.
        /// </summary>
        public static FieldsList GetEndFieldList(BasicType ABasicType) {
            switch (ABasicType) {
                case BasicType.btAtype:
                    return FieldsList.flARowIndex;
                case BasicType.btPtype:
                    return FieldsList.FLPIsDel;
                case BasicType.btBtype:
                    return FieldsList.flBAreaTypeName;
                case BasicType.btEtype:
                    return FieldsList.FLEIsDel;
                case BasicType.btKtype:
                    return FieldsList.FLKIsDel;
                case BasicType.btNType:
                    return FieldsList.flNDigital2;
                case BasicType.btDtype:
                    return FieldsList.FLDIsDel;
                case BasicType.btVchType:
                    return FieldsList.flVVchtype;
                case BasicType.btRtype:
                    return FieldsList.FLRIsDel;
                case BasicType.btMtype:
                    return FieldsList.FLMIsDel;
                case BasicType.btZtype:
                    return FieldsList.FLZIsDel;
                case BasicType.btCtype:
                    return FieldsList.flCRowIndex;
                case BasicType.btFtype:
                    return FieldsList.flFisStock;
                case BasicType.btFMtype:
                    return FieldsList.FLFMIsDel;
                case BasicType.btStype:
                    return FieldsList.FLSIsDel;
                case BasicType.btSXtype:
                    return FieldsList.FLSXIsDel;
                case BasicType.btZCType:
                    return FieldsList.FLZCIsDel;
                case BasicType.btFDType:
                    return FieldsList.FLFDIsDel;
                case BasicType.btFDCType:
                    return FieldsList.FLFDCIsDel;
                case BasicType.btFDUType:
                    return FieldsList.FLFDUIsDel;
                case BasicType.btLXType:
                    return FieldsList.FLLXIsDel;
                case BasicType.btFACType:
                    return FieldsList.FLFACIsDel;
                case BasicType.btPPType:
                    return FieldsList.FlPPIsDel;
                case BasicType.btKWType:
                    return FieldsList.flSLRowIndex;
                case BasicType.btAll:
                    return FieldsList.flNDigital2;
                case BasicType.btNo:
                    return FieldsList.flNDigital2;
            }
            // Reached for types named by no case, such as btMdType, or for an integer cast into
            // BasicType that matches no member; for btMdType the range therefore runs from ordinal
            // 0 to flNDigital2.
            return FieldsList.flNDigital2;
        }

        #endregion
        #region 通过基础类型名称得到基础类型
        /// <summary>
        /// The input is lowercased before matching, so case does not matter. Null and any unlisted
        /// name give btNo, and no name maps to btNType, btSXtype or btAll. Note that "vtype" gives
        /// btVchType and "fdatype" gives btFACType.
        /// </summary>
        public static BasicType GetBasicTypeByTypeName(string typeName) {
            if (typeName == null) return BasicType.btNo;
            switch (typeName.ToLower()) {
                case"ptype":
                    return BasicType.btPtype;
                case "btype":
                    return BasicType.btBtype;
                case "etype":
                    return BasicType.btEtype;
                case "ktype":
                    return BasicType.btKtype;
                case "dtype":
                    return BasicType.btDtype;
                case "rtype":
                    return BasicType.btRtype;
                case "mtype":
                    return BasicType.btMtype;
                case "atype":
                    return BasicType.btAtype;
                case "vtype":
                    return BasicType.btVchType;
                case "ztype":
                    return BasicType.btZtype;
                case "ctype":
                    return BasicType.btCtype;
                case "ftype":
                    return BasicType.btFtype;
                case "fmtype":
                    return BasicType.btFMtype;
                case "stype":
                    return BasicType.btStype;
                case "zctype":
                    return BasicType.btZCType;
                case "fdtype":
                    return BasicType.btFDType;
                case "fdctype":
                    return BasicType.btFDCType;
                case "fdutype":
                    return BasicType.btFDUType;
                case "fdatype":
                    return BasicType.btFACType;
                case "lxtype":
                    return BasicType.btLXType;
                case "pptype":
                    return BasicType.btPPType;
                case "kwtype":
                    return BasicType.btKWType;

            }
            // Shared fallback for every name that no case matched.
            return BasicType.btNo;
        }
        #endregion
        #region   通过数据连接字段
        /// <summary>
        /// Maps a lowercased data-field name to its full-name or user-code field. Both the "p" and
        /// the "is" prefixed names map to the P fields, "vtypeid" maps to flVFullname, and the
        /// "fda" names map to the FAC fields.
        /// </summary>
        public static FieldsList GetBasicTypeByDataField(string DataField) {
            if (DataField == null) return FieldsList.flNull;
            switch (DataField.ToLower()) {
               case "pfullname":
               case "isfullname":
		            return FieldsList.flPFullName;
               case "pusercode":
               case "isusercode":
		            return FieldsList.flPUserCode;
               case "bfullname":
		            return FieldsList.flBFullName;
               case "busercode":
		            return FieldsList.flBUserCode;
               case "efullname":
		            return FieldsList.flEFullName;
               case "eusercode":
		            return FieldsList.flEUserCode;
               case "kfullname":
		            return FieldsList.flKFullName;
               case "kusercode":
		            return FieldsList.flKUserCode;
               case "dfullname":
		            return FieldsList.flDFullName;
               case "dusercode":
		            return FieldsList.flDUserCode;
               case "rfullname":
		            return FieldsList.flRFullName;
               case "rusercode":
		            return FieldsList.flRUserCode;
               case "mfullname":
		            return FieldsList.flMFullName;
               case "musercode":
		            return FieldsList.flMUserCode;
               case "afullname":
		            return FieldsList.flAFullName;
               case "ausercode":
		            return FieldsList.flAUserCode;
               case "vtypeid":
		            return FieldsList.flVFullname;
               case "zfullname":
		            return FieldsList.flZFullName;
               case "zusercode":
		            return FieldsList.flZUserCode;
               case "cfullname":
		            return FieldsList.flCFullname;
               case "cusercode":
		            return FieldsList.flCUserCode;
               case "ffullname":
		            return FieldsList.flFFullname;
               case "fusercode":
		            return FieldsList.flFUserCode;
               case "fmfullname":
		            return FieldsList.flFMFullname;
               case "fmusercode":
		            return FieldsList.flFMUsercode;
               case "sfullname":
		            return FieldsList.flSFullname;
               case "susercode":
		            return FieldsList.flSUsercode;
               case "zcfullname":
		            return FieldsList.flZCFullname;
               case "zcusercode":
		            return FieldsList.flZCUsercode;
               case "fdfullname":
		            return FieldsList.flFDFullname;
               case "fdusercode":
		            return FieldsList.flFDUsercode;
               case "fdcfullname":
		            return FieldsList.flFDCFullname;
               case "fdcusercode":
		            return FieldsList.flFDCUsercode;
               case "fdufullname":
		            return FieldsList.flFDUFullname;
               case "fduusercode":
		            return FieldsList.flFDUUsercode;
               case "fdafullname":
		            return FieldsList.flFACFullname;
               case "fdausercode":
		            return FieldsList.flFACUsercode;
               case "lxfullname":
		            return FieldsList.flLXFullname;
               case "lxusercode":
		            return FieldsList.flLXUsercode;
               case "ppfullname":
		            return FieldsList.flPPFullname;
               case "ppusercode":
		            return FieldsList.flPPUsercode;
               case "kwfullname":
		            return FieldsList.flKWFullname;
               case "kwusercode":
		            return FieldsList.flKWUsercode;
		 }

            // Unmatched names, like null input, give flNull, so a caller can test for that single
            // value.
            return FieldsList.flNull;
        }

        #endregion
    }
}
