<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="MainAction" FullWindow="true">
  <VPanel>
    <MenuBar Name="mainMenu">
      <MenuItem Name="muFile" Text="文件">
        <MenuItem Name="menuNewStyles" Text="新建样式" OnClick="DoNewStyles" />
        <MenuItem Name="menuSaveTemplate" Text="保存样式" OnClick="DoSaveTemplate" />
        <MenuItem Name="menuSaveStyleAs" Text="样式另存为" OnClick="DoSaveStyleAs" />
        <MenuItem Name="menuManageStyles" Text="样式管理" OnClick="DoManageStyles" />
        <MenuItem Name="menuLoadTemplate" Text="导入模板" OnClick="DoLoadTemplate" />
        <MenuItem Name="menuExportTemplate" Text="导出模板" OnClick="DoExportTemplate" />
        <MenuItem Name="menuDownLoadStyle" Text="下载样式" IsVisible="false" OnClick="DoDownloadTemplate" />
        <MenuItem Name="menuConvertTemplate" Text="转换模板" OnClick="DoConvertTemplate" />
        <MenuItem Name="menuPrintOptions" Text="打印选项" OnClick="DoPrintOptions" />
      </MenuItem>
      <MenuItem Name="muStyle" Text="样式">
        <MenuItem Name="menuPageSetting" Text="页面设置" OnClick="DoPageSetting" />
        <MenuItem Name="menuReportProperty" Text="报表属性" OnClick="DoReportProperty" />
        <MenuItem Name="muCurPageProperty" Text="当前页属性" OnClick="DoPageProperty" />
        <MenuItem Name="reportDetailProperty" Text="明细分栏" OnClick="DoReportDetailProperty" />
        <MenuItem Name="ColumnsSet" Text="分栏设置" OnClick="DoColumnsSetting" />
        <MenuItem Name="muOverprint" Text="套打设置" OnClick="DoOverPrintSetting" />
        <MenuItem Name="menuExpression" Text="自定义公式" OnClick="DoExpression" />
        <MenuItem Name="muPosSet" Text="POS打印设置" IsVisible="false" OnClick="DoPosPrintSet" />
        <MenuItem Name="BarcodePrintSet" Text="条码打印设置" IsVisible="false" OnClick="DoBarcodePrintSet" />
        <MenuItem Name="menuReportConfig" Text="报表配置" OnClick="DoReportConfig" />
        <MenuItem Name="menuResetTableSize" Text="重置表格大小" OnClick="DoResetTableSize" />
      </MenuItem>
      <MenuItem Name="muView" Text="视图">
        <MenuItem Name="showReportHead" Text="报表头" OnClick="DoShowReportHeader" />
        <MenuItem Name="showReportFooter" Text="报表尾" OnClick="DoShowReportFooter" />
        <MenuItem Name="muShowGridding" Text="网格线" OnClick="DoShowTableLine" />
        <MenuItem Name="menuDesignSelector" Text="设计选项" OnClick="DoDesignSelector" />
        <MenuItem Name="menuUnDo" Text="撤消" OnClick="DoUnDo" />
        <MenuItem Name="menuReDo" Text="重做" OnClick="DoReDo" />
      </MenuItem>
      <MenuItem Name="menuDesign" Text="设计" OnClick="DoDesign" />
      <MenuItem Name="menuPreview" Text="预览" OnClick="DoPreview" />
      <MenuItem Name="menuPrint" Text="打印" OnClick="DoPrint" />
      <MenuItem Name="menuExportData" Text="导出数据" OnClick="DoExportData" />
      <MenuItem Name="muHelp" Text="帮助">
        <MenuItem Name="menuHelp" Text="帮助" OnClick="DoHelp" />
        <MenuItem Name="menuAbout" Text="关于" OnClick="DoAbout" />
      </MenuItem>
    </MenuBar>
    <MDIPanel Name="mdiPanel" OnPageSelecting="DoPageSelecting" />
    <HPanel Name="statusPnl">
      <Label Name="lblSytemInfo" />
      <TrackBar Name="trackBar" Minimum="10" Maximum="400" Value="100" Width="150" OnValueChanged="DoTrackBarChange" />
    </HPanel>
  </VPanel>
</Form>
