<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="UserColumnEditAction">
  <VPanel>
    <TextEdit Name="feild" OnKeyPress="DoKeyPress" />
    <DropDownEdit Name="dataKind" OnChange="DoDataKindChange" />
    <DropDownEdit Name="valueKind" OnChange="DoValueKindChange" />
    <SpinEdit Name="lengthText" OnLostFocus="LengthLostFocus" />
    <SpinEdit Name="digit" OnLostFocus="DigitLostFocus" />
    <MemoEdit Name="expressionsMemo" />
    <MemoEdit Name="hideExpressions" />
    <Button Name="define" Text="定义" OnClick="DoDefine" />
    <Button Name="clear" Text="清除" OnClick="DoClear" />
    <Button Name="sure" Text="确定" OnClick="DoSure" />
    <Button Name="cancel" Text="取消" OnClick="DoCancel" />
  </VPanel>
</Form>
