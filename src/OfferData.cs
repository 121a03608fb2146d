/// <summary>
/// A special offer shown by SpecialOfferScreen: its type and, for free coins, how many.
/// </summary>
public class OfferData
{
    public EconomyConfig.SpecialOfferType _Type;
    public int _RewardAmount;
}
