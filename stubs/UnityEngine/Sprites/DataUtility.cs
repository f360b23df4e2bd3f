// Stand-in for UnityEngine.Sprites.DataUtility (Unity sprite data); the game only names the namespace (`using UnityEngine.Sprites;`).
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
    }
}
