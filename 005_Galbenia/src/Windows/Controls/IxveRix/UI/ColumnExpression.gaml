<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="ColumnExpressionAction">
  <VPanel>
    <TextEdit Name="fieldName" OnKeyPress="DoKeyPress" />
    <DropDownEdit Name="fieldType" />
    <WrapPanel Name="variables" />
    <Button Text="+" OnClick="doInsertClick" />
    <Button Text="-" OnClick="doInsertClick" />
    <Button Text="*" OnClick="doInsertClick" />
    <Button Text="/" OnClick="doInsertClick" />
    <Button Text="(" OnClick="doInsertClick" />
    <Button Text=")" OnClick="doInsertClick" />
    <Button Name="ReadMe" Text="公式说明" OnClick="DoExpression" />
    <CheckBox Name="chkDisplayZeroValue" />
    <MemoEdit Name="exprText" />
    <Button Text="确定" OnClick="OkClick" />
  </VPanel>
</Form>
