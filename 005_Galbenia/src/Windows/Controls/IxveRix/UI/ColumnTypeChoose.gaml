<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="ColumnTypeChooseAction">
  <VPanel>
    <RadioButton Name="Formula" />
    <RadioButton Name="Business" />
    <Button Name="Sure" Text="确定" OnClick="Sure_Click" />
  </VPanel>
</Form>
