<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SelfDataEditAction">
  <VPanel>
    <VPanel Name="pnlEditList">
      <TextEdit Name="usercode" DataField="usercode" />
      <TextEdit Name="fullname" DataField="fullname" OnChange="DoSetPyCode" />
      <TextEdit Name="pycode" DataField="pycode" />
      <XWDynamicEdit Name="field1" DataField="field1" OnLabelClick="DoLabelClick" />
      <XWDynamicEdit Name="field2" DataField="field2" OnLabelClick="DoLabelClick" />
      <MemoEdit Name="field3" DataField="field3" OnLabelClick="DoLabelClick" />
      <MemoEdit Name="field4" DataField="field4" OnLabelClick="DoLabelClick" />
    </VPanel>
    <Button Name="btnSelfLayout" Text="布局" OnClick="DoSelfDataLayout" />
    <HiddenField Name="dataTypeid" DataField="datatypeid" />
    <HiddenField Name="typeid" DataField="typeid" />
    <HiddenField Name="typeName" DataField="typename" />
    <HiddenField Name="parTypeid" DataField="partypeid" />
  </VPanel>
</Form>
