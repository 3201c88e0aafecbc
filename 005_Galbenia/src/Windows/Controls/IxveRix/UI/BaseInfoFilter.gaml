<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="BaseInfoFilterAction" Title="${title}" OnLoaded="DoBaseInfoFilterLoaded">
  <VPanel>
    <DataGrid Name="grid" PagerDataSource="${grid}" OnAfterDataBind="DoCheckSelectedAll">
      <MultiSelectColumn />
      <TextColumn ColumnName="name" DataField="name" />
    </DataGrid>
    <OkButton Name="OkButton" />
    <CloseButton Name="CloseButton" />
  </VPanel>
</Form>
