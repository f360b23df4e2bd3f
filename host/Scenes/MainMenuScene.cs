using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Build scene 2: the main menu's camera, canvas and buttons.</summary>
    public static class MainMenuScene
    {
        public static void Build()
        {
            Kit.MainCamera();
            GameObject canvas = Kit.Go("Menu Canvas");
            MainMenuManager menu = Kit.Add<MainMenuManager>("Main Menu Manager");
            Kit.Set(menu, "menuCanvas", Kit.Add<Canvas>(canvas));
            Kit.Set(menu, "graphicRaycaster", Kit.Add<GraphicRaycaster>(canvas));
            GameObject panel = Kit.Go("Menu", canvas.transform);
            menu.menuPanel = panel;
            Kit.Set(menu, "timeOutEnabled", true);

            OnSelectPointerClear game = Menus.Button("Start Game Button", panel.transform, "menu_newgame");
            OnSelectPointerClear gamePlus = Menus.Button("Start Game Plus Button", panel.transform, "menu_newgameplus");
            OnSelectPointerClear options = Menus.Button("Options Button", panel.transform, "menu_options");
            OnSelectPointerClear exit = Menus.Button("Exit Button", panel.transform, "menu_exit");
            Menus.Column(game, gamePlus, options, exit);
            Kit.Set(menu, "gameButton", game.gameObject);
            Kit.Set(menu, "gamePlusButton", gamePlus.gameObject);
            Kit.Set(menu, "optionsButton", options.gameObject);
            Kit.Set(menu, "exitButton", exit.gameObject);
            menu.optionsButtonSelectable = options;
            Kit.Set(menu, "newGameText", Multiple(game.gameObject, "menu_newgame", "menu_continue"));
            Kit.Set(menu, "newGamePlusText", Multiple(gamePlus.gameObject, "menu_newgameplus", "menu_continueplus"));
            Kit.Set(menu, "titlePanel", Kit.Go("Title Panel", canvas.transform));
            Kit.Set(menu, "characterPanel", Kit.Go("Character Panel", canvas.transform));
        }

        private static LocalizedTextMultiple Multiple(GameObject button, params string[] keys)
        {
            GameObject label = button.transform.Find("Text").gameObject;
            Object.DestroyImmediate(label.GetComponent<LocalizedText>());
            LocalizedTextMultiple text = Kit.Add<LocalizedTextMultiple>(button);
            text.valueTextComp = label.GetComponent<Text>();
            text.keys = keys;
            return text;
        }
    }
}
