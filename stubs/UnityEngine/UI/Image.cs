// Stand-in for UnityEngine.UI.Image and RawImage (Unity UI: sprite and texture images; plain holders, nothing is drawn; the game only sets RawImage's colour).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        /// <summary>The filled share, kept between 0 and 1.</summary>
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic { }
}
