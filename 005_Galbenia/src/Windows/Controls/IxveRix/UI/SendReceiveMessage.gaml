<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SendReceiveMessageAction">
  <VPanel>
    <VPanel Name="ReceiveModel">
      <MessageMemo Name="rMessage" />
      <MemoEdit Name="rSendMessage" />
      <Button Text="历史记录" OnClick="DoHistroy" />
      <Button Text="发送" OnClick="DoSend" />
      <Button Text="关闭" OnClick="DoClose" />
    </VPanel>
    <TabList Name="tlMain" OnChange="DoTabChange" />
    <VPanel Name="SendModel">
      <XWGrid Name="list" />
      <XWGrid Name="receive" />
      <MemoEdit Name="sMessage" />
      <MemoEdit Name="sSendMessage" />
      <Button Text="发送" OnClick="DoSend" />
      <Button Text="关闭" OnClick="DoClose" />
    </VPanel>
  </VPanel>
</Form>
