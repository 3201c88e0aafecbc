<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="QueryConditionConfigAction">
  <VPanel>
    <ListBox Name="panels" OnDoubleClick="Panels_DoubleClick" />
    <Button Name="panelAdd" Text="添加" OnClick="PanelAdd_Click" />
    <ListBox Name="items" OnDoubleClick="Items_DoubleClick" />
    <Button Name="itemsAdd" Text="添加" OnClick="ItemsAdd_Click" />
    <TreeView Name="tree" PopupMenu="popup" />
    <PopupMenu Name="popup">
      <MenuItem Text="删除" OnClick="RemoveNode" />
    </PopupMenu>
    <Button Name="sure" Text="确定" OnClick="Sure_Click" />
  </VPanel>
</Form>
