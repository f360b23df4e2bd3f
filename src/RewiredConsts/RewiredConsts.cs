/*
 * Defines the integer ids of the game's Rewired input actions and of some of their categories.
 * Code passes these ids to Rewired in place of action or category names. Each action constant
 * carries Rewired's ActionIdFieldInfo attribute with the category name and display name of that
 * action. The values are `const`, so C# copies them into every assembly that uses them at compile
 * time. Changing a value therefore needs those assemblies rebuilt as well as this one.
 */
using Rewired;

namespace RewiredConsts
{
    /// <summary>
    /// The ids are not in declaration order and have gaps: 13, 16 and 22 to 31 are among the unused
    /// numbers. No two constants share a value, and the highest is 103, so a lookup array indexed
    /// by action id needs 104 slots, not one per constant. The class is named Action, which is also
    /// the name of System.Action, so a file that imports both System and RewiredConsts must qualify
    /// whichever one it means.
    /// </summary>
    public static class Action
    {
        /// <summary>
        /// The attribute's friendlyName is display text only, and categoryName groups the action
        /// for tools that read the attribute. Neither affects the int value, which is the only
        /// thing callers receive when they use the constant.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal")]
        public const int Move_Horizontal = 0;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical")]
        public const int Move_Vertical = 1;

        /// <summary>
        /// The horizontal camera axis has the larger id of the pair: horizontal is 3 and vertical
        /// is 2. Code that derives one axis id from the other by adding or subtracting one gets the
        /// wrong sign here.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Camera Horizontal")]
        public const int Camera_Horizontal = 3;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Camera Vertical")]
        public const int Camera_Vertical = 2;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Jump")]
        public const int Jump = 4;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Run")]
        public const int Run = 5;

        /// <summary>
        /// Run_Alt is 55, far from Run at 5, so ids in the same category are not grouped into a
        /// range and cannot be found by offset from a related action.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Run Alt")]
        public const int Run_Alt = 55;

        /// <summary>
        /// A C# class cannot have a member with the same name as the class itself, so the action
        /// whose display name is "Action" is exposed as Action0.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Action")]
        public const int Action0 = 48;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause")]
        public const int Pause = 6;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Camera ZoomOut")]
        public const int Camera_ZoomOut = 45;

        /// <summary>
        /// The Fixed movement pair takes the ids 87 and 88, separate from the plain Move_Horizontal
        /// and Move_Vertical at 0 and 1. The two pairs are distinct Rewired actions, and a read of
        /// one pair returns nothing from the other.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal Fixed")]
        public const int Move_Horizontal_Fixed = 87;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical Fixed")]
        public const int Move_Vertical_Fixed = 88;

        /// <summary>
        /// The Debug category begins here and runs through Debug_Enable_Player_Animator at 103. Its
        /// ids are scattered from 11 to 103 among ids from other categories.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Game Mode")]
        public const int Debug_Game_Mode = 15;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Camera Mode Trigger")]
        public const int Debug_Camera_Mode_Trigger = 12;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Next Spawn")]
        public const int Debug_Next_Spawn = 33;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Previous Spawn")]
        public const int Debug_Previous_Spawn = 32;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Toggle Panels")]
        public const int Debug_Toggle_Panels = 44;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Toggle Player Debug Lines")]
        public const int Debug_Toggle_Player_Debug_Lines = 82;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Reset Level")]
        public const int Debug_Reset_Level = 19;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Change TargetFrameRate")]
        public const int Debug_Change_TargetFrameRate = 50;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Change VSyncCount")]
        public const int Debug_Change_VSyncCount = 51;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Normal Time")]
        public const int Debug_Normal_Time = 35;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Focus Time")]
        public const int Debug_Focus_Time = 34;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Pause Time")]
        public const int Debug_Pause_Time = 36;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Orbital Camera Mode")]
        public const int Debug_Orbital_Camera_Mode = 37;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Free Camera Mode")]
        public const int Debug_Free_Camera_Mode = 38;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Camera Rotate Z Left")]
        public const int Debug_Camera_Rotate_Z_Left = 67;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Camera Rotate Z Right")]
        public const int Debug_Camera_Rotate_Z_Right = 68;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Orthographic")]
        public const int Debug_Orthographic = 11;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Cutscene")]
        public const int Debug_Cutscene = 21;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Capture Screenshot")]
        public const int Debug_Capture_Screenshot = 75;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Screenshot SuperSize")]
        public const int Debug_Screenshot_SuperSize = 76;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Daytime")]
        public const int Debug_Daytime = 20;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Change Language")]
        public const int Debug_Change_Language = 56;

        /// <summary>
        /// Several of the following constants share the same friendlyName text, so display names
        /// cannot serve as a unique key to find an action. Look actions up by these int ids, which
        /// are all distinct.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Next_Resolution = 64;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Increase_Master_Volume = 57;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Decrease_Master_Volume = 58;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Increase_Music_Volume = 60;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Decrease_Music_Volume = 61;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Increase_SFX_Volume = 62;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Decrease_SFX_Volume = 63;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Camera_Invert_Horizontal = 65;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Camera_Invert_Vertical = 66;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Fullscreen = 69;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Save_Options = 70;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Increase_Camera_Speed = 71;

        /// <summary>
        /// The friendlyName text does not have to match the constant's C# name. Renaming a constant
        /// changes only the source, and the id passed to Rewired stays the same.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action1")]
        public const int Debug_Decrease_Camera_Speed = 72;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action2")]
        public const int Debug_Invert_Camera_X = 73;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action3")]
        public const int Debug_Invert_Camera_Y = 74;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Save_Progress = 77;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action1")]
        public const int Debug_Delete_Saved_Progress = 78;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Action0")]
        public const int Debug_Delete_Option_File = 81;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Enable Camera Effects")]
        public const int Debug_Enable_Camera_Effects = 83;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Demo Timer Toggle")]
        public const int Debug_Demo_Timer_Toggle = 86;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Camera Increase FOV")]
        public const int Debug_Camera_Increase_FOV = 101;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Camera Decrease FOV")]
        public const int Debug_Camera_Decrease_FOV = 102;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug", friendlyName = "Debug Enable Player Animator")]
        public const int Debug_Enable_Player_Animator = 103;

        /// <summary>
        /// Keyboard movement has its own ids, 17 and 18, separate from the Default movement pair 0
        /// and 1. Code that reads only Move_Horizontal and Move_Vertical does not see these two
        /// actions.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Keyboard", friendlyName = "Keyboard Move Horizontal")]
        public const int Keyboard_Move_Horizontal = 17;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Keyboard", friendlyName = "Keyboard Move Vertical")]
        public const int Keyboard_Move_Vertical = 18;

        /// <summary>
        /// As with the Default camera pair, the horizontal mouse id of 43 is one above the vertical
        /// id of 42.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Mouse", friendlyName = "Mouse Camera Horizontal")]
        public const int Mouse_Camera_Horizontal = 43;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Mouse", friendlyName = "Mouse Camera Vertical")]
        public const int Mouse_Camera_Vertical = 42;

        /// <summary>
        /// Menu_OK is 53 and Menu_Cancel is 14, far apart, while the four direction actions below
        /// take the consecutive ids 7 to 10.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu OK")]
        public const int Menu_OK = 53;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Cancel")]
        public const int Menu_Cancel = 14;

        /// <summary>
        /// The four directions run right, left, up, down as 7, 8, 9, 10. This differs from the
        /// usual up, down, left, right order, so a table indexed by id minus 7 must follow this
        /// order.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Right")]
        public const int Menu_Right = 7;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Left")]
        public const int Menu_Left = 8;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Up")]
        public const int Menu_Up = 9;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Down")]
        public const int Menu_Down = 10;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Pause")]
        public const int Menu_Pause = 54;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu TabLeft")]
        public const int Menu_TabLeft = 79;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu TabRight")]
        public const int Menu_TabRight = 80;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Vertical Fixed")]
        public const int Menu_Vertical_Fixed = 89;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Menu", friendlyName = "Menu Horizontal Fixed")]
        public const int Menu_Horizontal_Fixed = 92;

        /// <summary>
        /// The six Debug Start actions take the consecutive ids 95 through 100. This is the longest
        /// run of consecutive ids in the class that all share one category.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug Start", friendlyName = "Debug Start Left Shoulder")]
        public const int Debug_Start_Left_Shoulder = 95;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug Start", friendlyName = "Debug Start Left Face Button")]
        public const int Debug_Start_Left_Face_Button = 96;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug Start", friendlyName = "Debug Start Top Face Button")]
        public const int Debug_Start_Top_Face_Button = 97;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug Start", friendlyName = "Debug Start Right Face Button")]
        public const int Debug_Start_Right_Face_Button = 98;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug Start", friendlyName = "Debug Start Bottom Face Button")]
        public const int Debug_Start_Bottom_Face_Button = 99;

        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Debug Start", friendlyName = "Debug Start Right Shoulder")]
        public const int Debug_Start_Right_Shoulder = 100;
    }

    /// <summary>
    /// Holds category ids, which are a separate numbering from the action ids above. Both are plain
    /// ints, so the compiler accepts Category.Menu (4) where an action id is expected and silently
    /// reads Jump, which is also 4.
    /// </summary>
    public static class Category
    {
        public const int Default = 0;
        public const int Debug = 1;
        /// <summary>
        /// The category ids also have gaps: Menu is 4 even though Debug is 1.
        /// </summary>
        public const int Menu = 4;
        /// <summary>
        /// The attribute category name "Debug Start" appears here with an underscore in place of
        /// the space, because a C# identifier cannot contain a space.
        /// </summary>
        public const int Debug_Start = 5;
    }
}
