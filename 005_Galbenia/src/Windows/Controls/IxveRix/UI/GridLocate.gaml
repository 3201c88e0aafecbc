<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="GridLocateAction">
  <VPanel>
    <DropDownEdit Name="locateColList" DataTextField="caption" DataValueField="column" OnChange="DoColumnChange" />
    <TextEdit Name="searchText" />
    <DropDownEdit Name="edEnum" />
    <CheckBox Name="FullMismatch" Text="完全匹配" />
    <RadioButtonList Name="locateRange" ListItems="0=全部,1=从当前行向下,2=从当前行向上" />
    <Button Name="Search" Text="查询" OnClick="doSearchAll" />
    <Button Name="Next" Text="查询" OnClick="doSearchNext" />
    <CloseButton Name="CloseButton" />
  </VPanel>
</Form>
