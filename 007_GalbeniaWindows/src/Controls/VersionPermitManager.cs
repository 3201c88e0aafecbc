/*
 * Applies an optional visibility rule from ClientSettings.VersionPermitProvider to controls that
 * carry a version tag or a module tag.
 */
using Galbenia.Windows.Common;

namespace Galbenia.Windows.Controls {
    static class VersionPermitManager {
        private static bool? GetVisible(IVersionPermitControl control) {
            IVersionPermitProvider provider = ClientSettings.VersionPermitProvider;
            if (GetUseVersionPermit(control) && provider != null) {
                return provider.GetVisible(control, control.VersionTag, control.ModuleTag);
            }
            // Null means no rule applies: either the control has neither tag or no provider is
            // set.
            return null;
        }

        internal static bool GetUseVersionPermit(IVersionPermitControl control) {
            return !string.IsNullOrEmpty(control.VersionTag) || !string.IsNullOrEmpty(control.ModuleTag);
        }

        internal static bool GetVisible(IVersionPermitControl control, bool value) {
            bool? permitVisibility = GetVisible(control);
            if (permitVisibility != null) {
                // The permit can only hide: a false value stays false, so the result is true only
                // when both the caller and the provider agree.
                value = value && permitVisibility.Value;
            }
            return value;
        }

        internal static void CheckInitVersionPermit(ref bool versionPermitInited, IVersionPermitControl control) {
            if (!versionPermitInited) {
                bool? permitVisibility = GetVisible(control);
                if (permitVisibility != null) {
                    control.SetVisibleInternal(permitVisibility.Value);
                }
                // The flag is set even when no answer was given, so the check runs only once per
                // flag.
                versionPermitInited = true;
            }
        }
    }
}
