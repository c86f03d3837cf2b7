/*
 * Hands both cross-link layout objects to Main in Awake, so Coin can later activate the one that
 * matches the screen orientation.
 */
using UnityEngine;

namespace Crosspromo
{
    public class CrosslinksContainer : MonoBehaviour
    {
        public GameObject CrossLinksHorizontal;
        public GameObject CrossLinksVertical;
    

        void Awake()
        {
            Main.CrosslinksHorizontal = CrossLinksHorizontal;
            Main.CrosslinksVertical   = CrossLinksVertical;
        }
    }
}
