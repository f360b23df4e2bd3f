// Stand-in for UnityEngine.Canvas and CanvasRenderer (Unity UI: plain holders; nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }

    /// <summary>The renderer of a UI graphic; it keeps the alpha that is set.</summary>
    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha(float alpha) => this.alpha = alpha;

        public float GetAlpha() => alpha;
    }
}
