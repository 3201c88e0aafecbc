<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="BusinessParamsConfigAction" OnLoaded="DoLoaded">
  <VPanel>
    <ListBox Name="lstParams" OnChange="DoParamNameChange" />
    <TextEdit Name="edtParamValue" OnChange="DoParamValueChange" />
    <NumberEdit Name="numParamValue" OnChange="DoParamValueChange" />
    <DropDownEdit Name="drpParamValue" OnChange="DoParamValueChange" />
  </VPanel>
</Form>
