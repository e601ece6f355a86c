/*
 * Handles the rate-app prompt. Each choice fires an analytics event and closes the popup, and Yes
 * also opens the store page. ShowRatePopup becomes -1 after yes or no and 1 after later, and Close
 * leaves it unchanged.
 */
using ParseModule;
using UnityEngine;
using UserInterface.System;

public class RateAppPopupControl : AnimatedPopupControl
{
  public void RateYes()
  {
    AnalyticsEventHandler.rateApp.FireEvent("Yes");
    PlayerPrefs.SetInt("ShowRatePopup", -1);
    Application.OpenURL(ParseModule.ConfigController.Config.StoreUrl);
    Close();
  }

  public void RateNo()
  {
    AnalyticsEventHandler.rateApp.FireEvent("No");
    PlayerPrefs.SetInt("ShowRatePopup", -1);
    Close();
  }

  public void RateLater()
  {
    // A missing key reads as 0, so the first Later is reported as "Later" and later ones as
    // "Later-Again".
    var first = PlayerPrefs.GetInt("ShowRatePopup") == 0;

    AnalyticsEventHandler.rateApp.FireEvent(first ? "Later" : "Later-Again");

    PlayerPrefs.SetInt("ShowRatePopup", 1);
    Close();
  }

  public void RateClose()
  {
    AnalyticsEventHandler.rateApp.FireEvent("Closed");
    Close();
  }
}
