<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomReportFieldsConfigAction">
  <VPanel>
    <HiddenField Name="serverTypeName" Value="${TypeName}" />
    <HiddenField Name="serverNumberType" Value="${NumberType}" />
    <DropDownEdit Name="typeName" OnChange="TypeName_Change" />
    <DropDownEdit Name="dataType" OnChange="DataType_Change" />
    <DropDownEdit Name="numberType" />
    <TextEdit Name="fieldName" />
    <TextEdit Name="showFieldName" />
    <DropDownEdit Name="caption" OnChange="Caption_Change" />
    <TextEdit Name="textCaption" />
    <CheckBox Name="isVisible" />
    <Button Name="sure" Text="确定" OnClick="Sure_Click" />
  </VPanel>
</Form>
