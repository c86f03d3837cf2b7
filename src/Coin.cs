/*
 * Drives a spinning coin through its Animator, using CurrentState as a guard so only one speed
 * change runs at a time. Start registers the coin and its screen position in Main so other panels
 * can find it. OpenCrosslinksPanel shows the landscape or portrait cross-links object and runs a
 * slowdown spin. PushPanel sets QuickTurn when its window closes, and Update polls that state to
 * run the same slowdown without a panel. Both coroutines return the state to Idle at the end.
 */
using System.Collections;
using UnityEngine;

namespace Crosspromo
{
    public class Coin : MonoBehaviour
    {

        public enum CoinState
        {

            Idle,
            QuickTurn,
            TurnDown,
            OpenPanel

        }

        /// <summary>
        /// Idle accepts new requests; TurnDown and OpenPanel mark a running slowdown, so
        /// OpenCrosslinksPanel and SetZeroSpeed are ignored until it ends.
        /// </summary>
        public CoinState CurrentState;

        public Camera MainCamera; 


        // Use this for initialization
        void Start()
        {
            Main.SyladexCoin = this;
            Debugger.Log("Позиция монетки:" + RectTransformUtility.WorldToScreenPoint(null, transform.position));
            Main.SyladexCoinScreenPosition = RectTransformUtility.WorldToScreenPoint(MainCamera, transform.position);
        }

        // Update is called once per frame
        void Update()
        {
            QuickTurnBehaviour();
        }

        private void QuickTurnBehaviour()
        {
            if (CurrentState == CoinState.QuickTurn)
            {
                // The state changes right after the coroutine starts, so the next frame's check
                // fails and only one TurnDown runs.
                StartCoroutine(TurnDown()); 
                CurrentState = CoinState.TurnDown;
            }
        }

        public void OpenCrosslinksPanel()
        {
            if (CurrentState == CoinState.Idle)
            {
                StartCoroutine(OpenCrossLinkPanel());
                CurrentState = CoinState.OpenPanel;
            }
        }

        public void SetZeroSpeed()
        {
            if (CurrentState == CoinState.Idle)
            { 
                this.gameObject.GetComponent<Animator>().speed = 0;
                StartCoroutine(SetSpeed1());
            }
        }

        IEnumerator TurnDown()
        {
           
            // Speed steps 5, 4, 3, 2 at 0.2 s each and then drops to 1, so the fast spin lasts
            // about 0.8 s before Idle returns.
            float Interval = 0.2f;
            gameObject.GetComponent<Animator>().speed    = 5;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed    = 4;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed    = 3;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed    = 2;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed    = 1;
            CurrentState        = CoinState.Idle;
        }

        IEnumerator OpenCrossLinkPanel()
        {
            
            // A square screen is not wider than tall, so it gets the vertical layout.
            if (Screen.width > Screen.height)
            {
                Main.CrosslinksHorizontal.SetActive(true);
            }
            else
            {
                Main.CrosslinksVertical.SetActive(true);
            }

            float Interval              = 0.2f;
            gameObject.GetComponent<Animator>().speed = 5;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed = 4;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed = 3;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed = 2;
            yield return new WaitForSeconds(Interval);
            gameObject.GetComponent<Animator>().speed = 1;
            CurrentState                              = CoinState.Idle;
        }

        /// <summary>
        /// State stays Idle during the 10 s wait, so each further SetZeroSpeed call starts another
        /// timer.
        /// </summary>
        IEnumerator SetSpeed1()
        {
            yield return new WaitForSeconds(10);
            gameObject.GetComponent<Animator>().speed = 1;
        }
    }
}
