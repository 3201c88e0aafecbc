<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="DateCaptionInputAction">
  <VPanel>
    <TextEdit Name="dateCaption" />
    <Button Text="确定" OnClick="DoOK" />
  </VPanel>
</Form>
