/*
 * Shows a Chartboost interstitial at the default location each time this component is enabled.
 */
using UnityEngine;

public class AnarchyCBShowInterstitial : MonoBehaviour {

  void OnEnable () {
    ChartboostSDK.Chartboost.showInterstitial( ChartboostSDK.CBLocation.Default );
  }
}
