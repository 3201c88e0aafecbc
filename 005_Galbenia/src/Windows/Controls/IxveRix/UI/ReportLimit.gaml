<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="ReportLimitAction">
  <VPanel>
    <CheckBox Name="printCount" Text="控制打印次数" DataField="printCount" OnChange="PrintCount_Change" />
    <RadioButton Name="radioAllCount" Text="单据所有用户共计" DataField="radioAllCount" />
    <NumberEdit Name="allCount" DataField="allCount" />
    <Label Name="lableAllCount" Text="次" />
    <RadioButton Name="radioCustmorCount" Text="单据每个用户各" DataField="radioCustmorCount" />
    <NumberEdit Name="custmorCount" DataField="custmorCount" />
    <Label Name="labelCustmorCount" Text="次" />
    <CheckBox Name="inputPassword" Text="超过次数时可输入密码打印" DataField="inputPassword" OnChange="InputPassword_Change" />
    <PasswordEdit Name="password" DataField="password" />
    <Button Text="确定" OnClick="Button_Sure" />
  </VPanel>
</Form>
