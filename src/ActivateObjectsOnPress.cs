/*
 * When pressed, switches on every object in _activate and then switches off every object in
 * _deactivate. Because deactivation runs second, an object listed in both arrays ends up inactive.
 */
using UnityEngine;

namespace AntWar {
    [AddComponentMenu("AntWar/UI/Activate Objects (On Press)")]
    public class ActivateObjectsOnPress : MonoBehaviour {
        [SerializeField]
        GameObject[]    _activate;
        [SerializeField]
        GameObject[]    _deactivate;
        
        void OnPress()
        {
            foreach (var target in _activate) {
                target.SetActive(true);
            }
            foreach (var target in _deactivate) {
                target.SetActive(false);
            }
        }
    }
}
