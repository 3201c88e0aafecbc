<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="DateGroupAction">
  <VPanel>
    <HiddenField Name="mindate" Value="${mindate}" />
    <HiddenField Name="maxdate" Value="${maxdate}" />
    <HiddenField Name="DateField" />
    <ListBox Name="querymode" OnChange="DoChange" />
    <XWGrid Name="grid" IsReadOnly="true">
      <TextColumn ColumnName="name" DataField="name" Caption="名称" />
      <DateColumn ColumnName="startdate" DataField="startdate" Caption="起始日期" />
      <DateColumn ColumnName="enddate" DataField="enddate" Caption="截止日期" />
      <RowDeleteColumn />
    </XWGrid>
    <Button Name="Add" Text="添加" OnClick="DoAdd" />
    <Button Name="Rename" Text="重命名" IsEnabled="false" OnClick="DoRename" />
    <Button Name="Delete" Text="删除" IsEnabled="false" OnClick="DoDel" />
    <Button Name="Save" Text="保存" IsEnabled="false" OnClick="DoSave" />
    <OkButton Name="OkButton" />
    <CloseButton Name="CloseButton" />
  </VPanel>
</Form>
