<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SkinConfigAction">
  <VPanel>
    <ColorSelector Name="FormBackColor" />
    <ColorSelector Name="DataGridHeaderBackColor" />
    <ColorSelector Name="DataGridBackColor" />
    <ColorSelector Name="DataGridDarkRowBackColor" />
    <ColorSelector Name="DataGridNormalRowBackColor" />
    <ColorSelector Name="DataGridSelectedRowBackColor" />
    <ColorSelector Name="DataGridFooterBackColor" />
    <ColorSelector Name="StatusBarBackColor" />
    <ColorSelector Name="EditFocusBackColor" />
    <ColorSelector Name="ButtonNormalBackColor" />
    <ColorSelector Name="ButtonHoverBackColor" />
    <FontStyle Name="DataGridHeaderFont" />
    <FontStyle Name="DataGridFont" />
    <FontStyle Name="DataGridFooterFont" />
    <FontStyle Name="FormFont" />
    <FontStyle Name="ButtonFont" />
    <ListBox Name="InterfaceConfigWay" OnChange="InterfaceConfigWayChange" />
    <Button Text="复制新增" OnClick="CopyAddWay" />
    <Button Text="修改" OnClick="UpdateWay" />
    <Button Text="删除" OnClick="RemoveWay" />
    <XWGrid Name="grid">
      <TextColumn DataField="fullname" />
      <TextColumn DataField="total" />
      <TextColumn DataField="costprice" />
      <TextColumn DataField="qty" />
    </XWGrid>
    <Button Text="保存" OnClick="DoSave" />
    <Button Text="保存并应用" OnClick="DoSaveAndApply" />
    <Button Text="退出" OnClick="DoQuit" />
  </VPanel>
</Form>
