/*
 * Connects the game to the offerwall and analytics plugins. Start waits one second, then loads or
 * creates a lasting user ID and gives it to a child AdpopcornHandler. ShowPopup and
 * ShowOfferwallAdpopcorn call that handler, so they work only after Start has created it. Earned
 * points reach listeners through a static event. The Send methods pass tracking events straight to
 * the Adbrix API.
 */
using UnityEngine;
using IgaworksUnityAOS;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

public class Day7OfferwallAds : MonoBehaviour
{
    private static Day7OfferwallAds _instance;
    public static Day7OfferwallAds Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed object as false, so a destroyed instance
            // also triggers a new scene search; the result is null when none exists.
            if (!_instance)
                _instance = FindObjectOfType(typeof(Day7OfferwallAds)) as Day7OfferwallAds;
            return _instance;
        }
    }

    /// <summary>
    /// Static, so subscribers hear points from any instance; the int is the point amount.
    /// </summary>
    public static event Action<int> Event_OfferwallSuccess;

    /// <summary>
    /// Returns false when nobody is subscribed, which tells the caller the points were not
    /// delivered to any listener.
    /// </summary>
    public bool GivePointForUser(int point) {
        if (Event_OfferwallSuccess != null) {
            Event_OfferwallSuccess(point);
            return true;
        }
        else {
            return false;
        }
    }

    private AdpopcornHandler _adpopcornHandler;

    /// <summary>
    /// Parents the new object under this one, so it is destroyed along with this object.
    /// </summary>
    private GameObject AddChildObject(string componentName)
    {
        GameObject child = new GameObject();
        child.transform.parent = this.gameObject.transform;
        child.name = componentName;
        return child;
    }

    IEnumerator Start()
    {
        // The handler stays unset for this second, so any ShowPopup or ShowOfferwallAdpopcorn call
        // before then reaches a null field.
        yield return new WaitForSeconds(1.0f);

        string userId = getUserId();

        // Adpopcorn SDK Init
        _adpopcornHandler = AddChildObject("AdpopcornHandler").AddComponent<AdpopcornHandler>();
        _adpopcornHandler.InitOfferwall(userId);
    }

    // 쌓인 포인트에 대한 팝업 노출
    public void ShowPopup()
    {
        // Controlled by the platform settings asset; when the flag is off, ShowPopup returns
        // without showing anything.
        if (Day7SDKAndroidSettings.Instance.OfferwallAdpopcornNotiPopup == false)
        {
            return;
        }

        _adpopcornHandler.ShowPopup(Day7SDKAndroidSettings.Instance.OfferwallAdpopcornNotiPopupKey);
    }

    // 오퍼월 1
    public void ShowOfferwall1()
    {
        ShowOfferwallTnk();
    }

    // 오퍼월 2
    public void ShowOfferwall2()
    {
        ShowOfferwallTapjoy();
    }

    // 오퍼월 3
    public void ShowOfferwall3()
    {
        ShowOfferwallAdpopcorn();
    }

    // 오퍼월 4
    public void ShowOfferwall4()
    {
        ShowOfferwallNas();
    }

    public void ShowOfferwallTnk()
    {

    }

    public void ShowOfferwallAdpopcorn()
    {
        _adpopcornHandler.ShowOfferwall();
    }

    public void ShowOfferwallNas()
    {

    }

    public void ShowOfferwallTapjoy()
    {

    }

    public void SendFirstTimeExperience(string name)
    {
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name);
    }

    public void SendFirstTimeExperience(string name, string param)
    {
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name, param);
    }

    [Obsolete("9월 1일 부터 해당 함수 사용 불가!")]
    public void SendBuy(string name)
    {
        IgaworksUnityPluginAOS.Adbrix.buy(name);
    }

    [Obsolete("9월 1일 부터 해당 함수 사용 불가!")]
    public void SendBuy(string name, string param)
    {
        IgaworksUnityPluginAOS.Adbrix.buy(name, param);
    }

    public void SendBuy(string orderID, string productID, string productName, double price)
    {
        // Quantity is fixed at 1 with null for the last two arguments, so each call records a
        // single unit at the given price.
        IgaworksUnityPluginAOS.Adbrix.purchase(orderID, productID, productName, price, 1, null, null);
    }

    public void SendRetention(string name)
    {
        IgaworksUnityPluginAOS.Adbrix.retention(name);
    }

    public void SendRetention(string name, string param)
    {
        IgaworksUnityPluginAOS.Adbrix.retention(name, param);
    }

    public string getUserId()
    {
        // An empty result, whether from a first run or a stored empty string, leads to a new GUID
        // being generated and stored, which keeps the ID stable across launches.
        string _userId = PlayerPrefs.GetString("SYSTEM_GUID", string.Empty);

        // 첫 게임 실행일때
        if (_userId.Length == 0)
        {
            // 오퍼월 UserId 생성
            _userId = Guid.NewGuid().ToString();

            // UserId 저장
            PlayerPrefs.SetString("SYSTEM_GUID", _userId);
            // Writes the prefs to disk right away instead of waiting for a normal quit.
            PlayerPrefs.Save();
        }

        return _userId;
    }
}
