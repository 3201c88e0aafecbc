<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="ChooseFunctionAction" Title="选择函数" Width="520" Height="380">
  <VPanel>
    <HPanel>
      <TreeView Name="tvFunction" Width="180" Height="280" OnSelectionChanged="DoTreeViewSelectionChanged" OnTreeNodeClick="DoTreeNodeClick" OnTreeNodeDoubleClick="DoTreeNodeDoubleClick" />
      <VPanel>
        <TextLabel Name="tlFunctionName" Label="函数" />
        <MemoEdit Name="meDescription" Label="说明" Width="300" Height="240" IsReadOnly="true" />
      </VPanel>
    </HPanel>
    <HPanel>
      <Button Name="btnChoose" Text="确定" OnClick="DoChoose" />
      <Button Name="btnClose" Text="关闭" OnClick="DoClose" />
    </HPanel>
  </VPanel>
</Form>
