/*
 * Spins two circles the same way at frame-rate-independent rates, 100 and 80 degrees per second,
 * so they drift against each other.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Crosspromo
{
    public class LoadingAnimation : MonoBehaviour
    {
        public GameObject OuterCircle;
        public GameObject InnerCircle;

        void Update()
        {
            OuterCircle.transform.Rotate(0, 0, -100 * Time.deltaTime);
            InnerCircle.transform.Rotate(0, 0, -80 * Time.deltaTime);
        }
    }
}
