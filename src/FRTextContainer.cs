/*
 * Holds the game's English UI text: the TextID enum names each piece of text, and Initialise fills
 * the inherited integer-keyed dictionary by casting each enum member to int and pairing it with
 * its text. _TextDictionary stays null until Initialise runs. Many entries are composite-format
 * templates with {0} or {1} placeholders and inline rich-text tags, so the stored text still needs
 * formatting before display. The override builds a whole new dictionary instead of adding to the
 * base container's example entries, so none of those examples are present afterwards.
 */
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Keys built here run 0 to 146. Because Initialise never calls the base version, the base's
/// example keys 0 to 4 are never mixed in, even though they overlap these values numerically.
/// </summary>
public class FRTextContainer : MasterTextContainer {
    /// <summary>
    /// No member has an explicit value, so values follow declaration order from 0 and NUM_IDS ends
    /// up as 147, which equals the number of entries Initialise adds. Inserting a member shifts the
    /// integer of every later member. The dictionary keys follow automatically because they come
    /// from the same casts, but any integer stored or sent elsewhere would then name different
    /// text.
    /// </summary>
    public enum TextID {
        /// <summary>
        /// The reward popup block takes values 0 to 6: a title, a button label, then one line per
        /// reward kind.
        /// </summary>
        REWARD_TITLE,
        REWARD_BUTTON,
        /// <summary>
        /// The {0} receives the coin amount. Formatting with 500 gives "500 Coins", a newline, then
        /// the rest. Formatting this text with string.Format and no argument throws FormatException
        /// because {0} has nothing to bind to.
        /// </summary>
        COINS_REWARD,
        SKIN_REWARD,
        ENGINE_REWARD,
        OFFROAD_REWARD,
        RESPAWN_TIME_REWARD,
        /// <summary>
        /// The agent offer block takes values 7 to 12. The body's {0} sits inside a color tag. If
        /// it is formatted with the coins reward text already formatted with 100, the result ends
        /// in "&lt;color=yellow&gt;100 COINS&lt;/color&gt;?".
        /// </summary>
        AGENT_OFFER_TITLE,
        AGENT_OFFER_BODY_TEXT,
        AGENT_OFFER_BUTTON,
        AGENT_OFFER_REWARD_TEXT_UPGRADE,
        AGENT_OFFER_REWARD_TEXT_SKIN,
        AGENT_OFFER_REWARD_TEXT_COINS,
        /// <summary>
        /// Values 13 to 15. RETURN_USER's {0} is wrapped in a color tag. In MAX_CAR the % after {0}
        /// is a literal character in composite formatting, so formatting with 30 gives "30% OFF".
        /// </summary>
        WELCOME_BACK,
        RETURN_USER_OFFER_BODY_TEXT,
        MAX_CAR_OFFER_BODY_TEXT,
        /// <summary>
        /// The special offer block takes values 16 to 25. The enum lists each BODY before its TITLE
        /// while Initialise adds TITLE first; lookups go by key, so that order makes no difference.
        /// The DAY3 and DAY7 titles take a {0} coin amount. The NO_COINS variants have no
        /// placeholder, and string.Format ignores extra arguments, so formatting them with an
        /// amount leaves them unchanged.
        /// </summary>
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY1_BODY,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY1_TITLE,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_BODY,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_TITLE,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_NO_COINS_BODY,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_NO_COINS_TITLE,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_BODY,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_TITLE,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_NO_COINS_BODY,
        SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_NO_COINS_TITLE,

        // AREA SELECT
        AREA_SELECT_TITLE,
        /// <summary>
        /// The area select block takes values 26 to 33, with QUICKPLAY at 27 and the four area
        /// titles at 28 to 31.
        /// </summary>
        QUICKPLAY_TITLE,
        DESERT1_TITLE,
        DESERT2_TITLE,
        SNOW1_TITLE,
        SNOW2_TITLE,
        /// <summary>
        /// COMING_SOON_TITLE (32) and COMING_SOON_TITLE_TEXT (34) hold the same text under separate
        /// keys, so editing one leaves the other as it was.
        /// </summary>
        COMING_SOON_TITLE,
        /// <summary>
        /// The {0} is followed by a space before the exclamation mark, so formatting with "SNOW1"
        /// gives "...TRACKS IN SNOW1 ! ONWARDS...".
        /// </summary>
        AREA_COMPLETE_BODY_TEXT,

        // CAR SELECT
        COMING_SOON_TITLE_TEXT,
        /// <summary>
        /// The car select block takes values 34 to 43.
        /// </summary>
        COMING_SOON_BODY_TEXT,
        CAR_SELECT_BACK,
        CAR_SELECT_STAT_ACCEL,
        CAR_SELECT_STAT_HANDLING,
        CAR_SELECT_STAT_SPEED,
        /// <summary>
        /// Values 40 to 43 give a title, a body and two button labels for one prompt. The NO and
        /// YES texts match the retry popup's dismiss and confirm texts, but they sit under separate
        /// keys.
        /// </summary>
        CAR_SELECT_INSUFFICIENT_FUNDS_TITLE,
        CAR_SELECT_INSUFFICIENT_FUNDS_BODY,
        CAR_SELECT_INSUFFICIENT_FUNDS_NO_BUTTON,
        CAR_SELECT_INSUFFICIENT_FUNDS_YES_BUTTON,

        // CAR UPGRADE CARD DESCRIPTIONS
        CAR_UPGRADE_SPEED_HEADER,
        /// <summary>
        /// The upgrade card texts take values 44 to 51 and alternate header then body, so a
        /// header's value plus one is its body: SPEED_HEADER is 44 and SPEED_BODY is 45.
        /// </summary>
        CAR_UPGRADE_SPEED_BODY,
        CAR_UPGRADE_OFFROAD_HEADER,
        CAR_UPGRADE_OFFROAD_BODY,
        CAR_UPGRADE_MAGNET_HEADER,
        CAR_UPGRADE_MAGNET_BODY,
        CAR_UPGRADE_RESPAWN_HEADER,
        CAR_UPGRADE_RESPAWN_BODY,

        // ERROR POPUPS
        ERROR_POPUP_TITLE,
        /// <summary>
        /// The error popups take values 52 to 60 in three title, body and button triples: generic
        /// connection, ghost load and purchase. All three buttons show the same word, but each has
        /// its own key.
        /// </summary>
        ERROR_POPUP_BODY,
        ERROR_POPUP_BUTTON,

        ERROR_POPUP_GHOST_LOAD_TITLE,
        ERROR_POPUP_GHOST_LOAD_BODY,
        ERROR_POPUP_GHOST_LOAD_BUTTON,

        ERROR_POPUP_IAP_TITLE,
        ERROR_POPUP_IAP_BODY,
        ERROR_POPUP_IAP_BUTTON,

        // INGAME STRINGS
        IAP_WATCH_BUTTON,
        /// <summary>
        /// Values 61 to 63; none of these takes a placeholder.
        /// </summary>
        IAP_WATCH_BODY,
        IAP_WATCH_NO_ADS,

        /// <summary>
        /// Value 64; the {0} receives the coin amount offered.
        /// </summary>
        FACEBOOK_LIKE_PROMPT_BODY,

        /// <summary>
        /// BRAG_TWEET_TEXT (65) and INVITE_FRIENDS_TEXT (66) contain no placeholders and are used
        /// as fixed text.
        /// </summary>
        BRAG_TWEET_TEXT,
        INVITE_FRIENDS_TEXT, 

        /// <summary>
        /// Value 67; formatting with 120 gives "+ 120 COINS".
        /// </summary>
        GAME_OVER_WIN_COIN,
        /// <summary>
        /// Value 68 needs two arguments: the number and a superscript ending. Formatting with 2 and
        /// the SECOND_PLACE_SUFFIX text gives "2&lt;sup&gt;ND&lt;/sup&gt; PLACE". Supplying only
        /// one argument throws FormatException because {1} has nothing to bind to.
        /// </summary>
        GAME_OVER_POSITION,

        /// <summary>
        /// The retry popup takes values 69 to 72: header, a body with an embedded blank line,
        /// confirm and dismiss.
        /// </summary>
        RETRY_POPUP_HEADER_TEXT,
        RETRY_POPUP_BODY_TEXT,
        RETRY_POPUP_CONFIRM_TEXT,
        RETRY_POPUP_DISMISS_TEXT,

        /// <summary>
        /// The loading prefixes take values 73 to 75, the suffixes 76 to 100 and the tips 101 to
        /// 114. Each run is contiguous, so the first member of a run plus an offset below its
        /// length (3, 25 or 14) always lands inside that run; for example, LOADING_SUFFIX_1 plus 24
        /// is LOADING_SUFFIX_25. Appending new members at the end of a run keeps it contiguous,
        /// while inserting members elsewhere inside it does not.
        /// </summary>
        LOADING_PREFIX_1,
        LOADING_PREFIX_2,
        LOADING_PREFIX_3,
        LOADING_SUFFIX_1,
        LOADING_SUFFIX_2,
        LOADING_SUFFIX_3,
        LOADING_SUFFIX_4,
        LOADING_SUFFIX_5,
        LOADING_SUFFIX_6,
        LOADING_SUFFIX_7,
        LOADING_SUFFIX_8,
        LOADING_SUFFIX_9,
        LOADING_SUFFIX_10,
        LOADING_SUFFIX_11,
        LOADING_SUFFIX_12,
        LOADING_SUFFIX_13,
        LOADING_SUFFIX_14,
        LOADING_SUFFIX_15,
        LOADING_SUFFIX_16,
        LOADING_SUFFIX_17,
        LOADING_SUFFIX_18,
        LOADING_SUFFIX_19,
        LOADING_SUFFIX_20,
        LOADING_SUFFIX_21,
        LOADING_SUFFIX_22,
        LOADING_SUFFIX_23,
        LOADING_SUFFIX_24,
        LOADING_SUFFIX_25,

        LOADING_TIP_1,
        LOADING_TIP_2,
        LOADING_TIP_3,
        LOADING_TIP_4,
        LOADING_TIP_5,
        LOADING_TIP_6,
        LOADING_TIP_7,
        LOADING_TIP_8,
        LOADING_TIP_9,
        LOADING_TIP_10,
        LOADING_TIP_11,
        LOADING_TIP_12,
        LOADING_TIP_13,
        LOADING_TIP_14,

        /// <summary>
        /// The tutorial texts take values 115 to 123. Only STAGE_TIME and TIME_REMAINING take a
        /// {0}, which receives the time value to show.
        /// </summary>
        TUTORIAL_STAGE_TIME,
        TUTORIAL_TIME_REMAINING,
        TUTORIAL_TAP_LEFT_TURN,
        TUTORIAL_TAP_RIGHT_TURN,
        TUTORIAL_LONG_TURN,
        TUTORIAL_BOOSTERS_PICKUP,
        TUTORIAL_BOOSTERS_ACTIVATE,
        TUTORIAL_SHORTCUT,
        TUTORIAL_CHECKPOINT,

        /// <summary>
        /// The rarity labels take values 124 to 127 in ascending order from common to epic.
        /// </summary>
        RARITY_COMMON,
        RARITY_UNCOMMON,
        RARITY_RARE,
        RARITY_EPIC,

        /// <summary>
        /// Values 128 and 129. The ENTRY_NAME text equals the YOU text (142), but each has its own
        /// key.
        /// </summary>
        FAKE_LB_ENTRY_NAME,
        FAKE_LB_INGAME_NAME,

        /// <summary>
        /// Values 130 to 133. NEW_CHALLENGE puts its {0} inside a color tag after a newline.
        /// CHALLENGER_RANK formatted with 3 gives "Pos: 3".
        /// </summary>
        TIER_LOCKED_TITLE, 
        TIER_LOCKED_CONTENT,
        CHALLENGE_PANEL_NEW_CHALLENGE_TEXT,
        CHALLENGE_PANEL_CHALLENGER_RANK_TEXT,

		/// <summary>
		/// Values 134 to 137: the forced-update title and body plus two plain button labels.
		/// </summary>
		FORCE_VERSION_TITLE,
		FORCE_VERSION_CONTENT,
		OK,
		UPDATE,

		/// <summary>
		/// Values 138 to 141 hold the uppercase ordinal endings in the order first, second, third
		/// and any other place; each pairs with GAME_OVER_POSITION's {1}.
		/// </summary>
		FIRST_PLACE_SUFFIX,
		SECOND_PLACE_SUFFIX,
		THIRD_PLACE_SUFFIX,
		OTHER_PLACE_SUFFIX,

		/// <summary>
		/// YOU is 142 and the two ghost display names are 143 and 144.
		/// </summary>
		YOU,
		BASIC_GHOST_NAME,
		ADVANCED_GHOST_NAME,

		/// <summary>
		/// Values 145 and 146 are the two shop upsell messages, one for when an item is available
		/// and one for when it is not.
		/// </summary>
		SHOP_UPSELL_SHOP_ITEM_AVAILABLE,
		SHOP_UPSELL_SHOP_ITEM_UNAVAILABLE,

        /// <summary>
        /// NUM_IDS (147) is a count, not a text ID, and has no dictionary entry. Reading it through
        /// the dictionary indexer throws KeyNotFoundException, and TryGetValue returns false.
        /// </summary>
        NUM_IDS
    }

    /// <summary>
    /// Each call builds a brand-new dictionary and drops the old one. It does not call the base
    /// Initialise.
    /// </summary>
    public override void Initialise() {   
        // The collection initializer calls Add for each pair, so a repeated key throws
        // ArgumentException while the dictionary is being built. _TextDictionary is assigned only
        // after every Add succeeds, so in that case it keeps its earlier value.
        _TextDictionary = new Dictionary<int, string>()
        {
            {(int)TextID.REWARD_TITLE,                        "CONGRATS"},
            {(int)TextID.REWARD_BUTTON,                       "SWEET"},
            {(int)TextID.COINS_REWARD,                        "{0} Coins\nLet's go spend those suckers!"},
            {(int)TextID.SKIN_REWARD,                         "Nice paint-job, can't wait to try it on the track!"},
            {(int)TextID.ENGINE_REWARD,                       "A sparkley new engine, I bet it's super-fast"},
            {(int)TextID.OFFROAD_REWARD,                      "Sweet new tyres, time to cut some corners!"},
            {(int)TextID.RESPAWN_TIME_REWARD,                 "Cool, now when I crash I'll be back on the road super-quick!"},
            {(int)TextID.AGENT_OFFER_TITLE,                   "AGENT OFFER"},
            {(int)TextID.AGENT_OFFER_BODY_TEXT,               "You've scored a new sponsership deal! Watch an ad for <color=yellow>{0}</color>?"},
            {(int)TextID.AGENT_OFFER_BUTTON,                  "WATCH"},
            {(int)TextID.AGENT_OFFER_REWARD_TEXT_UPGRADE,     "A NEW CAR UPGRADE"},
            {(int)TextID.AGENT_OFFER_REWARD_TEXT_SKIN,        "A CUSTOM PAINT-JOB"},
            {(int)TextID.AGENT_OFFER_REWARD_TEXT_COINS,       "{0} COINS"},
            {(int)TextID.WELCOME_BACK,                        "WELCOME BACK"},
            {(int)TextID.RETURN_USER_OFFER_BODY_TEXT,         "Please enjoy these\n<color=#FFEB00FF>{0} COINS</color>\nfor being such a loyal fan!"},
            {(int)TextID.MAX_CAR_OFFER_BODY_TEXT,             "<#FFEB00FF>SPECIAL OFFER: {0}% OFF</color>\n\nMax out your car for this one time special price!"},

            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY1_TITLE,   "Got time to kill?"},
            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY1_BODY,    "Then let's burn some rubber!"},

            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_TITLE,   "Bonus Unlocked: {0} FREE COINS!"},
            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_BODY,    "Let's tune up that engine!"},

            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_NO_COINS_TITLE, "Do you feel the need?"},
            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY3_NO_COINS_BODY,  "The need for speed!"},

            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_TITLE,   "Bonus Unlocked: {0} FREE COINS!"},
            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_BODY,    "Dream car here we come!"},

            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_NO_COINS_TITLE, "New Challenges Unlocked?"},
            {(int)TextID.SPECIAL_OFFER_FREE_COINS_ANDROID_DAY7_NO_COINS_BODY,  "See if you got what it takes to be No.1!"},

            // AREA SELECT
            {(int)TextID.AREA_SELECT_TITLE,                     "AREA SELECT"},
            {(int)TextID.QUICKPLAY_TITLE,                       "QUICKPLAY"},
            {(int)TextID.DESERT1_TITLE,                         "DESERT1"},
            {(int)TextID.DESERT2_TITLE,                         "DESERT2"},
            {(int)TextID.SNOW1_TITLE,                           "SNOW1"},
            {(int)TextID.SNOW2_TITLE,                           "SNOW2"},
            {(int)TextID.COMING_SOON_TITLE,                     "COMING SOON"},
            {(int)TextID.AREA_COMPLETE_BODY_TEXT,               "SMOOTH MOVES ACE! YOU'VE MASTERED ALL THE TRACKS IN {0} ! ONWARDS AND UPWARDS!"},

            // CAR SELECT
            {(int)TextID.COMING_SOON_TITLE_TEXT,                "COMING SOON"},
            {(int)TextID.COMING_SOON_BODY_TEXT,                 "New areas are added regularly, so check back often!"},
            {(int)TextID.CAR_SELECT_BACK,                       "BACK"},
            {(int)TextID.CAR_SELECT_STAT_ACCEL,                 "ACCELERATION"},
            {(int)TextID.CAR_SELECT_STAT_HANDLING,              "HANDLING"},
            {(int)TextID.CAR_SELECT_STAT_SPEED,                 "SPEED"},
            
            {(int)TextID.CAR_SELECT_INSUFFICIENT_FUNDS_TITLE,   "NOT ENOUGH COINS"},   
            {(int)TextID.CAR_SELECT_INSUFFICIENT_FUNDS_BODY,    "Would you like to go to the shop and get some more?"},   
            {(int)TextID.CAR_SELECT_INSUFFICIENT_FUNDS_NO_BUTTON,   "NAH"},   
            {(int)TextID.CAR_SELECT_INSUFFICIENT_FUNDS_YES_BUTTON,  "YEAH"}, 

            // CAR UPGRADE DESCRIPTIONS
            {(int)TextID.CAR_UPGRADE_SPEED_HEADER,              "TOP SPEED"},          
            {(int)TextID.CAR_UPGRADE_SPEED_BODY,                "Upgrading your top speed will make your car go even faster!"},
            {(int)TextID.CAR_UPGRADE_OFFROAD_HEADER,              "OFFROAD"},          
            {(int)TextID.CAR_UPGRADE_OFFROAD_BODY,                "Want to cruise through the dirt and snow? Upgrade your offroad!"},
            {(int)TextID.CAR_UPGRADE_MAGNET_HEADER,              "MAGNET"},          
            {(int)TextID.CAR_UPGRADE_MAGNET_BODY,                "Collecting coins is a breeze when you have the magnet to draw them in!"},
            {(int)TextID.CAR_UPGRADE_RESPAWN_HEADER,              "RESPAWN TIME"},          
            {(int)TextID.CAR_UPGRADE_RESPAWN_BODY,                "BAM, Back on the track already! Respawn time will make crash recoveries quicker!"},
         

            // ERROR POPUPS
            {(int)TextID.ERROR_POPUP_TITLE,                     "ERROR"},
            {(int)TextID.ERROR_POPUP_BODY,                      "Unable to connect, please check your connection and try again later."},
            {(int)TextID.ERROR_POPUP_BUTTON,                    "CONTINUE"},

            {(int)TextID.ERROR_POPUP_GHOST_LOAD_TITLE,          "OOPS"},
            {(int)TextID.ERROR_POPUP_GHOST_LOAD_BODY,           "Looks like your opponent wimped out.\nTry again later!"},
            {(int)TextID.ERROR_POPUP_GHOST_LOAD_BUTTON,         "CONTINUE"},

            {(int)TextID.ERROR_POPUP_IAP_TITLE,                 "ERROR"},
            {(int)TextID.ERROR_POPUP_IAP_BODY,                  "There was a problem processing your purchase.\nYou have not been charged.\nPlease try again later."},
            {(int)TextID.ERROR_POPUP_IAP_BUTTON,                "CONTINUE"},

            // IN GAME STRINGS
            {(int)TextID.IAP_WATCH_BUTTON,                      "WATCH!"},
            {(int)TextID.IAP_WATCH_BODY,                        "WATCH AD FOR REWARD"},
            {(int)TextID.IAP_WATCH_NO_ADS,                      "NO ADS AVAILABLE TRY AGAIN LATER"},

            {(int)TextID.FACEBOOK_LIKE_PROMPT_BODY,             "Like us on Facebook for {0} free coins!"},

            {(int)TextID.BRAG_TWEET_TEXT,                       "Check out my sweet new lap time in #FreeRacingZero! Think you can do better?"},
            {(int)TextID.INVITE_FRIENDS_TEXT,                  "Check out this cool game I'm playing! #FreeRacingZero! Download it and try beat my race time!"},

            {(int)TextID.GAME_OVER_WIN_COIN,                    "+ {0} COINS"},
            {(int)TextID.GAME_OVER_POSITION,                    "{0}<sup>{1}</sup> PLACE"},

            {(int)TextID.RETRY_POPUP_HEADER_TEXT,               "RETRY"},
            {(int)TextID.RETRY_POPUP_BODY_TEXT,                 "LOOK OUT! YOU'LL LOSE ALL COINS COLLECTED ON THIS LEVEL.\n\nARE YOU SURE YOU WANT TO RETRY?"},
            {(int)TextID.RETRY_POPUP_CONFIRM_TEXT,              "YEAH"},
            {(int)TextID.RETRY_POPUP_DISMISS_TEXT,              "NAH"},

            {(int)TextID.LOADING_PREFIX_1,              "Loading"},
            {(int)TextID.LOADING_PREFIX_2,              "Building"},
            {(int)TextID.LOADING_PREFIX_3,              "Polishing"},
            {(int)TextID.LOADING_SUFFIX_1,              "Cars"},
            {(int)TextID.LOADING_SUFFIX_2,              "Bikes"},
            {(int)TextID.LOADING_SUFFIX_3,              "Tires"},
            {(int)TextID.LOADING_SUFFIX_4,              "Leaderboards"},
            {(int)TextID.LOADING_SUFFIX_5,              "Crowds"},
            {(int)TextID.LOADING_SUFFIX_6,              "Popcorn"},
            {(int)TextID.LOADING_SUFFIX_7,              "Finishing Lines"},
            {(int)TextID.LOADING_SUFFIX_8,              "Flames"},
            {(int)TextID.LOADING_SUFFIX_9,              "Chrome"},
            {(int)TextID.LOADING_SUFFIX_10,              "Crash Helmets"},
            {(int)TextID.LOADING_SUFFIX_11,              "Thrills"},
            {(int)TextID.LOADING_SUFFIX_12,              "Adrenaline"},
            {(int)TextID.LOADING_SUFFIX_13,              "Explosives"},
            {(int)TextID.LOADING_SUFFIX_14,              "Fuel"},
            {(int)TextID.LOADING_SUFFIX_15,              "Sand"},
            {(int)TextID.LOADING_SUFFIX_16,              "Oil"},
            {(int)TextID.LOADING_SUFFIX_17,              "Mechanics"},
            {(int)TextID.LOADING_SUFFIX_18,              "Engines"},
            {(int)TextID.LOADING_SUFFIX_19,              "Synth"},
            {(int)TextID.LOADING_SUFFIX_20,              "Racing Gloves"},
            {(int)TextID.LOADING_SUFFIX_21,              "Traffic Cones"},
            {(int)TextID.LOADING_SUFFIX_22,              "Important Pixels"},
            {(int)TextID.LOADING_SUFFIX_23,              "Less Important Pixels"},
            {(int)TextID.LOADING_SUFFIX_24,              "Rocking Tunes"},
            {(int)TextID.LOADING_SUFFIX_25,              "Speed"},

                
   
            {(int)TextID.LOADING_TIP_1,              "Try quickplay for a fast challenge!"},
            {(int)TextID.LOADING_TIP_2,              "Each car has numerous skins be sure to check 'em out!"},
            {(int)TextID.LOADING_TIP_3,              "Earning trophies unlocks bonus levels!"},
            {(int)TextID.LOADING_TIP_4,              "Replay old levels to earn coins for upgrades!"},
            {(int)TextID.LOADING_TIP_5,              "Shortcuts are everywhere, keep your eyes open!!"},
            {(int)TextID.LOADING_TIP_6,              "Watch out for oil spills!"},
            {(int)TextID.LOADING_TIP_7,              "Upgrade your magnet to catch more coins!"},
            {(int)TextID.LOADING_TIP_8,              "Upgrade your engine to go faster!"},
            {(int)TextID.LOADING_TIP_9,              "Like cutting corners? Upgrade your off-road!"},
            {(int)TextID.LOADING_TIP_10,              "Different cars perform better on different tracks. Experiment!"},
            {(int)TextID.LOADING_TIP_11,              "Earn coins by beating challengers!"},
            {(int)TextID.LOADING_TIP_12,              "Check out the leaderboards for racing tips and tricks!"},
            {(int)TextID.LOADING_TIP_13,              "Keep an eye on the mini-map to see upcoming corners!"},
            {(int)TextID.LOADING_TIP_14,              "Login to race against your friends!"},

            {(int)TextID.TUTORIAL_STAGE_TIME,               "Stage Time: {0}"},
            {(int)TextID.TUTORIAL_TIME_REMAINING,           "Time Remaining: {0}"},
            {(int)TextID.TUTORIAL_TAP_LEFT_TURN,            "Tap to turn left!"},
            {(int)TextID.TUTORIAL_TAP_RIGHT_TURN,           "Tap to turn right!"},
            {(int)TextID.TUTORIAL_LONG_TURN,                "Hold for longer turn!"},
            {(int)TextID.TUTORIAL_BOOSTERS_PICKUP,          "Pick up the boosters to charge your Turbo Boost."},
            {(int)TextID.TUTORIAL_BOOSTERS_ACTIVATE,        "Your Turbo Boost is charged! Activate it now for a burst of speed."},
            {(int)TextID.TUTORIAL_SHORTCUT,                 "Great Job! Unfortunately the road up ahead is closed off. Don't worry we can go offroad to get around. Just continue straight ahead!"},
            {(int)TextID.TUTORIAL_CHECKPOINT,               "Good Job! You also went through a checkpoint. Going through these will give you extra time to reach the next checkpoint. Now let's try some harder turns!"},

            {(int)TextID.RARITY_COMMON,         "COMMON"},
            {(int)TextID.RARITY_UNCOMMON,       "UNCOMMON"},
            {(int)TextID.RARITY_RARE,           "RARE"},
            {(int)TextID.RARITY_EPIC,           "EPIC"},

            {(int)TextID.FAKE_LB_ENTRY_NAME,    "You"},
            {(int)TextID.FAKE_LB_INGAME_NAME,   "RECORD"},

            {(int)TextID.TIER_LOCKED_TITLE,    "TIER LOCKED"},
            {(int)TextID.TIER_LOCKED_CONTENT,   "You need to unlock faster cars to compete at this level!"},
            {(int)TextID.CHALLENGE_PANEL_NEW_CHALLENGE_TEXT, "**NEW CHALLENGER**\n<color=#ffa500ff>{0}</color>"},
            {(int)TextID.CHALLENGE_PANEL_CHALLENGER_RANK_TEXT,   "Pos: {0}"},

			{(int)TextID.FORCE_VERSION_TITLE,					"UPDATE REQUIRED"},
			{(int)TextID.FORCE_VERSION_CONTENT, 				"Your version of the game is too old.\n\n Please update to get access the latest features and continue playing."},
			{(int)TextID.OK, 									"OK"},
			{(int)TextID.UPDATE, 								"UPDATE"},

			{(int)TextID.FIRST_PLACE_SUFFIX,					"ST"},
			{(int)TextID.SECOND_PLACE_SUFFIX,					"ND"},
			{(int)TextID.THIRD_PLACE_SUFFIX, 					"RD"},
			{(int)TextID.OTHER_PLACE_SUFFIX, 					"TH"},

			{(int)TextID.YOU,									"You"},
			{(int)TextID.BASIC_GHOST_NAME, 						"Max Edal"},
			{(int)TextID.ADVANCED_GHOST_NAME, 					"Travis Rophy"},

			{(int)TextID.SHOP_UPSELL_SHOP_ITEM_AVAILABLE, 		"Not enough coins, check out the coinpack above or continue to the shop"},
			{(int)TextID.SHOP_UPSELL_SHOP_ITEM_UNAVAILABLE, 	"Not enough coins, would you like to visit the shop?"}
        };
    }
}
