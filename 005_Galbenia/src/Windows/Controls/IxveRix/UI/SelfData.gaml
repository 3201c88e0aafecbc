<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SelfDataAction">
  <VPanel>
    <Button Name="btnAddType" Text="添加" OnClick="DoAddType" />
    <Button Name="btnMidfyType" Text="修改" OnClick="DoModifyType" />
    <Button Name="btnDelType" Text="删除" OnClick="DoDelType" />
    <ListBox Name="lbItem" OnClick="DoItemClick" />
    <XWGrid Name="grid" />
    <Button Name="btnAddRecord" Text="添加" OnClick="DoAddRecord" />
    <Button Name="btnCopyRecord" Text="复制新增" OnClick="DoCopyAddRecord" />
    <Button Name="btnModifyRecord" Text="修改" OnClick="DoModifyRecord" />
    <Button Name="btnDelRecord" Text="删除" OnClick="DoDelRecord" />
    <Button Name="btnClassRecord" Text="分类" OnClick="DoClassRecord" />
    <Button Name="btnReParent" Text="更改上级" OnClick="DoReParent" />
  </VPanel>
</Form>
