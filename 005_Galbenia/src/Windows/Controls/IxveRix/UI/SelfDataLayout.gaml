<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SelfDataLayoutAction">
  <VPanel>
    <Button Name="btnSave" Text="保存" OnClick="DoSaveSelfDataConfig" />
    <Button Name="btnSaveExit" Text="保存并退出" OnClick="DoSaveExit" />
    <Button Name="btnDel" Text="删除" OnClick="DoRemoveSelfDataNode" />
    <Button Name="btnReset" Text="恢复" OnClick="DoResetSelfDataConfig" />
    <ListBox Name="selfDataList" OnDoubleClick="DoAddSeldDataNode" />
    <TreeView Name="selfDataTree" OnTreeNodeDoubleClick="DoTreeNodeDbClcik" OnTreeNodeClick="DoTreeNodeClick" OnTreeNodeBeginDrag="DoTreeNodeBeginDrag" OnTreeNodeDrop="DoTreeNodeDrop" />
    <PopupMenu Name="popMenu">
      <MenuItem Text="删除" OnClick="DoRemoveSelfDataNode" />
    </PopupMenu>
    <Label Name="lblSystem" />
    <DropDownEdit Name="drpDataTypes" OnChange="DoDataTypesChange" />
    <DropDownEdit Name="drpNumberTypes" DataSource="${numberTypes}" OnChange="DoNumberTypsChange" />
    <NumberEdit Name="edtNumLength" />
    <NumberEdit Name="edtNumPrec" />
    <CheckBox Name="chkMust" />
  </VPanel>
</Form>
