<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="UpdateAttachmentCommentAction">
  <VPanel>
    <Label Name="title" />
    <TextEdit Name="Comment" />
    <Button Text="保存" OnClick="DoSave" />
    <Button Text="取消" OnClick="DoCancel" />
  </VPanel>
</Form>
