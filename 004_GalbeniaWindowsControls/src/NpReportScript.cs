namespace Galbenia.Windows.Controls
{
	internal class NpReportScript
	{
		/// <summary>
		/// JavaScript wrappers around the element with id '__npreportplugin', meant to be put into
		/// the host page. The global plugin is only set inside SetIsUseGalbeniaReport, so that
		/// function has to be called before any other; until then every wrapper fails on null.
		/// Initialize sets a product tag, initialises the report and selects the template 'Test'.
		/// The Get functions read plugin properties, and the others pass their arguments straight
		/// on to the plugin method of the same name, with a few exceptions. Print calls
		/// ReportPrint. SetStyleIndex assigns the StyleIndex property. Execute shows an alert
		/// before running the named report. Only LoadData returns the plugin's result among the
		/// calls that take data.
		/// </summary>
		public static string GetScript()
		{
			return @"var plugin = null;
                               function SetIsUseGalbeniaReport(isUseGalbeniaReport){plugin = document.getElementById('__npreportplugin');plugin.SetIsUseGalbeniaReport(isUseGalbeniaReport);} 
                               function Initialize(){plugin.SetProductTag('产品名称');plugin.ReportInitialize();plugin.SetTemplateName('Test')}
                               function GetIsInitialized(){return plugin.IsInitialized;}
                               function GetReportVersion(){return plugin.ReportVersion;}
                               function GetVerionInfo(){return plugin.VersionInfo;}
                               function SetTemplateName(templateName){plugin.SetTemplateName(templateName);}
                               function GetStyleNames(){return plugin.StyleNames;}
                               function GetStyleIndex(){return plugin.StyleIndex;}
                               function SetStyleIndex(styleIndex){plugin.StyleIndex = styleIndex;}
                               function Execute(reportName){alert('yyy');plugin.Execute(reportName);}
                               function PrintWithoutDialog(){plugin.PrintWithoutDialog();}
                               function Print(){plugin.ReportPrint();}
                               function ExportData(){plugin.ExportData();}
                               function Preview(){plugin.Preview();}
                               function Design(){plugin.Design();}
                               function LoadData(data){return plugin.LoadData(data);}
                               function CreateTemplate(templateName,useVertPage){plugin.CreateTemplate(templateName,useVertPage);}
                               function SetTempatePageMargin(marginLeftRight,marginTopBottom){plugin.SetTempatePageMargin(marginLeftRight,marginTopBottom);}
                               function SaveTemplate(){plugin.SaveTemplate();}
                               function AddTable(){plugin.AddTable();}
                               function AddRow(cellCount){plugin.AddRow(cellCount);}
                               function SetRowHeight(rowHeight){plugin.SetRowHeight(rowHeight)}
                               function AddCell(text,fieldKind,cellWidth,showLines,decimalDigits,hAlign,fieldFormat){plugin.AddCell(text,fieldKind,cellWidth,showLines,decimalDigits,hAlign,fieldFormat);}
                               function SetCellFont(fontSize,isBold){plugin.SetCellFont(fontSize,isBold);}
                               function SetCellForImage(cellHeight){plugin.SetCellForImage(cellHeight);}
                               function SetCellForNumber(displayEmptyForZero){plugin.SetCellForNumber(displayEmptyForZero);}
                               function MergeCell(topLeftRowIndex,topLeftCellIndex,rightBottomRowIndex,rightBottomCellIndex){plugin.MergeCell(topLeftRowIndex,topLeftCellIndex,rightBottomRowIndex,rightBottomCellIndex);}
                               function EndRow(){plugin.EndRow();}
                               function ExpandRow(cellText,cellItems,expandHeader,expandDetail,expandFooter){plugin.ExpandRow(cellText,cellItems,expandHeader,expandDetail,expandFooter);}
                               function AddChart(chartMode,valueLabelKind,decimalScale,groupFieldName,chartFields,title,isValueVisible,isView3D, width, height){plugin.AddChart(chartMode,valueLabelKind,decimalScale,groupFieldName,chartFields,title,isValueVisible,isView3D, width, height);}
                               function GetPrintTimes(){return plugin.PrintTimes;}
                               function GetExportTimes(){return plugin.ExportTimes;}
                               function SetPrintTimesLimit(times){plugin.SetPrintTimesLimit(times);}
                               function SetAllowExport(allowExport){plugin.SetAllowExport(allowExport);}
                               function SetLanguageKind(kind){plugin.SetLanguageKind(kind);}
                               function GetPageIndex(){return plugin.PageIndex;}
                               function SetDefaultUsePosPrint(isDefaultPos){plugin.SetDefaultUsePosPrint(isDefaultPos);}
                               function SetMasterDetailRelation(masterKeyField,detailKeyField){plugin.SetMasterDetailRelation(masterKeyField,detailKeyField);}
                               function SetMasterDetailKeyFieldVisible(isVisible){plugin.SetMasterDetailKeyFieldVisible(isVisible);}
                               function SetSitePath(sitePath){plugin.SetSitePath(sitePath);}
                               function SetUseGalbeniaPos(isUseGalbeniaPos){plugin.SetUseGalbeniaPos(isUseGalbeniaPos);}
                               function GetMacAddress(){return plugin.GetMacAddress();}
                               function AppendReportStyle(reportName,styleName){plugin.AppendReportStyle(reportName,styleName);}
                               function AppendReportStyles(styles){plugin.AppendReportStyles(styles);}
                               function SetIsQuickPrint(isQuickPrint){plugin.SetIsQuickPrint(isQuickPrint);}";
		}
	}
}
