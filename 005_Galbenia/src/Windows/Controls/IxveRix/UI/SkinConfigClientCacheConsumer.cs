/*
 * Receives skin data from the client cache and sets UICustomization.CurrentSkinConfig from it. It
 * accepts either a single scheme or a map of schemes that contains a "0" entry.
 */
namespace Galbenia.Windows.Controls.IxveRix.UI
{
	using Galbenia.Common;
	using Galbenia.Collections;
	using Galbenia.Windows.Common;

	/// <summary>
	/// 皮肤类对象
	/// </summary>
	internal class SkinConfigClientCacheConsumer : IClientCacheConsumer
	{
		public void SetData(object value)
		{
			if (value == null)
				return;
			var list = (HashObject)value;
			// For a scheme map, the entry carrying "currentSkin" is used; if none carries it, the
			// whole map is converted.
			if (list.ContainsKey("0"))
			{
				value = GetCurrentSkin(value, list);
			}
			var skinConfigData = ObjectUtils.ConvertToType<SkinConfigData>(value);
			if (skinConfigData != null)
			{
				UICustomization.CurrentSkinConfig = skinConfigData;
			}
		}

		private object GetCurrentSkin(object value, IHashObject data)
		{
			foreach (HashObject item in data.Values)
			{
				if (item.ContainsKey("currentSkin"))
				{
					value = item;
					break;
				}
			}
			return value;
		}
	}
}
