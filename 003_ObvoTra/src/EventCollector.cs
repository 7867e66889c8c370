/*
 * Forwards game events to GameAnalytics: ad requests and results, level progression, try-again
 * designs, currency gains and spends, and real-money purchases. Callers reach it through the
 * static Instance, which is assigned in Awake, so calls made before any EventCollector has woken
 * see a null Instance.
 */
using GameAnalyticsSDK;
using UnityEngine;

public class EventCollector : MonoBehaviour
{
    public enum ResourceItem
    {
        TryAgain,
        Car,
        Sticker,
        Hood,
        Spoiler,
        CarColor,
        Music,
        Horn,
        SpecialItem,
        Driver,
        StartGamePowerUp,
        Reward,
        Consumable,
        SkipQuest,
        TrafficPenalty,
        LootBoxSlut,
        LootBoxChest,
		Purchase
	}

    private static EventCollector _refrence;
    public static EventCollector Instance { get { return _refrence; } }
    void Awake()
    {
        // Each Awake overwrites the reference, so Instance returns the last EventCollector to
        // wake.
        _refrence = this;
    }



    public void RequestForWatchAd(string companyName, string place, bool WithReward)
    {
        GAAdAction inpAction = GAAdAction.Request;
        GAAdType inpType = GAAdType.Undefined;
        // The reward flag alone selects the ad type: true reports a rewarded video, false an
        // interstitial.
        if (WithReward)
        {
            inpType = GAAdType.RewardedVideo;
        }
        else
        {
            inpType = GAAdType.Interstitial;
        }
        GameAnalytics.NewAdEvent(inpAction, inpType, companyName, place);
    }

    public void WatchedAd(string companyName, string place, bool WithReward,AdShowResult resul)
    {
        GAAdAction inpAction = GAAdAction.Undefined;
        // Failed and CancelledByUser both report FailedShow, while Showed and Installed both
        // report RewardReceived; any other result is sent as Undefined.
        switch (resul)
        {
            case AdShowResult.Failed:
                inpAction = GAAdAction.FailedShow;
                break;
            case AdShowResult.CancelledByUser:
                inpAction = GAAdAction.FailedShow;
                break;
            case AdShowResult.Showed:
            case AdShowResult.Installed:
                inpAction = GAAdAction.RewardReceived;
                break;
        }

        GAAdType inpType = GAAdType.Undefined;
        if (WithReward)
        {
            inpType = GAAdType.RewardedVideo;
        }
        else
        {
            inpType = GAAdType.Interstitial;
        }

        GameAnalytics.NewAdEvent(inpAction, inpType, companyName, place);
    }

    public void StartLevel(string levelName,string weather,string carName)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, levelName, weather, carName);
    }

    public void TryAgain(string typeOfTryAgain)
    {
        GameAnalytics.NewDesignEvent("TryAgain:" + typeOfTryAgain);
    }

    public void EndLevel(string exitType,int gameTime,int coin)
    {
        // Level end is reported with Fail status, using the exit type, play time and coin count as
        // the three progression parts; for example, gameTime 95 is sent as the string "95".
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, exitType, gameTime.ToString(), coin.ToString());
    }

    public void ReachCheckPoint(int episode,int checkpoint)
    {
        // Checkpoints reuse the Start status, with the episode and checkpoint numbers turned into
        // strings as two progression parts.
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, episode.ToString(), checkpoint.ToString());
    }

    public void AddCurrency(CurrencyDB.CurrencyType type, ResourceItem cuz, int value,string cuzItemID = "none")
    {
        // Only Coin and Diamond are reported, as a Source flow; any other currency type is dropped
        // without an event.
        switch (type)
        {
            case CurrencyDB.CurrencyType.Coin:
            case CurrencyDB.CurrencyType.Diamond:
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, type.ToString(), value, cuz.ToString(), cuzItemID);
                break;
            default:
                break;
        }
    }

    public void UseCurrency(CurrencyDB.CurrencyType type, ResourceItem cuz, int value, string cuzItemID = "none")
    {
        // Mirrors AddCurrency with a Sink flow; the default branch returns early for types other
        // than Coin and Diamond.
        switch (type)
        {
            default:
                return;
            case CurrencyDB.CurrencyType.Coin:
            case CurrencyDB.CurrencyType.Diamond:
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, type.ToString(), value, cuz.ToString(), cuzItemID);
                break;
        }
    }

    public void SpendCash(string itemName, string cartType,int price,string itemID)
    {
        // Purchases are always reported with the IRR currency code, and the integer price is
        // passed through unchanged as the amount.
        GameAnalytics.NewBusinessEvent("IRR", price, itemName, itemID, cartType);
    }
}
