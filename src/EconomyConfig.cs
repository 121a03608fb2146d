using System.Collections.Generic;
using WelnoRo;

/// <summary>
/// 
/// Stores configuration variables related to economy features. (Store items, rewards system, in-app purchases)
/// 
/// </summary>
public class EconomyConfig {

    public enum RewardType { Coins, Upgrade, Car, Skin, NoAds }

    public enum SpecialOfferType { ItemsAtDiscount, FullCarUpgrade, SkinsPack, UnlockNextCar, CoinDoubler, CoinRetainer, BecomeVIP, ShopSale, FreeCoins }

    //attribute names match those on server, names changed only to uppercase
    //NOTE: any attribute update here must be added to both server and the collection below
    public static int CURRENCY_PER_COIN;

    public static List<int> CURRENCY_PER_BASIC_WIN;
    public static List<int> CURRENCY_PER_ADVANCED_WIN;

    public static int CURRENCY_PER_MULTIPLAYER_WIN_MIN;
    public static int CURRENCY_PER_MULTIPLAYER_WIN_MAX;
    public static int CURRENCY_PER_MULTIPLAYER_SEC_DIFF;

	public static int FB_PUBLISHER_LIKE_INCENTIVE;
	public static int FB_WELNORO_LIKE_INCENTIVE;
	public static int FB_GAME_LIKE_INCENTIVE;

    public static int SKIN_PRICE;

    //////////////////////////////////////////////////////////////////////////////////////////
    /// Plug in all the attributes above here
    //////////////////////////////////////////////////////////////////////////////////////////
    public static List<string> IAP_IDS = new List<string> {
#if UNITY_ANDROID
        "com.welnoro.freeracing.coinpack1", "com.welnoro.freeracing.coinpack2", "com.welnoro.freeracing.coinpack3", "com.welnoro.freeracing.coinpack4", "com.welnoro.freeracing.coinpack5", "com.welnoro.freeracing.offer3", "com.welnoro.freeracing.offer6", "com.welnoro.freeracing.offer9", "com.welnoro.freeracing.offer12"
#elif UNITY_IOS
        "com.welnoro.freeracing.coinpack1.ios", "com.welnoro.freeracing.coinpack2.ios", "com.welnoro.freeracing.coinpack3.ios", "com.welnoro.freeracing.coinpack4.ios", "com.welnoro.freeracing.coinpack5.ios", "com.welnoro.freeracing.offer3.ios", "com.welnoro.freeracing.offer6.ios", "com.welnoro.freeracing.offer9.ios", "com.welnoro.freeracing.offer12.ios"
#endif
    };

    public static void init()
    {
        ConfigFramework.STARTING_SOFT_CURRENCY = 225;
        ConfigFramework.STARTING_HARD_CURRENCY = 0;

        CURRENCY_PER_COIN = 1;

        FB_PUBLISHER_LIKE_INCENTIVE = 150;
        FB_WELNORO_LIKE_INCENTIVE = 150;
        FB_GAME_LIKE_INCENTIVE = 150;

        SKIN_PRICE = 3500;

        CURRENCY_PER_MULTIPLAYER_WIN_MIN = 100;
        CURRENCY_PER_MULTIPLAYER_WIN_MAX = 200;
        CURRENCY_PER_MULTIPLAYER_SEC_DIFF = 25;

        CURRENCY_PER_BASIC_WIN = new List<int>() { };
        CURRENCY_PER_ADVANCED_WIN = new List<int>() { };

        CURRENCY_PER_BASIC_WIN.Add(200);
        CURRENCY_PER_ADVANCED_WIN.Add(300);
        CURRENCY_PER_BASIC_WIN.Add(225);
        CURRENCY_PER_ADVANCED_WIN.Add(325);
        CURRENCY_PER_BASIC_WIN.Add(250);
        CURRENCY_PER_ADVANCED_WIN.Add(350);
        CURRENCY_PER_BASIC_WIN.Add(275);
        CURRENCY_PER_ADVANCED_WIN.Add(375);
        CURRENCY_PER_BASIC_WIN.Add(300);
        CURRENCY_PER_ADVANCED_WIN.Add(400);
        CURRENCY_PER_BASIC_WIN.Add(325);
        CURRENCY_PER_ADVANCED_WIN.Add(425);

    }
}
