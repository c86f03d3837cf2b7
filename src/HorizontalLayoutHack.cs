/*
 * Moves the first two children of CommonAppsTable under SideAppsTable, or moves nothing if fewer
 * than two exist.
 */
using UnityEngine;

namespace Crosspromo
{
    public class HorizontalLayoutHack : MonoBehaviour
    {

        public GameObject CommonAppsTable;
        public GameObject SideAppsTable;

        public void MoveTwoAppsToSideTable()
        {
            if (CommonAppsTable.transform.childCount >= 2)
            {
                CommonAppsTable.transform.GetChild(0).SetParent(SideAppsTable.transform);
                // Index 0 is used again because the previous move shifted the second child to the
                // front.
                CommonAppsTable.transform.GetChild(0).SetParent(SideAppsTable.transform);
            }
        
         
        }

    }
}
