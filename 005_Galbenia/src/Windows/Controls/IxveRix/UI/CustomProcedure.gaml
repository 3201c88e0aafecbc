<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="CustomProcedureAction">
  <VPanel>
    <HiddenField Name="source" Value="${source}" />
    <TextEdit Name="text_ProcName" DataField="ProcName" />
    <MemoEdit Name="memo_ProcPara" DataField="ProcPara" />
    <MemoEdit Name="memo_ProcContent" DataField="ProcContent" />
    <Button Name="reset" Text="恢复" OnClick="Reset_Click" />
    <Button Name="sure" Text="确定" OnClick="Sure_Click" />
  </VPanel>
</Form>
