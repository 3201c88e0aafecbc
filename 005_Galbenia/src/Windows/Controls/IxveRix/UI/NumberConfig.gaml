<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="NumberConfigAction">
  <VPanel>
    <RadioButtonList Name="numberTypes" DataSource="${numberTypes}" OnChange="DoNumberTypeChange" />
    <NumberEdit Name="digit" OnChange="DoDigitsChange" />
    <OkButton Name="OkButton" />
  </VPanel>
</Form>
