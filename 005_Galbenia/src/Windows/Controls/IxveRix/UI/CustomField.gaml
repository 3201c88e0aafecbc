<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomFieldAction">
  <VPanel>
    <TextEdit Name="textFieldName" />
    <TextEdit Name="textDataSourceName" />
    <DropDownEdit Name="dropFieldKind" />
    <Button Name="sure" Text="确定" OnClick="Sure_Click" />
  </VPanel>
</Form>
