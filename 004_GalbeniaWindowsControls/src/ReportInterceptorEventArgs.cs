using System;
using System.Windows;
using System.Windows.Controls;
using Galbenia.Collections;
using Galbenia.Windows.Common;
using Galbenia.Net;

namespace Galbenia.Windows.Controls {
  /// <summary>
  /// 报表执行客户端拦截器在某个事件执行之前发生。
  /// </summary>
  public class ReportInterceptorBeforeExecuteEventArgs : EventArgs {

    internal ReportInterceptorBeforeExecuteEventArgs(ReportAction action) {
      this.Sender = action;
    }

    /// <summary>
    /// 发生事件的报表操作。
    /// </summary>
    /// <value>发生事件的报表操作。</value>
    public ReportAction Sender { get; private set; }

  }

  /// <summary>
  /// 报表执行客户端拦截器检查报表事件参数。
  /// </summary>
  public class BusinessReportInterceptorCheckReportEventArgs : EventArgs {

    /// <summary>
    /// 报表操作的处理类型。
    /// </summary>
    private ReportExecuteAction executeAction;

    internal BusinessReportInterceptorCheckReportEventArgs(ReportAction action) {
      Sender = action;
      // Form is captured once at construction. It does not follow any later change to the action's
      // form.
      Form = action.Form;
    }

    /// <summary>
    /// The single-argument constructor leaves executeAction at its default value. Only this
    /// overload records which report event is running.
    /// </summary>
    internal BusinessReportInterceptorCheckReportEventArgs(ReportAction action, ReportExecuteAction executeAction)
      : this(action) {
      this.executeAction = executeAction;
    }

    /// <summary>
    /// 发生事件的报表操作。
    /// </summary>
    /// <value>发生事件的报表操作。</value>
    public ReportAction Sender { get; private set; }

    /// <summary>
    /// 窗体（UserControl）实例。
    /// </summary>
    /// <value>窗体（UserControl）实例。</value>
    public Form Form { get; private set; }

    /// <summary>
    /// 获取DataGrid列表
    /// </summary>
    /// <value>The grids.</value>
    public DataGrid[] Grids {
      get {
        // This is read live from the sender on every access, so it reflects the action's current
        // grids rather than a snapshot.
        return Sender.Grids;
      }
    }

    /// <summary>
    /// 报表操作的事件。
    /// </summary>
    /// <value>报表操作的事件。</value>
    public ReportExecuteAction ExecuteAction {
      get {
        return this.executeAction;
      }
    }

    /// <summary>
    /// 报表或图形样式。
    /// </summary>
    public int StyleIndex {
      get {
        return (Sender.StyleIndex);
      }

      set {
        // Writing here changes the style on the ReportAction itself. The change persists beyond
        // this event and is seen by anything that later reads the action's StyleIndex.
        Sender.StyleIndex = value;
      }
    }

    /// <summary>
    /// 执行报表。
    /// </summary>
    public void DoReport() {
      // This runs the report on the sender from inside the interceptor callback.
      Sender.DoReport();
    }

    /// <summary>
    /// 主表字段列表
    /// </summary>
    /// <value>The master fields.</value>
    public MasterFieldDataCollection MasterFields {
      get {
        return this.masterFields;
      }
    }

    // 主表字段列表
    private MasterFieldDataCollection masterFields = new MasterFieldDataCollection();

    /// <summary>
    /// 主表数据
    /// </summary>
    /// <value>The master data.</value>
    public IHashObject MasterData { get; set; }

    /// <summary>
    /// 增加主表字段
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="dataField">The data field.</param>
    /// <param name="isFooter">if set to <c>true</c> [is footer].</param>
    /// <param name="visible">if set to <c>true</c> [visible].</param>
    public void AddMasterField(string name, string dataField, bool isFooter, bool visible) {
      MasterFieldData mf = new MasterFieldData();
      mf.name = name;
      mf.dataField = dataField;
      mf.isFooter = isFooter;
      // Visibility is stored inverted as hidden. For example, visible = false gives hidden = true.
      mf.hidden = !visible;
      // Fields are appended in call order, and adding the same name twice keeps both entries.
      this.MasterFields.Add(mf);
    }

    /// <summary>
    /// 明细字段列表
    /// </summary>
    /// <value>The detail fields.</value>
    public IHashObject DetailFields { get; set; }

    /// <summary>
    /// 明细数据列表
    /// </summary>
    /// <value>The detail data list.</value>
    public IHashObject DetailDataList { get; set; }

    /// <summary>
    /// 增加明细字段
    /// </summary>
    /// <param name="gridName">明细项明细项名称</param>
    /// <param name="detailFiled">The detail filed.</param>
    public void AddDetailField(string gridName, DetailFieldData detailFiled) {
      // DetailFields has a public setter and may be null or replaced. The map is created on first
      // use so the add never fails on null.
      if (this.DetailFields == null)
        this.DetailFields = new HashObject();

      // An existing collection is never replaced. Repeated calls for the same grid name append to
      // one list, and duplicate fields are kept.
      if (!this.DetailFields.ContainsKey(gridName)) {
        this.DetailFields[gridName] = new DetailFieldDataCollection();
      }

      // The value is read back through GetValue rather than taken from the new collection. If a
      // caller stored something else under this grid name, details comes back null, so the field
      // is silently dropped.
      DetailFieldDataCollection details = this.DetailFields.GetValue<DetailFieldDataCollection>(gridName);

      if (details != null) {
        details.Add(detailFiled);
      }
    }

    /// <summary>
    /// 增加明细字段
    /// </summary>
    /// <param name="gridName">明细项明细项名称</param>
    /// <param name="name">新建字段名称</param>
    /// <param name="dataField">字段映射</param>
    /// <param name="visible">是否可见</param>
    public void AddDetailField(string gridName, string name, string dataField, bool visible) {
      // The overload without an image leaves imageInfo unset on the new field.
      DetailFieldData detailFiled = new DetailFieldData();
      detailFiled.name = name;
      detailFiled.dataField = dataField;
      detailFiled.hidden = !visible;
      this.AddDetailField(gridName, detailFiled);
    }

    /// <summary>
    /// 增加明细字段
    /// </summary>
    /// <param name="gridName">明细项明细项名称</param>
    /// <param name="name">新建字段名称</param>
    /// <param name="dataField">字段映射</param>
    /// <param name="visible">是否可见</param>
    /// <param name="imageInfo">报表图片配置信息对象</param>
    public void AddDetailField(string gridName, string name, string dataField, bool visible, ReportImageInfo imageInfo) {
      DetailFieldData detailFiled = new DetailFieldData();
      detailFiled.name = name;
      detailFiled.dataField = dataField;
      detailFiled.hidden = !visible;
      detailFiled.imageInfo = imageInfo;
      this.AddDetailField(gridName, detailFiled);
    }
  }

  /// <summary>
  /// 业务报表拦截器执行完报表后事件参数。
  /// </summary>
  public class BusinessReportInterceptorAfterReportEventArgs : EventArgs {

    /// <summary>
    /// 报表操作的处理类型。
    /// </summary>
    private ReportExecuteAction executeAction;

    /// <summary>
    /// 报表执行后的相关信息
    /// </summary>
    private ReportExecuteInfo executeInfo;

    internal BusinessReportInterceptorAfterReportEventArgs(ReportAction sender, ReportExecuteAction executeAction, ReportExecuteInfo executeInfo) {
      this.Sender = sender;
      // Form is taken from the sender when the arguments are built.
      this.Form = sender.Form;
      this.executeAction = executeAction;
      this.executeInfo = executeInfo;
    }

    /// <summary>
    /// 发生事件的报表操作。
    /// </summary>
    /// <value>发生事件的报表操作。</value>
    public ReportAction Sender { get; private set; }

    /// <summary>
    /// 窗体（UserControl）实例。
    /// </summary>
    /// <value>窗体（UserControl）实例。</value>
    public Form Form { get; private set; }

    /// <summary>
    /// 报表操作的事件。
    /// </summary>
    /// <value>报表操作的事件。</value>
    public ReportExecuteAction ExecuteAction {
      get {
        return this.executeAction;
      }
    }

    /// <summary>
    /// 报表执行后的相关信息
    /// </summary>
    /// <value>报表执行后的相关信息</value>
    public ReportExecuteInfo ExecuteInfo {
      get {
        return this.executeInfo;
      }
    }

    /// <summary>
    /// 报表或图形样式。
    /// </summary>
    public int StyleIndex {
      get {
        return (Sender.StyleIndex);
      }

      set {
        // This writes through to the sender's style, as in the check-report arguments. After the
        // report has run, the change affects only later runs.
        Sender.StyleIndex = value;
      }
    }

  }
}
