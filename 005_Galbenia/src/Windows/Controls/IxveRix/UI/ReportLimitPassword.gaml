<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="ReportLimitPasswordAction">
  <VPanel>
    <PasswordEdit Name="password" />
    <OkButton Name="OkButton" />
  </VPanel>
</Form>
