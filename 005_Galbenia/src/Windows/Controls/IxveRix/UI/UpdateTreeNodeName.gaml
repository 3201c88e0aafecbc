<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="UpdateTreeNodeNameAction">
  <VPanel>
    <Label Name="tp1" />
    <Label Name="oldNodeName" />
    <TextEdit Name="nodeName" />
    <Button Text="修改" OnClick="DoUpdate" />
    <Button Text="关闭" OnClick="DoClose" />
  </VPanel>
</Form>
