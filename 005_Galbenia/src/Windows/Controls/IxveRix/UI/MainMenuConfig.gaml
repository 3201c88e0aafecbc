<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="MainMenuConfigAction">
  <VPanel>
    <RadioButtonList Name="RadioSelect" ListItems="0=全部,1=已选,2=未选" SelectedIndex="0" OnChange="DoChange" />
    <ListBox Name="MenuList" />
    <TreeView Name="MenuTree" PopupMenu="menu" OnTreeNodeDoubleClick="DoTreeNodeDoubleClick" OnTreeNodeBeginDrag="DoTreeNodeBeginDrag" OnTreeNodeDrop="DoTreeNodeDrop" />
    <PopupMenu Name="menu">
      <MenuItem Text="删除" OnClick="DoDeleteTreeNode" />
      <MenuItem Text="插入" OnClick="DoInsertTreeNode" />
      <MenuItem Text="修改" OnClick="DoTreeNodeDoubleClick" />
    </PopupMenu>
    <Button Text="恢复" OnClick="DoResetSystemConfig" />
    <Button Text="保存" OnClick="DoSave" />
    <Button Text="放弃" OnClick="DoAbandon" />
    <Button Text="添加" OnClick="DoAppendNode" />
    <Button Name="selectSuperiorMenu" Text="选择" OnClick="DoSelectSuperiorMenu" />
  </VPanel>
</Form>
