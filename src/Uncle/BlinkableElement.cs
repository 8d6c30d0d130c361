/*
 * Fades an Image's alpha back and forth between the ends of alphaRange while blinking, optionally
 * gated by and capped to a parent Image's alpha. Each element registers under its identifier with
 * the shared BlinkableService on enable and leaves it on disable, and the service calls StartBlink
 * and StopBlink for all elements sharing an identifier. The image is set to alpha zero on enable
 * and on each start or stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils;
using Sticky.Utils.Services;


namespace Uncle
{
    public class BlinkableElement : MonoBehaviour
    {
        [SerializeField]
        private string identifier;

        [MinMaxRange(0.0f, 1.0f, true)]
        [SerializeField]
        private MinMaxRange alphaRange = new MinMaxRange(0.0f, 0.5f);

        [SerializeField]
        private float duration = 0.5f;
        
        [SerializeField]
        private Image image;

        [SerializeField]
        private Image parent;


        [SerializeField]
        private bool restrictAlphaToParents;

        public string Identifier
        {
            get { return identifier; }
        }

        private BlinkableService blinkableService;
        private bool blinking;

        protected void OnEnable()
        {
            if (blinkableService == null)
            {
                blinkableService = ServiceLocator.Instance.Get<BlinkableService>();
            }

            blinkableService.Add(this);

            Hide();
        }

        protected void OnDisable()
        {
            blinkableService.Remove(this);
        }


        public void StartBlink()
        {
            blinking = true;

            Hide();

            StartCoroutine("Blink");
        }

           
        public void StopBlink()
        {
            blinking = false;

            StopCoroutine("Blink");

            Hide();
        }

        /// <summary>
        /// Each pass picks a target alpha: the upper bound if the image is currently below it,
        /// otherwise alphaRange.Min. With the default range 0 to 0.5 and a hidden image, the first
        /// target is 0.5, the next 0.
        /// </summary>
        private IEnumerator Blink()
        {
            while (blinking)
            {
                var to = 0.0f;

                if (parent != null)
                {
                    // While the parent is invisible or inactive, the image stays hidden and no
                    // fade starts.
                    while(blinking && (parent.color.a <= 0.0f || parent.gameObject.activeSelf == false))
                    {
                        Hide();

                        yield return null;
                    }

                    if (restrictAlphaToParents == true)
                    {
                        // Caps the upper bound at the parent's alpha, so with Max 0.5 and parent
                        // alpha 0.3 the image fades between 0.3 and Min.
                        var max = Mathf.Min(alphaRange.Max, parent.color.a);

                        to = image.color.a < max ? max : alphaRange.Min;
                    }
                    else
                    {
                        to = image.color.a < alphaRange.Max ? alphaRange.Max : alphaRange.Min;
                    }
                }
                else
                {
                    to = image.color.a < alphaRange.Max ? alphaRange.Max : alphaRange.Min;
                }

                var timer = new Timer(duration);
                                
                while (blinking && timer)
                {
                    CrossFade(image, to, timer.progress);

                    yield return null;
                }

                yield return null;
            }
        }


        /// <summary>
        /// Lerps from the current colour rather than a fixed start, so each frame's step shrinks as
        /// the alpha nears the target.
        /// </summary>
        private void CrossFade(Image image, float to, float time)
        {
            var color = image.color;
            color.a = to;
            
            image.color = Color.Lerp(image.color, color, time);
        }

        private void Hide()
        {
            var color = image.color;
            color.a = 0.0f;

            image.color = color;
        }
    }
}
