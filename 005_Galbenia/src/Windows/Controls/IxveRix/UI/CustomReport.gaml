<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomReportAction">
  <VPanel>
    <XWGrid Name="grid" PagerDataSource="${grid}" />
    <Button Name="search" Text="查询" OnClick="Search_Click" />
  </VPanel>
</Form>
