<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SelfDataAction">
  <VPanel>
    <Button Name="btnAddType" Text="添加" OnClick="DoAddType" />
    <Button Name="btnMidfyType" Text="修改" OnClick="DoModifyType" />
    <Button Name="btnDelType" Text="删除" OnClick="DoDelType" />
    <ListBox Name="lbItem" Tag="00000" OnClick="DoItemClick" />
    <XWGrid Name="grid" PagerDataSource="${selfData}">
      <TextColumn ColumnName="usercode" DataField="usercode" />
      <TextColumn ColumnName="fullname" DataField="fullname" />
      <TextColumn ColumnName="pycode" DataField="pycode" />
      <TextColumn ColumnName="field1" DataField="field1" />
      <TextColumn ColumnName="field2" DataField="field2" />
      <TextColumn ColumnName="field3" DataField="field3" />
      <TextColumn ColumnName="field4" DataField="field4" />
    </XWGrid>
    <Button Name="btnAddRecord" Text="添加" OnClick="DoAddRecord" />
    <Button Name="btnCopyRecord" Text="复制新增" OnClick="DoCopyAddRecord" />
    <Button Name="btnModifyRecord" Text="修改" OnClick="DoModifyRecord" />
    <Button Name="btnDelRecord" Text="删除" OnClick="DoDelRecord" />
    <Button Name="btnClassRecord" Text="分类" OnClick="DoClassRecord" />
    <Button Name="btnReParent" Text="更改上级" OnClick="DoReParent" />
  </VPanel>
</Form>
