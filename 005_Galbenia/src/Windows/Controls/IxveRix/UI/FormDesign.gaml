<?xml version="1.0" encoding="utf-8"?>
<Form xmlns="Galbenia.Windows.Controls" ActionType="FormDesignAction">
  <VPanel>
    <HPanel>
      <Button Name="btnSave" Text="保存" OnClick="DoSaveDesignConfig" />
      <Button Name="btnSaveExit" Text="保存并退出" OnClick="DoSaveExit" />
      <Button Name="btnAddDisplayField" Text="添加显示字段" OnClick="DoAddDisplayField" />
      <Button Name="btnReset" Text="恢复" OnClick="DoResetDesign" />
    </HPanel>
    <VPanel Name="pnlSetDispayField">
      <HPanel>
        <Button Name="btnAddDynamicArea" Text="添加动态区" OnClick="DoAddDynamicArea" />
        <Button Name="btnDelDynamicArea" Text="删除动态区" OnClick="DoDelDynamicArea" />
        <Button Name="btnModifyDynamicArea" Text="修改动态区" OnClick="DoModifyDynamicArea" />
        <Button Name="btnAddHPanel" Text="添加横向面板" OnClick="DoAddHPanel" />
        <Button Name="btnAddVPanel" Text="添加纵向面板" OnClick="DoAddVPanel" />
      </HPanel>
      <ListBox Name="lstSelfFieldList" OnDoubleClick="DoAddSelfField" />
      <VPanel Name="pnlStaticArea">
        <TreeView Name="treeStaticArea" PopupMenu="popMenu" OnTreeNodeDoubleClick="DoModifyStaticAreaFieldName" OnTreeNodeClick="DoTreeNodeClick" OnTreeNodeBeginDrag="DoTreeNodeBeginDrag" OnTreeNodeDrop="DoTreeNodeDrop" />
        <PopupMenu Name="popMenu">
          <MenuItem Text="添加字段" OnClick="DoAddStaticAreaField" />
          <MenuItem Text="删除" OnClick="DoRemoveStaticAreaField" />
          <MenuItem Text="修改名称" OnClick="DoModifyStaticAreaFieldName" />
        </PopupMenu>
      </VPanel>
      <VPanel Name="pnlDynamicArea">
        <TabList Name="tlDynamicArea" OnChange="DoTabListChange">
          <TreeView Name="treeDynamicArea" PopupMenu="popMenu1" OnTreeNodeClick="DoTreeNodeClick" />
        </TabList>
        <PopupMenu Name="popMenu1">
          <MenuItem Text="添加字段" OnClick="DoAddDynamicAreaField" />
          <MenuItem Text="删除" OnClick="DoRemoveDynamicAreaField" />
          <MenuItem Text="修改名称" OnClick="DoModifyDynamicAreaFieldName" />
        </PopupMenu>
      </VPanel>
    </VPanel>
    <Label Name="lblSystem" Text="系统字段，不能设置" />
    <VPanel Name="pnlSelfConfig">
      <DropDownEdit Name="drpDataTypes" Label="数据类型" OnChange="DoDataTypesChange" />
      <Label Name="numberTypes" Text="数字类型" />
      <DropDownEdit Name="drpNumberTypes" DataSource="${numberTypes}" OnChange="DoNumberTypsChange" />
      <NumberEdit Name="edtNumLength" Label="长度" OnLostFocus="NumberEditLostFocus" />
      <Label Name="numDigit" Text="小数位数" />
      <NumberEdit Name="edtNumDigit" OnLostFocus="NumberDigitLostFocus" />
      <HPanel Name="pnlDisplayConfig">
        <DropDownEdit Name="drpDisplayContents" Label="显示内容" OnChange="DoChangeDisplayContent" />
      </HPanel>
      <HPanel Name="pnlBaseInfoConfig">
        <DropDownEdit Name="drpBaseInfoTypes" Label="基本信息" OnChange="DoChangeBaseInfoType" />
        <DropDownEdit Name="drpBaseInfoFields" Label="字段" OnChange="DoChangeBaseInfoField" />
      </HPanel>
      <HPanel Name="pnlBusinessConfig">
        <DropDownEdit Name="drpBusinessType" Label="业务数据" />
        <Button Name="btnBusinessParams" Text="参数" OnClick="DoParamsConfig" />
      </HPanel>
      <CheckBox Name="chkMust" Text="必填" OnChange="IsRequreChanged" />
    </VPanel>
  </VPanel>
</Form>
