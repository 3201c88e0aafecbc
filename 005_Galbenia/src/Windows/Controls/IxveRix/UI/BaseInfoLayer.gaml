<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="BaseInfoLayerAction">
  <VPanel>
    <HiddenField Name="MaxLayer" Value="${MaxLayer}" />
    <RadioButtonList Name="level" />
    <CheckBox Name="useTree" />
    <OkButton Name="OkButton" />
  </VPanel>
</Form>
