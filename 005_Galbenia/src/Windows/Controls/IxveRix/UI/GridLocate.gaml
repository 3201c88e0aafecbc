<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="GridLocateAction">
  <VPanel>
    <DropDownEdit Name="locateColList" OnChange="DoColumnChange" />
    <TextEdit Name="searchText" />
    <DropDownEdit Name="edEnum" />
    <CheckBox Name="FullMismatch" />
    <RadioButtonList Name="locateRange" />
    <Button Name="Search" Text="查询" OnClick="doSearchAll" />
    <Button Name="Next" Text="查询" OnClick="doSearchNext" />
    <CloseButton Name="CloseButton" />
  </VPanel>
</Form>
