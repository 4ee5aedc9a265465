/*
 * Shows or hides a target object depending on whether the current player has the upgrade named
 * upgradeName at requiredUpgradeLevel. Awake picks the target and applies the state once. Update
 * then re-applies it every frame, so the object follows upgrades bought while it is active.
 */
using UnityEngine;

namespace AntWar
{
    namespace Store
    {
        [AddComponentMenu("AntWar/Store/Activate for Player Upgrade")]
        public class ActivateForPlayerUpgrade : MonoBehaviour
        {
            public string upgradeName;
            public GameObject target;
            public bool deactivateInstead = false;
            public int requiredUpgradeLevel = 1;
            
            void Awake()
            {
                // With no target assigned, the first child becomes the target. If there are no
                // children, a warning is logged and CheckForActivate returns without doing
                // anything.
                if (target == null && transform.childCount > 0) {
                    target = transform.GetChild(0).gameObject;
                }
                else if (target == null) {
                    Debug.LogWarning(string.Format("ActivateForPlayerUpgrade: No target was specified for '{0}'.", name));
                }
                CheckForActivate();
            }
            
            void Update()
            {
                CheckForActivate();
            }
            
            public void CheckForActivate()
            {
                if (target == null) {
                    return;
                }
                // deactivateInstead inverts the result. With the upgrade owned and
                // deactivateInstead true, the target is hidden; without the upgrade, it is shown.
                target.SetActive(Player.Current.HasUpgrade(upgradeName, requiredUpgradeLevel) ? !deactivateInstead : deactivateInstead);
            }
        }
    }
}
