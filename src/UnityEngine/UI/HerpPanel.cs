/*
 * Toggles a panel with a scale animation: Change activates it and grows its scale from zero, or
 * shrinks it to zero and then deactivates it, each over about 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using RalroRo.Helpers;

namespace UnityEngine.UI
{
    public class HerpPanel : UIBehaviour
    {

        public HerpPanel()
        {

        }

        public void Change()
        {
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(hide());
            }
            else
            {
                this.gameObject.SetActive(true);
                StartCoroutine(show());
            }
        }

        IEnumerator show()
        {
            float t = 0;
            Vector3 scale = Vector3.zero;
            while (t < 1)
            {
                // t advances five units per second, so the loop runs about 0.2 s; t usually
                // overshoots 1, so the final full scale is written after the loop.
                t += Time.deltaTime * 5;
                float berp = MathfHelper.Herp(0, 1, t);
                Vector3Extension.SetLocal(ref scale, berp, berp);
                transform.localScale = scale;
                yield return null;
            }
            Vector3Extension.SetLocal(ref scale, 1, 1);
            transform.localScale = scale;
        }
        IEnumerator hide()
        {
            float t = 1;
            Vector3 scale = Vector3.one;
            while (t > 0)
            {
                t -= Time.deltaTime * 5;
                float berp = MathfHelper.Herp(0, 1, t);
                Vector3Extension.SetLocal(ref scale, berp, berp);
                transform.localScale = scale;
                yield return null;
            }
            Vector3Extension.SetLocal(ref scale, 0, 0);
            transform.localScale = scale;
            // Deactivation waits until the scale has reached zero, so the panel stays visible
            // while shrinking.
            this.gameObject.SetActive(false);
        }
    }
}
