<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="DateGroupAction">
  <VPanel>
    <HiddenField Name="mindate" Value="${mindate}" />
    <HiddenField Name="maxdate" Value="${maxdate}" />
    <HiddenField Name="DateField" />
    <ListBox Name="querymode" OnChange="DoChange" />
    <XWGrid Name="grid" />
    <Button Name="Add" Text="添加" OnClick="DoAdd" />
    <Button Name="Rename" Text="重命名" OnClick="DoRename" />
    <Button Name="Delete" Text="删除" OnClick="DoDel" />
    <Button Name="Save" Text="保存" OnClick="DoSave" />
    <OkButton Name="OkButton" />
    <CloseButton Name="CloseButton" />
  </VPanel>
</Form>
