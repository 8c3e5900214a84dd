/*
 * Contract for buying a coins pack or looking up its price, reporting completion through
 * callbacks, with a string passed on failure.
 */
using System;
using UnityEngine;

public interface IInAppPurchase
{
    void BuySKU(CoinsPack sku, Action onSuccess, Action<string> onFailure);

    void GetPrice(CoinsPack sku, Action onSuccess, Action<string> onFailure);
}
