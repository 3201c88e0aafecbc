<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="BaseInfoFilterAction" OnLoaded="DoBaseInfoFilterLoaded">
  <VPanel>
    <DataGrid Name="grid" OnAfterDataBind="DoCheckSelectedAll" />
    <OkButton Name="OkButton" />
    <CloseButton Name="CloseButton" />
  </VPanel>
</Form>
