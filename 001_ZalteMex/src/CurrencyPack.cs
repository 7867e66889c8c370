/*
 * Describes a purchasable pack: an amount Value of one CurrencyType granted for a Price in another
 * CurrencyType, plus display Order, store pack name and icon.
 */
using System;

namespace ZalteMex
{
    public class CurrencyPack
    {
        /// <summary>
        /// The explicit numbers keep each currency mapped to the same integer wherever the enum is
        /// stored or serialized.
        /// </summary>
        public enum CurrencyType
        {
            Gem = 0,
            Coin = 1,
            Cash = 2
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public int Value { get; set; }
        public CurrencyType ValueType { get; set; }
        public int Price { get; set; }
        public CurrencyType PriceType { get; set; }
        public int Order { get; set; }
        public string MarketPack { get; set; }
        public string IconName { get; set; }
    }
}
