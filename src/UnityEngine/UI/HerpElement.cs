/*
 * Animates a UI element in and out by feeding a tween's progress into one action chosen by
 * Direction: scaling toward originalScale, sliding by offsetting the anchors from OriginalAnchor,
 * or a uniform scale between 10 and 1. show activates the object, stops any running tween and
 * starts one lasting 1/Speed seconds; hide starts the same action with the negated duration and
 * deactivates the object when it finishes. OriginalAnchor and originalScale are captured in Awake.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using RalroRo.Helpers;

namespace UnityEngine.UI
{
    public class HerpElement : RalroRoBehaviour
    {
        public Direction Direction = Direction.Scale;
        public int Layer;

        [HideInInspector]
        public Vector2 OriginalAnchor;
        public float Speed = 5f;
        private Action<float> m_currentAction;
        private Vector3 originalScale;
        private Vector3 cachedScale;
        private Vector2 cachedAnchor;
        TweenRunner<ActionTween> currentTween = new TweenRunner<ActionTween>() { continuous = true };

        public bool isOn
        {
            get { return gameObject.activeSelf; }
            set{ gameObject.SetActive(value); }
        }

        /// <summary>
        /// Chosen once and cached, so changing Direction after the first show, hide or percentage
        /// call has no effect.
        /// </summary>
        Action<float> currentAction
        {
            get
            {
                if (m_currentAction == null)
                {
                    switch (Direction)
                    {
                        case UI.Direction.Scale:
                            m_currentAction = scale;
                            break;
                        case UI.Direction.Up:
                            m_currentAction = up;
                            break;
                        case UI.Direction.Down:
                            m_currentAction = down;
                            break;
                        case UI.Direction.Left:
                            m_currentAction = left;
                            break;
                        case UI.Direction.Right:
                            m_currentAction = right;
                            break;
                        // Picks the edge along the axis where the element sits farther from its
                        // parent Canvas's position: at (100, -300) from it, 300 beats 100 and y is
                        // lower, so down.
                        case UI.Direction.Auto_ClosestEdge:
                            if (Mathf.Abs(transform.position.y - GetComponentInParent<Canvas>().transform.position.y) > Mathf.Abs(transform.position.x - GetComponentInParent<Canvas>().transform.position.x))
                            {
                                if (transform.position.y < GetComponentInParent<Canvas>().transform.position.y)
                                    m_currentAction = down;
                                else
                                    m_currentAction = up;
                            }
                            else
                            {
                                if (transform.position.x < GetComponentInParent<Canvas>().transform.position.x)
                                    m_currentAction = left;
                                else
                                    m_currentAction = right;
                            }
                            break;
                        case UI.Direction.Fall:
                            m_currentAction = fall;
                            break;
                        default:
                            m_currentAction = scale;
                            break;
                    }
                }
                return m_currentAction;
            }
        }
        /// <summary>
        /// Applies the action directly, letting callers set a pose without a tween.
        /// </summary>
        public float percentage
        {
            set
            {
                currentAction(value);
            }
        }

        public bool isTransforming
        {
            get
            {
                // False whenever the object is inactive in the hierarchy, even if the runner still
                // reports running.
                return gameObject.activeInHierarchy && currentTween != null && currentTween.isRunning;
            }
        }

        protected void Awake()
        {
            OriginalAnchor = cachedRectTransform.anchorMin;
            originalScale = cachedRectTransform.localScale;
        }


        public Vector2 Anchor
        {
            get
            {
                return cachedRectTransform.anchorMax;
            }
            // Setting both corners to one value collapses the anchors to a point; the getter reads
            // anchorMax, which matches after any set.
            set
            {
                cachedRectTransform.anchorMax = value;
                cachedRectTransform.anchorMin = value;
            }
        }
        /// <summary>
        /// Offsets are in normalized anchor units, so 1 moves the anchor point by the full width or
        /// height of the parent.
        /// </summary>
        public void SetOffset(Vector2 offset)
        {
            Anchor = OriginalAnchor + offset;
        }


        /// <summary>
        /// Does nothing while this component is disabled; onFinish is passed as the tween's finish
        /// action.
        /// </summary>
        public virtual void show(Action onFinish)
        {
            if (!this.enabled)
                return;
            isOn = true;
            if (currentTween != null)
            {
                currentTween.Stop();
            }
            ActionTween.Start(this, ref currentTween, currentAction, 1f / Speed, onFinish, true);
            OnShow();
        }
        public virtual void show(TweenRunner<ActionTween> tween = null)
        {
            if (!this.enabled)
                return;
            isOn = true;
            if (currentTween != null)
            {
                currentTween.Stop();
            }
            // A caller-supplied runner is used in place of currentTween, but currentTween is still
            // stopped first, and the runner assigned through ref only updates the local parameter.
            if (tween != null)
                ActionTween.Start(this, ref tween, currentAction, 1f / Speed, null, true);
            else
                ActionTween.Start(this, ref currentTween, currentAction, 1f / Speed, null, true);

            OnShow();
        }
        public virtual void OnShow()
        {
        }


        public virtual void hide(TweenRunner<ActionTween> tween = null)
        {
            if (!this.enabled)
                return;
            if (currentTween != null)
            {
                currentTween.Stop();
            }
            // A tween is started only while the object is active in the hierarchy; otherwise the
            // element is deactivated at once. OnHide runs in both cases.
            if (gameObject.activeInHierarchy && this.enabled)
            {
                if (tween != null)
                    ActionTween.Start(this, ref tween, currentAction, -1f / Speed, () => isOn = false, true);
                else
                    ActionTween.Start(this, ref currentTween, currentAction, -1f / Speed, () => { isOn = false; }, true);
            }
            else
            {
                isOn = false;
            }
            OnHide();
        }
        public virtual void OnHide()
        {
        }

        protected virtual void OnDisable()
        {
            if (currentTween != null)
            {
                currentTween.Stop();
            }
        }

        void scale(float perc)
        {
            float berp = MathfHelper.Herp(0, 1, perc);
            transform.localScale = Vector3.zero.Lerp(originalScale, berp);
        }
        /// <summary>
        /// Sets an absolute uniform scale on all three axes, ignoring originalScale.
        /// </summary>
        void fall(float perc)
        {
            float berp = MathfHelper.Herp(10, 1, perc);
            transform.localScale = new Vector3(berp, berp, berp);
        }
        /// <summary>
        /// Only x of cachedAnchor is written; since an element keeps one cached action, y stays at
        /// its default zero and a sideways slide never shifts vertically.
        /// </summary>
        void right(float perc)
        {
            cachedAnchor.x = MathfHelper.Herp(1, 0, perc);
            SetOffset(cachedAnchor);
        }
        void left(float perc)
        {
            cachedAnchor.x = MathfHelper.Herp(-1, 0, perc);
            SetOffset(cachedAnchor);
        }
        void up(float perc)
        {
            cachedAnchor.y = MathfHelper.Herp(1, 0, perc);
            SetOffset(cachedAnchor);
        }
        void down(float perc)
        {
            cachedAnchor.y = MathfHelper.Herp(-1, 0, perc);
            SetOffset(cachedAnchor);
        }

        /// <summary>
        /// Hides instantly: stops the tween and deactivates without animation, the enabled check or
        /// OnHide.
        /// </summary>
        public void Hide()
        {
            if (currentTween != null)
            {
                currentTween.Stop();
            }
            gameObject.SetActive(false);
        }
    }
}
