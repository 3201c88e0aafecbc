<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="GridFilterExAction">
  <VPanel>
    <HPanel Name="rootPanel">
      <GridFilterTreeView Name="gfTree" />
    </HPanel>
    <Button Name="btnOk" Text="确定" OnClick="OKClick" />
  </VPanel>
</Form>
