<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="DistributingReportAction">
  <VPanel>
    <HiddenField Name="distList" Value="${distList}" />
    <XWGrid Name="grid" PagerDataSource="${grid}" OnSummaryLoaded="DoSummaryLoaded" />
    <DataPager Name="pgCustomer" OnPageIndexChanged="DoCustomerPageIndexChanged" />
    <XWPrintButton Name="btnCurrentPagePrint" Text="打印" OnAfterClick="DoPrintCurPageAfterClick">
      <ReportAction Name="reportActionCurrent" ReportName="分布表" Grid="grid" ReportMode="CurrentPage" />
    </XWPrintButton>
    <XWPrintButton Name="btnFullDataPrint" Text="打印" OnClick="DoPrintAll" OnAfterClick="DoPrintAllAfterClick">
      <ReportAction Name="reportAction" ReportName="分布表" Grid="grid" ReportMode="FullData" />
    </XWPrintButton>
    <Button Text="图表" OnClick="DoChart" />
  </VPanel>
</Form>
