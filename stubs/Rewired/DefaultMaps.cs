// Stand-in for the map categories and default maps of Rewired's input configuration (Rewired input library: the editor's data, as a short table).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    internal static class DefaultMaps
    {
        /// <summary>Map categories: name, id (as RewiredConsts.Category; MenuInverted is not listed there), whether the user
        /// may rebind it (only those maps are saved), and whether its maps start enabled.</summary>
        internal static readonly (string name, int id, bool userAssignable, bool enabled)[] Categories =
        {
            ("Default", 0, true, true),
            ("Debug", 1, false, false),
            ("Menu", 4, false, true),
            ("Debug Start", 5, false, true),
            ("MenuInverted", 6, false, false),
        };

        /// <summary>Category, action id, keyboard keys (KeyCode names), pad elements (Joystick element ids). A trailing + or -
        /// is the direction the key or button moves an axis action; a pad axis without a sign drives the action over its full range.
        /// MenuInverted is Menu with the pad's OK and Cancel buttons swapped.</summary>
        private static readonly (string category, int action, string keys, string pad)[] Bindings =
        {
            ("Default", 0, "D+ A- RightArrow+ LeftArrow-", "0"),            // Move Horizontal: left stick x
            ("Default", 1, "W+ S- UpArrow+ DownArrow-", "1"),               // Move Vertical: left stick y
            ("Default", 3, "L+ J-", "2"),                                   // Camera Horizontal: right stick x
            ("Default", 2, "I+ K-", "3"),                                   // Camera Vertical: right stick y
            ("Default", 4, "Space", "6"),                                   // Jump: A
            ("Default", 5, "LeftShift", "7"),                               // Run: B
            ("Default", 55, "RightShift", "5"),                             // Run Alt: right trigger
            ("Default", 48, "E", "8"),                                      // Action: X
            ("Default", 45, "Z", "9"),                                      // Camera ZoomOut: Y
            ("Default", 6, "Escape", "13"),                                 // Pause: Start
            ("Default", 87, "", "17+ 19-"),                                 // Move Horizontal Fixed: d-pad
            ("Default", 88, "", "16+ 18-"),                                 // Move Vertical Fixed: d-pad
            ("Menu", 53, "Return KeypadEnter Space", "6"),                  // Menu OK: A
            ("Menu", 14, "Backspace", "7"),                                 // Menu Cancel: B
            ("Menu", 54, "Escape", "13"),                                   // Menu Pause: Start
            ("Menu", 7, "RightArrow D", "17"),                              // Menu Right
            ("Menu", 8, "LeftArrow A", "19"),                               // Menu Left
            ("Menu", 9, "UpArrow W", "16"),                                 // Menu Up
            ("Menu", 10, "DownArrow S", "18"),                              // Menu Down
            ("Menu", 79, "Q", "10"),                                        // Menu TabLeft: left shoulder
            ("Menu", 80, "E", "11"),                                        // Menu TabRight: right shoulder
            ("Menu", 92, "RightArrow+ LeftArrow- D+ A-", "0 17+ 19-"),      // Menu Horizontal Fixed
            ("Menu", 89, "UpArrow+ DownArrow- W+ S-", "1 16+ 18-"),         // Menu Vertical Fixed
            ("Menu", 87, "RightArrow+ LeftArrow- D+ A-", "17+ 19-"),        // Move Horizontal Fixed: the idle timer hears the menu keys
            ("Menu", 88, "UpArrow+ DownArrow- W+ S-", "16+ 18-"),           // Move Vertical Fixed
            ("Debug Start", 95, "", "10"),                                  // Debug Start Left Shoulder
            ("Debug Start", 96, "", "8"),                                   // Debug Start Left Face Button
            ("Debug Start", 97, "", "9"),                                   // Debug Start Top Face Button
            ("Debug Start", 98, "", "7"),                                   // Debug Start Right Face Button
            ("Debug Start", 99, "", "6"),                                   // Debug Start Bottom Face Button
            ("Debug Start", 100, "", "11"),                                 // Debug Start Right Shoulder
        };

        /// <summary>Category, action id, mouse axis (Mouse element id): the mouse camera actions, in play and in the menus.</summary>
        private static readonly (string category, int action, int axis)[] MouseBindings =
        {
            ("Default", 43, 0),                                             // Mouse Camera Horizontal: mouse horizontal
            ("Default", 42, 1),                                             // Mouse Camera Vertical: mouse vertical
            ("Menu", 43, 0),
            ("Menu", 42, 1),
        };

        internal static int CategoryId(string name) => Categories.Where(c => c.name == name).Select(c => c.id).DefaultIfEmpty(-1).First();

        /// <summary>Replaces the controller's maps with the default ones, one per category, enabled as the player's categories are.</summary>
        internal static void Load(Controller controller, IDictionary<int, bool> categoryEnabled)
        {
            controller.maps.Clear();
            foreach (var category in Categories)
            {
                var map = new ControllerMap(controller, category.id, 0, categoryEnabled[category.id]);
                foreach (var b in Bindings)
                {
                    if (b.category == category.name) Bind(map, b.action, controller, b.keys, b.pad);
                    else if (category.name == "MenuInverted" && b.category == "Menu")
                        Bind(map, b.action, controller, b.keys, b.action == 53 ? "7" : b.action == 14 ? "6" : b.pad);
                }
                foreach (var m in MouseBindings)
                {
                    if (controller.type == ControllerType.Mouse && (m.category == category.name || category.name == "MenuInverted" && m.category == "Menu"))
                        map.Add(m.action, m.axis, ControllerElementType.Axis, Pole.Positive, AxisRange.Full);
                }
                controller.maps.Add(map);
            }
        }

        private static void Bind(ControllerMap map, int action, Controller controller, string keys, string pad)
        {
            bool keyboard = controller.type == ControllerType.Keyboard;
            string elements = keyboard ? keys : controller.type == ControllerType.Joystick ? pad : "";
            foreach (string entry in elements.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string element = entry.TrimEnd('+', '-');
                int id = keyboard ? (int)Enum.Parse<KeyCode>(element) : int.Parse(element);
                map.Add(action, id, controller.GetElementIdentifierById(id).elementType, entry.EndsWith("-") ? Pole.Negative : Pole.Positive, AxisRange.Full);
            }
        }
    }
}
