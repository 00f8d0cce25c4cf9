/*
 * Makes a UI Text act like a button by recolouring it. On pointer enter it takes HoverColor, and
 * on pointer exit it goes back to NormalColor.
 */
namespace ExitGames.UtilityScripts
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    ///<summary>Simple button transitions that change color of text (can be customized).</summary>
    [RequireComponent(typeof(Text))]
    public class TextButtonTransition : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Text _text;
        public Color NormalColor = Color.white;
        public Color HoverColor = Color.black;

        public void Awake()
        {
            // The Text is cached here. RequireComponent guarantees the component exists, so the
            // handlers don't need a null check.
            this._text = GetComponent<Text>();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            this._text.color = this.HoverColor;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this._text.color = this.NormalColor;
        }
    }
}
