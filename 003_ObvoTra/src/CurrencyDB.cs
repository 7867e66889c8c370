/// <summary>
/// The currencies that EventCollector reports.
/// </summary>
public static class CurrencyDB
{
    public enum CurrencyType
    {
        Coin,
        Diamond
    }
}
