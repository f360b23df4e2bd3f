/*
 * Lists option categories, where None is the zero default value.
 */
using UnityEngine;

public enum OptionsCategories
{
    None,
    Language,
    Game,
    Audio,
    Control,
    Data,
    Video
};
