<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="SelectDesignAreaAction">
  <VPanel>
    <RadioButtonList Name="rbtAreas" />
    <OkButton />
  </VPanel>
</Form>
