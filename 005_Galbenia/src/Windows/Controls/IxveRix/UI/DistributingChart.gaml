<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="DistributingChartAction" OnLoading="DoFormLoading">
  <VPanel>
    <HiddenField Name="ExistsCircus" Value="${ExistsCircus}" />
    <RadioButtonList Name="rbtn" OnChange="DoChangeMode" />
    <CheckBox OnChange="DoChangeValueVisible" />
    <CheckBox OnChange="DoChangeView3D" />
    <DropDownEdit Name="axisXLabelAngle" OnChange="DoChangeAxisXLabelAngle" />
    <Button Text="保存" OnClick="DoSaveAs" />
    <Button Text="放大" OnClick="DoLarge" />
    <Button Text="缩小" OnClick="DoSmall" />
    <Chart Name="chart" DataSource="${chart}" Width="600" Height="400" />
  </VPanel>
</Form>
