/// <summary>
/// A coins pack sold in the store; IInAppPurchase takes it as the SKU.
/// </summary>
public class CoinsPack
{
}
