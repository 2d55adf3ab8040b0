namespace UnityEngine.UI
{
    /// <summary>
    /// A horizontal scroll rect whose view shows one item of its content at a time, the items
    /// being laid side by side at the width of the content's first child. Setting SelectedIndex
    /// slides the content over 0.2 s so that item fills the view.
    /// </summary>
    public class ClippingScrollRect : ScrollRect
    {
        private Vector2 startPosition;
        private Vector2 targetPosition;
        private bool hasRestPosition;
        private Vector2 restPosition;
        private TweenRunner<ActionTween> tweenRunner = new TweenRunner<ActionTween>() { continuous = false };

        protected override void Awake()
        {
            base.Awake();
            if (content != null)
            {
                restPosition = content.anchoredPosition;
                hasRestPosition = true;
            }
        }

        private float itemWidth
        {
            get
            {
                return content != null && content.childCount > 0 ? content.GetChild(0).GetComponent<RectTransform>().rect.width : 0f;
            }
        }

        public int SelectedIndex
        {
            set
            {
                if (content == null)
                {
                    return;
                }

                if (!hasRestPosition)
                {
                    restPosition = content.anchoredPosition;
                    hasRestPosition = true;
                }

                // With 200-wide items, index 2 puts the content 400 left of where it rests.
                value = Mathf.Max(0, value);
                targetPosition = restPosition - new Vector2(value * itemWidth, 0);
                startPosition = content.anchoredPosition;
                StopMovement();
                ActionTween.Start(this, ref tweenRunner, ScrollAction, 0.2f, null, true);
            }
        }

        void ScrollAction(float perc)
        {
            StopMovement();
            content.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, perc);
        }
    }
}
