<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="AddStaticAreaFieldAction">
  <VPanel>
    <RadioButton Name="radShowField" OnChange="DoFieldTypeChange" />
    <RadioButton Name="radSelfDefField" OnChange="DoFieldTypeChange" />
    <ListBox Name="lstSelfDefField" OnDoubleClick="DoAddField" />
    <OkButton />
  </VPanel>
</Form>
