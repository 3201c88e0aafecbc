<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomExpressionAction" Title="自定义公式" Width="560" Height="420">
  <HPanel>
    <VPanel>
      <ListBox Name="expressionFieldList" Label="公式字段" Width="160" Height="300" OnChange="DoListBoxChange" />
      <HPanel>
        <Button Name="btnDelOne" Text="删除" OnClick="DelOne" />
        <Button Name="btnDelAll" Text="全部删除" OnClick="DelAll" />
      </HPanel>
    </VPanel>
    <VPanel>
      <TextEdit Name="expressionField" Label="字段名称" />
      <DropDownEdit Name="ddeTable" Label="所属表格" />
      <DropDownEdit Name="drpFieldType" Label="返回类型" />
      <MemoEdit Name="exprText" Label="公式" Width="340" Height="160" />
      <HPanel>
        <Button Name="btnPlus" Text="+" OnClick="DoInsertOperator" />
        <Button Name="btnSub" Text="-" OnClick="DoInsertOperator" />
        <Button Name="btnMulti" Text="*" OnClick="DoInsertOperator" />
        <Button Name="btnDivision" Text="/" OnClick="DoInsertOperator" />
        <Button Name="btnMod" Text="%" OnClick="DoInsertOperator" />
        <Button Name="btnPower" Text="^" OnClick="DoInsertOperator" />
        <Button Name="btnLParen" Text="(" OnClick="DoInsertOperator" />
        <Button Name="btnRParen" Text=")" OnClick="DoInsertOperator" />
        <Button Name="btnComma" Text="," OnClick="DoInsertOperator" />
      </HPanel>
      <HPanel>
        <Button Name="btnField" Text="字段" OnClick="FieldClick" />
        <Button Name="btnFunction" Text="函数" OnClick="FunctionClick" />
        <Button Name="btnClearMemo" Text="清空" OnClick="DoClearMemo" />
        <Button Name="btnAdd" Text="添加" OnClick="DoAdd" />
        <Button Name="btnModify" Text="修改" OnClick="DoModify" />
      </HPanel>
      <HPanel>
        <Button Name="btnOK" Text="确定" OnClick="DoOK" />
        <Button Name="btnClose" Text="关闭" OnClick="DoClose" />
      </HPanel>
    </VPanel>
  </HPanel>
</Form>
