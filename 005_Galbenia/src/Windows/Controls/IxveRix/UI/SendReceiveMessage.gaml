<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SendReceiveMessageAction">
  <VPanel>
    <VPanel Name="ReceiveModel">
      <TabList Name="tlMain" OnChange="DoTabChange" />
      <MessageMemo Name="rMessage" />
      <MemoEdit Name="rSendMessage" />
      <Button Text="历史记录" OnClick="DoHistroy" />
      <Button Text="发送" OnClick="DoSend" />
      <Button Text="关闭" OnClick="DoClose" />
    </VPanel>
    <VPanel Name="SendModel">
      <XWGrid Name="list">
        <TextColumn ColumnName="id" DataField="id" />
        <TextColumn ColumnName="name" DataField="name" />
      </XWGrid>
      <XWGrid Name="receive">
        <TextColumn ColumnName="id" DataField="id" />
        <TextColumn ColumnName="name" DataField="name" />
      </XWGrid>
      <MemoEdit Name="sMessage" />
      <MemoEdit Name="sSendMessage" />
      <Button Text="发送" OnClick="DoSend" />
      <Button Text="关闭" OnClick="DoClose" />
    </VPanel>
  </VPanel>
</Form>
