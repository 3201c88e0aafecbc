<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomReportFieldsConfigAction">
  <VPanel>
    <HiddenField Name="serverTypeName" Value="${TypeName}" />
    <HiddenField Name="serverNumberType" Value="${NumberType}" />
    <DropDownEdit Name="typeName" DataField="TypeName" OnChange="TypeName_Change" />
    <DropDownEdit Name="dataType" DataField="DataType" OnChange="DataType_Change" />
    <DropDownEdit Name="numberType" />
    <TextEdit Name="fieldName" DataField="FieldName" />
    <TextEdit Name="showFieldName" DataField="ShowFieldName" />
    <DropDownEdit Name="caption" OnChange="Caption_Change" />
    <TextEdit Name="textCaption" DataField="Caption" />
    <CheckBox Name="isVisible" DataField="IsVisible" />
    <Button Name="sure" Text="确定" OnClick="Sure_Click" />
  </VPanel>
</Form>
