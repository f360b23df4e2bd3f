// Stand-in for UnityEngine.Canvas, CanvasGroup and CanvasRenderer (Unity UI: plain holders; nothing is drawn).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }

    /// <summary>A group setting for the UI below it: a group that is not interactable makes the selectables under it not interactable.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    /// <summary>The renderer of a UI graphic; it keeps the alpha that is set.</summary>
    public sealed class CanvasRenderer : Component
    {
        private float alpha = 1f;

        public void SetAlpha(float alpha) => this.alpha = alpha;

        public float GetAlpha() => alpha;
    }
}
