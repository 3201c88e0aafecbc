<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="QueryConditionAction">
  <VPanel>
    <HiddenField Name="config" Value="${config}" />
    <VPanel Name="CustomerControls" />
    <HPanel Name="buttonHPanel">
      <Button Name="custom" Text="自定义" OnClick="Custom_Click" />
      <Button Name="sure" Text="确定" OnClick="Sure_Click" />
      <CancelButton Name="cancelButton" />
    </HPanel>
  </VPanel>
</Form>
