<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="XWSelfDataSelectorPageAction">
  <VPanel>
    <XWGrid Name="grid" OnRowDoubleClick="DoSelected" />
    <XWPrevLayerButton Name="prevLayerButton" />
    <XWNextLayerButton Name="nextLayerButton" />
    <Button Text="选择" OnClick="DoSelected" />
  </VPanel>
</Form>
