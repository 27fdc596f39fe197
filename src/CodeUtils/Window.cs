using UnityEngine;

namespace CodeUtils
{
    /// <summary>
    /// A screen of the game. Its object stays active while hidden; Show and Hide show or hide what it
    /// displays, its children.
    /// </summary>
    public class Window : MonoBehaviour
    {
        public bool isShown { get; private set; }

        private void Awake()
        {
            UI.Register(this);
            Hide();
        }

        public virtual void Show()
        {
            SetShown(true);
        }

        public virtual void Hide()
        {
            SetShown(false);
        }

        private void SetShown(bool shown)
        {
            isShown = shown;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(shown);
            }
        }
    }
}
