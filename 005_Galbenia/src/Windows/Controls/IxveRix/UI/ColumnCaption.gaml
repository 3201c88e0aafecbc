<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="ColumnCaptionAction">
  <VPanel>
    <TextEdit Name="colCaption" />
    <OkButton Name="btnOk" />
  </VPanel>
</Form>
