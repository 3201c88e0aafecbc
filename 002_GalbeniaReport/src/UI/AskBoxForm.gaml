<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="AskBoxFormAction" Title="系统提示">
  <VPanel>
    <HPanel Name="msgPnl">
      <Label Name="lblMsg" />
    </HPanel>
    <HPanel Name="btnPnl">
      <Button Name="btnYes" Text="是" />
      <Button Name="btnNo" Text="否" />
    </HPanel>
  </VPanel>
</Form>
