<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="XWSelfDataSelectorPageAction">
  <VPanel>
    <XWGrid Name="grid" PagerDataSource="${selfData}" OnRowDoubleClick="DoSelected">
      <TextColumn ColumnName="fullname" DataField="fullname" />
      <TextColumn ColumnName="field1" DataField="field1" />
      <TextColumn ColumnName="field2" DataField="field2" />
      <TextColumn ColumnName="field3" DataField="field3" />
      <TextColumn ColumnName="field4" DataField="field4" />
    </XWGrid>
    <XWPrevLayerButton Name="prevLayerButton" />
    <XWNextLayerButton Name="nextLayerButton" />
    <Button Text="选择" OnClick="DoSelected" />
  </VPanel>
</Form>
