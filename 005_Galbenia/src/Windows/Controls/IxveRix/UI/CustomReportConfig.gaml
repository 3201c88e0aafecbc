<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomReportConfigAction" OnClosing="Form_Closing">
  <VPanel>
    <TreeView Name="trRepotList" OnTreeNodeClick="DoTreeNodeClick" />
    <PopupMenu Name="popup">
      <MenuItem Text="添加" OnClick="Add_MenuClick" />
      <MenuItem Text="删除" OnClick="Delete_MenuClick" />
    </PopupMenu>
    <FileUpload Name="fileUpload" WebMethod="SaveUploadData" />
    <FileEdit Name="file" DataField="fileInfo" />
    <Button Name="import" Text="导入" OnClick="Imports_Click" />
    <TextEdit Name="reportName" DataField="reportName" />
    <TextEdit Name="superiorMenu" />
    <Button Text="上移" OnClick="SuperiorMenu_Click" />
    <Button Name="sure" Text="保存" OnClick="Save_Click" />
    <Button Name="export" Text="导出" OnClick="Export_Click" />
    <DataGrid Name="configQueryGrid">
      <TextColumn ColumnName="Caption" DataField="Caption" />
      <DropDownColumn ColumnName="ControlType" DataField="ControlType" />
      <DropDownColumn ColumnName="DataType" DataField="DataType" />
      <TextColumn ColumnName="DefalutValue" DataField="DefalutValue" />
      <TextColumn ColumnName="ParameterName" DataField="ParameterName" />
      <TextColumn ColumnName="TypeName" DataField="TypeName" />
      <TextColumn ColumnName="Captions" DataField="Captions" />
      <TextColumn ColumnName="Values" DataField="Values" />
    </DataGrid>
    <DataGrid Name="configFieldGrid" OnRowKeyDown="FieldGrid_RowKeyDown" OnRowDoubleClick="FieldGrid_RowDoubleClick">
      <TextColumn ColumnName="Caption" DataField="Caption" />
      <DropDownColumn ColumnName="DataType" DataField="DataType" />
      <TextColumn ColumnName="FieldName" DataField="FieldName" />
      <TextColumn ColumnName="ShowFieldName" DataField="ShowFieldName" />
      <DropDownColumn ColumnName="IsVisible" DataField="IsVisible" />
      <TextColumn ColumnName="TypeName" DataField="TypeName" />
      <TextColumn ColumnName="TypeNameName" DataField="TypeNameName" />
    </DataGrid>
    <Label Name="alert" />
  </VPanel>
</Form>
