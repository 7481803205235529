/*
 * Drives a button that plays a rewarded ad and forwards the result to the onSuccess or onFail
 * UnityEvents. While enabled, it disables itself once the infinityEnergy item has a receipt, and
 * rechecks whenever Energy changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class WatchButton : MonoBehaviour
{
    public ShopItem infinityEnergy;
    public UnityAds unityAds;
    public UnityEvent onSuccess, onFail;

    private void OnEnable()
    {
        if (infinityEnergy)
        {
            GetComponent<Button>().interactable = !infinityEnergy.HasReceipt;
        }
        // Removing the listener before adding it stops repeated enables from registering OnEnable
        // twice.
        Energy.onValueChanged.RemoveListener(OnEnable);
        Energy.onValueChanged.AddListener(OnEnable);
    }

    private void OnDisable()
    {
        Energy.onValueChanged.RemoveListener(OnEnable);
    }

    public void Watch()
    {
        unityAds.ShowRewarded(Success, Fail);
    }

    private void Success()
    {
        onSuccess.Invoke();
    }

    private void Fail()
    {
        onFail.Invoke();
    }
}
