// Stand-in for UnityEngine.Sprite, Font and TextAsset (Unity assets: plain holders, no image or font data).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }

    public class Font : Object
    {
        public Font() { }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
