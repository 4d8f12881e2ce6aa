/*
 * Sends analytics events to Firebase. Start records the active scene's name as the current screen,
 * and each public method builds a parameter array and logs one event for stage play, sharing, a
 * page visit or a purchase. The class holds no state, so its methods can be called in any order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class GAManager : MonoBehaviour
{
    void Start()
    {
        FirebaseAnalytics.SetCurrentScreen(SceneManager.GetActiveScene().name, SceneManager.GetActiveScene().name);
    }

    public void GaPlayStageLog(int stage, int itemId)
    {
        // The content type carries the stage as text, so stage 3 gives "Stage3", and the item id
        // is sent as a string.
        Parameter[] parameter = { new Parameter(FirebaseAnalytics.ParameterContentType, "Stage" + stage), new Parameter(FirebaseAnalytics.ParameterItemId, itemId.ToString()) };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent, parameter);
    }

    public void GaShareLog()
    {
        Parameter[] parameter = { new Parameter(FirebaseAnalytics.ParameterContentType, Application.systemLanguage.ToString()) };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventShare, parameter);
    }

    public void GaJalratecPageLog()
    {
        // A custom event name and parameter key, so reports must match these exact strings.
        Parameter[] parameter = { new Parameter("Langage", Application.systemLanguage.ToString()) };
        FirebaseAnalytics.LogEvent("Jalratec_Page", parameter);
    }

    public void GaPurchaseItem(Item item, int count)
    {
        // The value here is the count passed in, while the other two purchase methods send fixed
        // values.
        Parameter[] parameter = { new Parameter(FirebaseAnalytics.ParameterItemId, item.id), new Parameter(FirebaseAnalytics.ParameterValue, count) };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, parameter);
    }
    public void GaPurchaseNoads()
    {
        Parameter[] parameter = { new Parameter(FirebaseAnalytics.ParameterItemId, "NoAds"), new Parameter(FirebaseAnalytics.ParameterValue, 420) };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, parameter);
    }

    /// <summary>
    /// This overload takes a numeric id and sends "ItemId_" plus the number, so 5 gives "ItemId_5".
    /// </summary>
    public void GaPurchaseItem(int itemId)
    {
        Parameter[] parameter = { new Parameter(FirebaseAnalytics.ParameterItemId, "ItemId_" + itemId), new Parameter(FirebaseAnalytics.ParameterValue, 120) };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, parameter);
    }
}
