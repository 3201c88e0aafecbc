<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="ColorPaletteAction">
  <VPanel>
    <CheckBox Name="isDefault" OnChange="DoChange" />
    <ColorSelector Name="colorSelector" />
    <Button Name="sure" Text="确定" OnClick="DoSure" />
    <Button Name="cancel" Text="取消" OnClick="DoCancel" />
  </VPanel>
</Form>
