using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The options window of scene 0: categories, their option panels, go back and reset buttons.</summary>
    internal static class OptionsWindow
    {
        public static OptionsWindowManager Build(Transform canvas, GlobalManagers global)
        {
            GameObject window = Kit.Go("Options Window", canvas);
            OptionsWindowManager options = Kit.Add<OptionsWindowManager>(window);
            options.categories = new System.Collections.Generic.List<SelectableCategory>();
            options.categoriesParent = Kit.Go("Categories", window.transform);
            OnSelectPointerClear goBack = Menus.Button("Go Back Button", window.transform, "options_goback");
            options.resetToDefaultGO = Menus.Button("Reset To Defaults Button", window.transform, "options_reset");

            ControlsManager controls = global.controlsManager;
            controls.GoBackButton = goBack;
            controls.flexibleNavigationGO = goBack;
            return options;
        }
    }
}
