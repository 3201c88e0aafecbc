<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SelfDataEditAction">
  <VPanel>
    <VPanel Name="pnlEditList">
      <TextEdit Name="usercode" Label="编号" DataField="usercode" />
      <TextEdit Name="fullname" Label="全名" DataField="fullname" OnChange="DoSetPyCode" />
      <TextEdit Name="pycode" Label="拼音码" DataField="pycode" />
      <XWDynamicEdit Name="field1" Label="自定义一" DataField="field1" OnLabelClick="DoLabelClick" />
      <XWDynamicEdit Name="field2" Label="自定义二" DataField="field2" OnLabelClick="DoLabelClick" />
      <MemoEdit Name="field3" Label="自定义三" DataField="field3" OnLabelClick="DoLabelClick" />
      <MemoEdit Name="field4" Label="自定义四" DataField="field4" OnLabelClick="DoLabelClick" />
    </VPanel>
    <Button Name="btnSelfLayout" Text="布局" OnClick="DoSelfDataLayout" />
    <OkButton Name="OkButton" />
    <HiddenField Name="dataTypeid" DataField="datatypeid" />
    <HiddenField Name="typeid" DataField="typeid" />
    <HiddenField Name="typeName" DataField="typename" />
    <HiddenField Name="parTypeid" DataField="partypeid" />
  </VPanel>
</Form>
