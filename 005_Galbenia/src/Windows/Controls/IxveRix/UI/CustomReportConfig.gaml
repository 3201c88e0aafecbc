<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomReportConfigAction" OnClosing="Form_Closing">
  <VPanel>
    <TreeView Name="trRepotList" OnTreeNodeClick="DoTreeNodeClick" />
    <PopupMenu Name="popup">
      <MenuItem Text="添加" OnClick="Add_MenuClick" />
      <MenuItem Text="删除" OnClick="Delete_MenuClick" />
    </PopupMenu>
    <FileUpload Name="fileUpload" />
    <FileEdit Name="file" />
    <Button Name="import" Text="导入" OnClick="Imports_Click" />
    <TextEdit Name="reportName" />
    <TextEdit Name="superiorMenu" />
    <Button Text="上移" OnClick="SuperiorMenu_Click" />
    <Button Name="sure" Text="保存" OnClick="Save_Click" />
    <Button Name="export" Text="导出" OnClick="Export_Click" />
    <DataGrid Name="configQueryGrid" />
    <DataGrid Name="configFieldGrid" OnRowKeyDown="FieldGrid_RowKeyDown" OnRowDoubleClick="FieldGrid_RowDoubleClick" />
    <Label Name="alert" />
  </VPanel>
</Form>
