/*
 * Drives the skin configuration dialog. It loads every saved skin scheme from the service into
 * allSkin, which maps a scheme key to a hash of colours, fonts and a name. It then fills the
 * scheme combo box and the colour and font controls, and previews each change on the dialog as it
 * is made. Initialize must run first: it passes SetAllSkin as the callback, and that callback
 * records the marked current scheme and then binds the sample grid, the combo and the controls, in
 * that order. Copy, rename and delete change allSkin and the combo's own hash together under the
 * same scheme key. Saving first writes the controls back into the selected scheme and moves the
 * current-scheme marker to it, then sends the whole map to the service.
 */
namespace Galbenia.Windows.Controls.IxveRix.UI
{

    using Galbenia.Windows.Gaml;
    using Galbenia.Windows.Controls.IxveRix;
    using Galbenia.Windows.Controls.IxveRix.UI;
    using Galbenia.Common;
    using Galbenia.Windows.Common;
    using Galbenia.Collections;
    using Galbenia.IxveRix.UI.Proxy;
    using Galbenia.Net;

    /// <summary>
    /// 皮肤设置
    /// </summary>
    public class SkinConfigAction : PageAction<SkinConfigForm, SkinConfigServiceProxy>
    {

		#region 常量

		/// <summary>
		/// Key under which each scheme hash stores its display name, the same text the combo shows
		/// for that scheme.
		/// </summary>
		private const string SKIN_NAME = "skinName";
		/// <summary>
		/// Marker key: the scheme that carries it is the selected one, and its value is that
		/// scheme's own key, as SaveCurrentWayData writes it.
		/// </summary>
		private const string CURRENT_SKIN = "currentSkin";

		#endregion
		#region 变量

		/// <summary>
		/// Every scheme by key. It stays null until the service callback runs, and
		/// InterfaceConfigWayDataBind replaces it with a one-scheme map if the callback delivered
		/// null.
		/// </summary>
		IHashObject allSkin = null;
		/// <summary>
		/// Key of the scheme to select on load; an empty value is read as "0" when binding.
		/// </summary>
		string currentSkinKey = "";
		/// <summary>
		/// Client cache consumer registered under "__SkinConfig". Initialize fetches it, and
		/// DoSaveAndApply hands it the applied skin.
		/// </summary>
		SkinConfigClientCacheConsumer skinConfig = null;

		#endregion

		public SkinConfigAction(SkinConfigForm form)
			: base(form)
		{
		}

		public SkinConfigAction()
		{
		}

		protected override SkinConfigForm CreateForm()
		{
			return GamlReader.LoadForm<SkinConfigForm>("IxveRix/UI/SkinConfig.gaml");
		}

		/// <summary>
		/// 获取皮肤数据,并绑定界面控件的事件
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// SetAllSkin receives the scheme map and drives all of the binding; the controls are
			// filled from that map, not here.
			Service.GetAllSkin(SetAllSkin);
			skinConfig = (SkinConfigClientCacheConsumer)ClientSettings.GetClientCacheConsumer("__SkinConfig");
			// Every font control and colour selector re-runs the preview through SkinChange, so
			// each edit shows on the dialog at once.
			Form.DataGridHeaderFont.Change += new System.EventHandler(SkinChange);
			Form.DataGridFont.Change += new System.EventHandler(SkinChange);
			Form.DataGridFooterFont.Change += new System.EventHandler(SkinChange);
			Form.FormFont.Change += new System.EventHandler(SkinChange);
			Form.ButtonFont.Change += new System.EventHandler(SkinChange);
			Form.ButtonHoverBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.ButtonNormalBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.DataGridBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.DataGridDarkRowBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.DataGridFooterBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.DataGridHeaderBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.DataGridNormalRowBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.DataGridSelectedRowBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.EditFocusBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.StatusBarBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
			Form.FormBackColor.ColorSelectorChange += new System.EventHandler(SkinChange);
		}


		private void SetAllSkin(IHashObject data)
		{
			allSkin = data;
			// The marker must be read before DataBind, because DataBind picks the combo entry and
			// loads the controls by currentSkinKey.
			SetCurrentSkinKey(data);
			DataBind();
		}

		private void SetCurrentSkinKey(IHashObject data)
		{
			if (data == null)
				return;
			// Takes the first scheme that carries the marker. If none does, currentSkinKey keeps
			// its earlier value, and entries whose value is not a HashObject are passed over by
			// the null check.
			foreach (string key in data.Keys)
			{
				var hashobj = data.GetValue<HashObject>(key);
				if (hashobj != null && hashobj.ContainsKey(CURRENT_SKIN))
				{
					currentSkinKey = hashobj.GetValue<string>(CURRENT_SKIN);
					break;
				}
			}
		}

		internal void DoSave(object sender, System.EventArgs e)
		{
			// Writes the current control values into the selected scheme before the map is sent.
			SaveCurrentWayData();
			// The completion callback is empty, and the dialog closes without waiting on it.
			Service.SaveSkin(allSkin, delegate
			{

			});
			Form.Close();
		}

		internal void DoSaveAndApply(object sender, System.EventArgs e)
		{
			SaveCurrentWayData();
			Service.SaveSkin(allSkin, delegate
			{

			});
			// Taken from the controls after SaveCurrentWayData, so this snapshot matches what was
			// stored for the selected scheme.
			SkinConfigData skinConfig = GetFormSkinConfig();
			var skinConfigHashObj = ConvertToHashObject(skinConfig);
			// The hashed snapshot has no "0" key, so the consumer converts it directly rather than
			// searching it for a marked scheme.
			this.skinConfig.SetData(skinConfigHashObj);

			// Unlike the preview calls elsewhere, this overload is called without the dialog form.
			UICustomization.ApplyUserSkinConfig(skinConfig);
			Form.Close();
		}

		internal void DoQuit(object sender, System.EventArgs e)
		{
			Form.Close();
		}

		internal void InterfaceConfigWayChange(object sender, System.EventArgs e)
		{
			// Reads the newly selected scheme by the combo's value key, fills the controls from it
			// and previews it on the dialog.
			var skinConfigData = ObjectUtils.ConvertToType<SkinConfigData>(allSkin.GetValue<IHashObject>(Form.InterfaceConfigWay.Value.ToString()));
			SetFormSkinConfig(skinConfigData);
			UICustomization.ApplyUserSkinConfig(skinConfigData, Form);
		}

		/// <summary>
		/// 保存当前数据后复制新增方案
		/// </summary>
		internal void CopyAddWay(object sender, System.EventArgs e)
		{
			// The copy is taken from allSkin, so the current control values must be stored there
			// first.
			SaveCurrentWayData();
			var interfaceAction = new InterfaceConfigWayEditAction();
			interfaceAction.ExecuteModal();
			interfaceAction.Form.Ok += delegate(object obj, System.ComponentModel.CancelEventArgs t)
			{
				string name = interfaceAction.NewName;
				var hashObj = allSkin.GetValue<IHashObject>(Form.InterfaceConfigWay.Value.ToString());
				IHashObject newData = new HashObject();
				// A shallow copy whose values are shared with the source scheme's hash. The marker
				// is then removed so the copy is not marked current, and the name is replaced.
				foreach (var key in hashObj.Keys)
				{
					newData.Add(key, hashObj[key]);
				}
				newData.Remove(CURRENT_SKIN);
				newData[SKIN_NAME] = name;
				// A fresh GUID key keeps the copy from colliding with any existing scheme key,
				// including "0".
				string guidKey = System.Guid.NewGuid().ToString();
				// The same key goes into allSkin and into the combo's hash, so later lookups by
				// combo value find the copy.
				allSkin.Add(guidKey, newData);
				((IHashObject)Form.InterfaceConfigWay.DataSource).Add(guidKey, name);
				ReLoadInterfaceConfigWay();
			};

		}

		internal void UpdateWay(object sender, System.EventArgs e)
		{
			// Index 0 is treated as the system scheme, which cannot be renamed here or deleted in
			// RemoveWay.
			if (Form.InterfaceConfigWay.SelectedIndex == 0)
			{
				MessageBox.Show("这是系统颜色组，不能修改");
			}
			else
			{
				var interfaceAction = new InterfaceConfigWayEditAction();
				interfaceAction.NewName = Form.InterfaceConfigWay.Text;
				interfaceAction.ExecuteModal();
				interfaceAction.Form.Ok += delegate(object obj, System.ComponentModel.CancelEventArgs t)
				{
					string name = interfaceAction.NewName;
					var hashObj = allSkin.GetValue<IHashObject>(Form.InterfaceConfigWay.Value.ToString());
					// Renames the scheme in both its own hash and the combo's hash under the
					// selected key, then rebinds so the new text shows.
					hashObj[SKIN_NAME] = name;
					((IHashObject)Form.InterfaceConfigWay.DataSource)[Form.InterfaceConfigWay.Value.ToString()] = name;
					ReLoadInterfaceConfigWay();
				};
			}
		}
		internal void RemoveWay(object sender, System.EventArgs e)
		{
			if (Form.InterfaceConfigWay.SelectedIndex == 0)
			{
				MessageBox.Show("这是系统颜色组，不能删除");
			}
			else
			{
				// Removes the scheme from allSkin and from the combo hash under the same key;
				// reassigning DataSource then refreshes the list.
				allSkin.Remove(Form.InterfaceConfigWay.Value.ToString());
				((IHashObject)Form.InterfaceConfigWay.DataSource).Remove(Form.InterfaceConfigWay.Value.ToString());
				Form.InterfaceConfigWay.DataSource = Form.InterfaceConfigWay.DataSource;
				// Falls back to the first entry and loads that scheme into the controls and the
				// preview.
				Form.InterfaceConfigWay.SelectedIndex = 0;
				IHashObject skin = allSkin.GetValue<IHashObject>(Form.InterfaceConfigWay.Value.ToString());
				var skinConfigData = ObjectUtils.ConvertToType<SkinConfigData>(skin);
				SetFormSkinConfig(skinConfigData);
				UICustomization.ApplyUserSkinConfig(skinConfigData, Form);
			}
		}

		internal void SkinChange(object sender, System.EventArgs e)
		{
			// Previews on the dialog only; nothing reaches allSkin until a save or a copy.
			UICustomization.ApplyUserSkinConfig(GetFormSkinConfig(), Form);
		}

		private void ReLoadInterfaceConfigWay()
		{
			// Reassigning the same DataSource rebinds the combo after its hash was changed in
			// place, and the selected index is saved before and restored after.
			var index = Form.InterfaceConfigWay.SelectedIndex;
			Form.InterfaceConfigWay.DataSource = Form.InterfaceConfigWay.DataSource;
			Form.InterfaceConfigWay.SelectedIndex = index;
		}

		private void DataBind()
		{
			// StyleDataBind runs after the combo binding because it reads allSkin, which
			// InterfaceConfigWayDataBind creates when it is null.
			InitGridDataSource();
			InterfaceConfigWayDataBind();
			StyleDataBind();
		}

		/// <summary>
		/// 保存当前界面用户操作的数据
		/// </summary>
		private void SaveCurrentWayData()
		{
			// Only the first marked scheme is cleared; the entry rebuilt below then carries the
			// marker.
			foreach (string key in allSkin.Keys)
			{
				IHashObject skin = allSkin.GetValue<IHashObject>(key);
				if (skin.ContainsKey(CURRENT_SKIN))
				{
					skin.Remove(CURRENT_SKIN);
					break;
				}
			}
			var skinConfigData = GetFormSkinConfig();
			var skinConfigHashObj = ConvertToHashObject(skinConfigData);
			// The selected combo item supplies both the name and the key, and the scheme entry is
			// replaced outright by a new hash built from the controls.
			var item = Form.InterfaceConfigWay.Items[Form.InterfaceConfigWay.SelectedIndex];
			skinConfigHashObj.Add(SKIN_NAME, item.Text);
			skinConfigHashObj.Add(CURRENT_SKIN, item.Value.ToString());
			allSkin[item.Value.ToString()] = skinConfigHashObj;
		}

		/// <summary>
		/// 界面配置方案数据绑定
		/// </summary>
		private void InterfaceConfigWayDataBind()
		{
			IHashObject list = new HashObject();
			int currentSkinIndex = -1;
			// With no data from the service, a single scheme "0" is built from the controls'
			// present values and selected.
			if (allSkin == null)
			{
				allSkin = new HashObject();
				var skinConfigData = GetFormSkinConfig();
				var skinConfigHashObj = ConvertToHashObject(skinConfigData);

				skinConfigHashObj[SKIN_NAME] = "默认设置";
				list.Add("0", "默认设置");
				allSkin.Add("0", skinConfigHashObj);
				currentSkinIndex = 0;
				Form.InterfaceConfigWay.DataSource = list;
				Form.InterfaceConfigWay.SelectedIndex = currentSkinIndex;
			}
			else
			{
				bool bFind = false;
				// A missing current key falls back to scheme "0".
				currentSkinKey = string.IsNullOrEmpty(currentSkinKey) ? "0" : currentSkinKey;
				foreach (string key in allSkin.Keys)
				{
					// Assumes every entry is a HashObject that holds a name.
					list.Add(key, allSkin.GetValue<HashObject>(key)[SKIN_NAME]);
					// The index is the position of currentSkinKey in key order. With keys "0",
					// "a", "b" and current "a", it goes from -1 to 0 at "0", then to 1 at "a", and
					// stops at 1. If no key matches, it ends on the last entry, here 2.
					if (bFind == false)
					{
						currentSkinIndex++;
						if (key == currentSkinKey)
							bFind = true;

					}
				}
				Form.InterfaceConfigWay.DataSource = list;
				Form.InterfaceConfigWay.SelectedIndex = currentSkinIndex;
			}

		}


		/// <summary>
		/// 皮肤数据绑定
		/// </summary>
		private void StyleDataBind()
		{
			currentSkinKey = string.IsNullOrEmpty(currentSkinKey) ? "0" : currentSkinKey;
			// Nothing is loaded when allSkin lacks the key.
			if (allSkin != null && allSkin.ContainsKey(currentSkinKey))
			{
				IHashObject skin = allSkin.GetValue<IHashObject>(currentSkinKey);
				var skinConfig = ObjectUtils.ConvertToType<SkinConfigData>(skin);
				SetFormSkinConfig(skinConfig);
				UICustomization.ApplyUserSkinConfig(skinConfig, Form);
			}
		}

		private void SetFormSkinConfig(SkinConfigData skinConfigData)
		{
			// A null config only resets the colour selectors to default; the font controls keep
			// their values.
			if (skinConfigData == null)
			{
				SetColorDefault();
			}
			else
			{
				Form.ButtonHoverBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.ButtonHoverBackColor.SolidColor);
				Form.ButtonNormalBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.ButtonNormalBackColor.SolidColor);
				Form.DataGridBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.DataGridBackColor.SolidColor);
				Form.DataGridDarkRowBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.DataGridDarkRowBackColor.SolidColor);
				// The footer and header selectors map to the ...NormalBackColor properties, and
				// GetFormSkinConfig maps them back the same way.
				Form.DataGridFooterBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.DataGridFooterNormalBackColor.SolidColor);
				Form.DataGridHeaderBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.DataGridHeaderNormalBackColor.SolidColor);
				Form.DataGridNormalRowBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.DataGridNormalRowBackColor.SolidColor);
				Form.DataGridSelectedRowBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.DataGridSelectedRowBackColor.SolidColor);
				Form.EditFocusBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.EditFocusBackColor.SolidColor);
				Form.StatusBarBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.StatusBarBackColor.SolidColor);
				Form.FormBackColor.SelectedColor = ColorUtils.CreateSolidColorBrush(skinConfigData.FormBackColor.SolidColor);

				Form.DataGridFont.BoldFont = skinConfigData.DataGridFont.BoldFont;
				Form.DataGridFont.FontName = skinConfigData.DataGridFont.FontName;
				Form.DataGridFont.FontSize = skinConfigData.DataGridFont.FontSize;
				Form.DataGridFont.ItalicFont = skinConfigData.DataGridFont.ItalicFont;
				Form.DataGridFont.UnderlineFont = skinConfigData.DataGridFont.UnderlineFont;

				Form.DataGridFooterFont.BoldFont = skinConfigData.DataGridFooterFont.BoldFont;
				Form.DataGridFooterFont.FontName = skinConfigData.DataGridFooterFont.FontName;
				Form.DataGridFooterFont.FontSize = skinConfigData.DataGridFooterFont.FontSize;
				Form.DataGridFooterFont.ItalicFont = skinConfigData.DataGridFooterFont.ItalicFont;
				Form.DataGridFooterFont.UnderlineFont = skinConfigData.DataGridFooterFont.UnderlineFont;

				Form.DataGridHeaderFont.BoldFont = skinConfigData.DataGridHeaderFont.BoldFont;
				Form.DataGridHeaderFont.FontName = skinConfigData.DataGridHeaderFont.FontName;
				Form.DataGridHeaderFont.FontSize = skinConfigData.DataGridHeaderFont.FontSize;
				Form.DataGridHeaderFont.ItalicFont = skinConfigData.DataGridHeaderFont.ItalicFont;
				Form.DataGridHeaderFont.UnderlineFont = skinConfigData.DataGridHeaderFont.UnderlineFont;

				Form.ButtonFont.BoldFont = skinConfigData.ButtonFont.BoldFont;
				Form.ButtonFont.FontName = skinConfigData.ButtonFont.FontName;
				Form.ButtonFont.FontSize = skinConfigData.ButtonFont.FontSize;
				Form.ButtonFont.ItalicFont = skinConfigData.ButtonFont.ItalicFont;
				Form.ButtonFont.UnderlineFont = skinConfigData.ButtonFont.UnderlineFont;

				Form.FormFont.BoldFont = skinConfigData.FormFont.BoldFont;
				Form.FormFont.FontName = skinConfigData.FormFont.FontName;
				Form.FormFont.FontSize = skinConfigData.FormFont.FontSize;
				Form.FormFont.ItalicFont = skinConfigData.FormFont.ItalicFont;
				Form.FormFont.UnderlineFont = skinConfigData.FormFont.UnderlineFont;
			}

		}

		private void SetColorDefault()
		{
			Form.ButtonHoverBackColor.IsDefault = true;
			Form.ButtonNormalBackColor.IsDefault = true;
			Form.DataGridBackColor.IsDefault = true;
			Form.DataGridDarkRowBackColor.IsDefault = true;
			Form.DataGridFooterBackColor.IsDefault = true;
			Form.DataGridHeaderBackColor.IsDefault = true;
			Form.DataGridNormalRowBackColor.IsDefault = true;
			Form.DataGridSelectedRowBackColor.IsDefault = true;
			Form.EditFocusBackColor.IsDefault = true;
			Form.StatusBarBackColor.IsDefault = true;
			Form.FormBackColor.IsDefault = true;
		}

		private SkinConfigData GetFormSkinConfig()
		{
			// Builds a config from the live controls, using the same property-to-control pairing
			// as SetFormSkinConfig.
			return new SkinConfigData
			{
				ButtonHoverBackColor = CreateSkinColor(Form.ButtonHoverBackColor),
				ButtonNormalBackColor = CreateSkinColor(Form.ButtonNormalBackColor),
				DataGridBackColor = CreateSkinColor(Form.DataGridBackColor),
				DataGridDarkRowBackColor = CreateSkinColor(Form.DataGridDarkRowBackColor),
				DataGridFooterNormalBackColor = CreateSkinColor(Form.DataGridFooterBackColor),
				DataGridHeaderNormalBackColor = CreateSkinColor(Form.DataGridHeaderBackColor),
				DataGridNormalRowBackColor = CreateSkinColor(Form.DataGridNormalRowBackColor),
				DataGridSelectedRowBackColor = CreateSkinColor(Form.DataGridSelectedRowBackColor),
				EditFocusBackColor = CreateSkinColor(Form.EditFocusBackColor),
				StatusBarBackColor = CreateSkinColor(Form.StatusBarBackColor),
				FormBackColor = CreateSkinColor(Form.FormBackColor),
				DataGridFont = CreateSkinFont(Form.DataGridFont),
				DataGridFooterFont = CreateSkinFont(Form.DataGridFooterFont),
				DataGridHeaderFont = CreateSkinFont(Form.DataGridHeaderFont),
				ButtonFont = CreateSkinFont(Form.ButtonFont),
				FormFont = CreateSkinFont(Form.FormFont)
			};
		}

		private SkinColor CreateSkinColor(ColorSelector colorSelector)
		{
			return new SkinColor
			{
				SolidColor = GetColorString(colorSelector.SelectedColor)
			};
		}

		private SkinFont CreateSkinFont(FontStyle fontStyle)
		{
			return new SkinFont
			{
				BoldFont = fontStyle.BoldFont,
				FontName = fontStyle.FontName,
				FontSize = fontStyle.FontSize,
				ItalicFont = fontStyle.ItalicFont,
				UnderlineFont = fontStyle.UnderlineFont
			};
		}

		private IHashObject ConvertToHashObject(SkinConfigData skinConfigData)
		{
			var skinConfigDataHashObj = new HashObject();
			// Public property names become lowercase keys through reflection, e.g. FormBackColor
			// becomes "formbackcolor". The values are the SkinColor and SkinFont objects
			// themselves.
			var properties = skinConfigData.GetType().GetProperties();
			foreach (var property in properties)
			{
				skinConfigDataHashObj.Add(property.Name.ToLower(), property.GetValue(skinConfigData, null));
			}
			return skinConfigDataHashObj;
		}

		private string GetColorString(System.Windows.Media.Brush brush)
		{
			// A null brush gives an empty colour string; otherwise Color.ToString gives the
			// "#AARRGGBB" text, e.g. "#FF336699".
			var colorBrush = (System.Windows.Media.SolidColorBrush)brush;
			if (colorBrush == null)
				return "";
			return colorBrush.Color.ToString();
		}

		private void InitGridDataSource()
		{
			// Two fixed sample rows with name, total, cost price and quantity fields are bound to
			// the dialog's grid.
			var hashObjectList = new HashObjectList();
			var row1 = new HashObject();
			row1.Add("fullname", "拌面(盒)红烧牛肉");
			row1.Add("total", "40");
			row1.Add("costprice", "15");
			row1.Add("qty", "15");
			hashObjectList.Add(row1);
			var row2 = new HashObject();
			row2.Add("fullname", "杯康东坡红烧肉面");
			row2.Add("total", "20");
			row2.Add("costprice", "10");
			row2.Add("qty", "15");
			hashObjectList.Add(row2);
			Form.grid.DataSource = hashObjectList;
		}
    }


}
