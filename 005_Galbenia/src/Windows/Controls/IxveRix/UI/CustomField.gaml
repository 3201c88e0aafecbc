<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomFieldAction">
  <VPanel>
    <TextEdit Name="textFieldName" DataField="fieldName" />
    <TextEdit Name="textDataSourceName" DataField="dataField" />
    <DropDownEdit Name="dropFieldKind" DataField="fieldKind" />
    <Button Name="sure" Text="确定" OnClick="Sure_Click" />
  </VPanel>
</Form>
