<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CorrelativeActionConfigAction" OnLoaded="DoLoaded">
  <VPanel>
    <Button Name="buttonList" Text="列表" OnClick="DoShowList" />
    <Button Name="buttonTree" Text="树形" OnClick="DoShowTree" />
    <CheckBoxList Name="list" />
    <TreeView Name="tree" />
    <Button Name="buttonRenew" Text="更新" OnClick="DoRenew" />
    <Button Name="buttonSave" Text="保存" OnClick="DoSave" />
    <Button Name="buttonExit" Text="退出" OnClick="DoExit" />
  </VPanel>
</Form>
