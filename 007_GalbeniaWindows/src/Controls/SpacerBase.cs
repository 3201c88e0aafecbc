/*
 * An invisible framework element used for layout spacing, carrying version and module tags.
 * Visibility set through IsVisible first passes through VersionPermitManager, which may change the
 * requested value. The versionPermitInited flag is passed by reference to the manager both on
 * template application and through the init interface. A XAML "IsVisible" dependency property
 * forwards to the same setter.
 */
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
	public abstract class SpacerBase : System.Windows.FrameworkElement,IVersionPermitControl,IVersionPermitControlInit{
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			VersionPermitManager.CheckInitVersionPermit(ref versionPermitInited,this);
		}

		#region IVersionPermitControl Members
		/// <summary>
		/// Also set to true whenever IsVisible is assigned.
		/// </summary>
		bool versionPermitInited;
		void IVersionPermitControlInit.CheckInitVersionPermit() {
			VersionPermitManager.CheckInitVersionPermit(ref versionPermitInited, this);
		}

		/// <summary>
		/// XAML 中的 IsVisible 属性：WPF 的 XAML 读取器先按名称找依赖属性，没有本类的这个属性时会找到
		/// UIElement 只读的 IsVisible 而无法载入；设置时转到本类的 IsVisible。
		/// </summary>
		public static readonly System.Windows.DependencyProperty XamlIsVisibleProperty =
			System.Windows.DependencyProperty.Register("IsVisible", typeof(bool), typeof(SpacerBase), new System.Windows.PropertyMetadata(true, (d, e) => ((SpacerBase)d).IsVisible = (bool)e.NewValue));

		public bool IsVisible {
			get {
				return UIUtils.GetVisible(this);
			}
			set {
				// The manager may override the requested visibility.
				value = VersionPermitManager.GetVisible(this, value);
				DoSetVisible(value);
				versionPermitInited = true;
			}
		}
		/// <summary>
		/// Applies visibility directly, without consulting the manager or setting the flag.
		/// </summary>
		void IVersionPermitControl.SetVisibleInternal(bool value) {
			DoSetVisible(value);
		}

		private void DoSetVisible(bool value) {
			UIUtils.SetVisibleEx(this, value);
		}

		string versionTag;
		public string VersionTag {
			get { return versionTag; }
			set { versionTag = value; }
		}
		string moduleTag;
		public string ModuleTag {
			get { return moduleTag; }
			set { moduleTag = value; }
		}
		#endregion
	}
}
