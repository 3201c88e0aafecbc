<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="AttachmentAction">
  <VPanel>
    <Button Name="AddAttachment" Text="添加" OnClick="DoAddAttachment" />
    <Button Name="DeleteAttachment" Text="删除" OnClick="DoDeleteAttachment" />
    <Button Name="UpdateAttachment" Text="修改" OnClick="DoUpdateAttachment" />
    <Button Name="OpenAttachment" Text="打开" OnClick="DoOpenAttachment" />
    <Button Name="SaveAttachment" Text="保存" OnClick="DoSaveAttachment" />
    <XWGrid Name="grid">
      <TextColumn ColumnName="guid" DataField="guid" />
      <TextColumn ColumnName="ownerguid" DataField="ownerguid" />
      <TextColumn ColumnName="ownerid" DataField="ownerid" />
      <TextColumn ColumnName="filename" DataField="filename" />
      <TextColumn ColumnName="comment" DataField="comment" />
    </XWGrid>
    <Button Text="关闭" OnClick="DoClose" />
  </VPanel>
</Form>
