/*
 * Defines only the icon file name constant for PS4 saves.
 */
using UnityEngine;

public class PS4GameDataEngine : MonoBehaviour
{
    public const string iconFileName = "icon0.png";
}
