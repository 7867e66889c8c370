/*
 * Promotes another game. The panel and its opener item start hidden, and the item appears two
 * seconds after Start. Download opens the store page that matches the store set in InAppPurchases.
 */
using UnityEngine;


public class AnotherGameAd : MonoBehaviour
{

    [SerializeField] private GameObject _obj;

    [SerializeField] private GameObject _item;


    [SerializeField] private string MyketLink;
    [SerializeField] private string CafeLink;

    void Start()
    {
        _obj.SetActive(false);
        _item.SetActive(false);
        Invoke(nameof(activeItem),2);

    }

    void activeItem()
    {
        _item.SetActive(true);
    }

    public void Active()
    {
        _obj.SetActive(true);
    }

    public void Download()
    {
        // A store other than Myket or CafeBazaar opens no page.
        switch (InAppPurchases.Instance.Store)
        {
            case InAppPurchases.Stores.Myket:
                Application.OpenURL(MyketLink);
                break;
            case InAppPurchases.Stores.CafeBazaar:
                Application.OpenURL(CafeLink);

                break;
              
        }
    }

    public void Deactive()
    {
        _obj.SetActive(false);
    }
}
