/*
 * Holds the game's per-car settings as a single scene object that survives scene loads, and lets
 * server config overwrite them at run time. UpdateConfigFromServer takes a dictionary keyed by car
 * id, plus one "upgrades" entry keyed by upgrade id, and copies each nested value onto the
 * matching public field of the existing CarData or Upgrade object by reflection. The lookup
 * methods scan CARS_DATA in list order and return the first match. The two car-id helpers walk
 * Config.CAR_LIST against the player's OnlineProfile unlock state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class CarConfig : RuntimeConfig {
	public const string CAR_CONFIG_UPGRADES_KEY = "upgrades";

	/// <summary>
	/// The kept instance; it may be set by getInstance before Awake runs, which is why Awake also
	/// accepts _INSTANCE == this.
	/// </summary>
	private static CarConfig _INSTANCE;

	/// <summary>
	/// Scanned in order by every lookup here, so when two entries share an id, the earlier entry
	/// wins.
	/// </summary>
	public List<CarData> CARS_DATA;

	public enum SkinIds {
		None,
		Car8_0,
		Car8_1,
		Car8_2,
		Car8_3,
		Car7_0,
		Car7_1,
		Car7_2,
		Car7_3,
		Car3_0,
		Car3_1,
		Car3_2,
		Car3_3,
		Car5_0,
		Car5_1,
		Car5_2,
		Car5_3,
		Car4_0,
		Car4_1,
		Car4_2,
		Car4_3,
		Car6_0,
		Car6_1,
		Car6_2,
		Car6_3,
		Car10_0,
		Car10_1,
		Car10_2,
		Car10_3,
		Car9_0,
		Car9_1,
		Car9_2,
		Car9_3,
		Car11_0
	}
		
	protected override void Awake() {
		// The first CarConfig to wake is kept across scene loads. Any later copy destroys its
		// whole GameObject, and base.Awake never runs for it.
		if (_INSTANCE == null || _INSTANCE == this) {
			_INSTANCE = this;
			DontDestroyOnLoad(gameObject);
			base.Awake();
		} else {
			Destroy(gameObject);
		}
	}

	protected override void init(string classConfigKey) {
		// The incoming key is ignored, so the base class is always set up with "CAR_CONFIG".
		base.init("CAR_CONFIG");
	}

	protected override void UpdateConfigFromServer(Dictionary<string, object> configData) {

		base.UpdateConfigFromServer(configData);
		if (configData != null) {
			foreach (string key in configData.Keys) {
				//get the data class for the passed key, and deserialize the json's contents into it
				if (key == CAR_CONFIG_UPGRADES_KEY) {
					// Serializing and then deserializing turns the loosely typed server value into
					// a string-keyed dictionary.
					string jsonString = SMUtils.SerializeToString(configData[key]);
					Dictionary<string, object> upgradesDict = SMUtils.DeserializeFromString<Dictionary<string, object>>(jsonString);

					foreach (string upgradeKey in upgradesDict.Keys) {
						// The id is searched across all cars, so only the first upgrade with this
						// _Id is changed, whichever car it belongs to.
						Upgrade upgradeData = getUpgradeById(upgradeKey);

						if (upgradeData != null) { //upgrade exists

							Type upgradeType = upgradeData.GetType();
							FieldInfo curField;
							//Deserialize Upgrade object from json
							jsonString = SMUtils.SerializeToString(upgradesDict[upgradeKey]);
							Dictionary<string, object> upgradeDict = SMUtils.DeserializeFromString<Dictionary<string, object>>(jsonString);

							foreach (string fieldKey in upgradeDict.Keys) {
								// Field names match case-insensitively, but only public instance
								// fields. Keys with no matching field are skipped silently.
								curField = upgradeType.GetField(fieldKey, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

								if (curField != null) {
									Debug.Log(string.Format("CarConfig Upgrades: Setting {0} in {1} from \"{2}\" to {3}", fieldKey, upgradeType, curField.GetValue(upgradeData), upgradeDict[fieldKey]));
									jsonString = SMUtils.SerializeToString(upgradeDict[fieldKey]);
									// Each value goes through JSON again so it is converted to the
									// field's declared type. For example,
									// {"upgrades":{"u1":{"cost":5}}} would set the cost field of
									// the first upgrade with _Id "u1" to 5.
									curField.SetValue(upgradeData, SMUtils.DeserializeFromString(jsonString, curField.FieldType));
									Debug.Log(string.Format("CarConfig Upgrades: Set {0} in {1} to \"{2}\"", fieldKey, upgradeType, curField.GetValue(upgradeData)));
								}
							}
						}
					}
				} else {
					// Any key other than "upgrades" is treated as a car id. Ids that match no car
					// are ignored.
					CarData configObj = getCarData(key);
					if (configObj != null) {
						Type objType = configObj.GetType();
						FieldInfo curField;
						string jsonString = SMUtils.SerializeToString(configData[key]);
						Dictionary<string, object> jsonDict = SMUtils.DeserializeFromString<Dictionary<string, object>>(jsonString);

						foreach (string fieldKey in jsonDict.Keys) {
							curField = objType.GetField(fieldKey, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

							if (curField != null) {
								Debug.Log(string.Format("CarConfig CarData: Setting {0} in {1} from \"{2}\" to {3}", fieldKey, objType, curField.GetValue(configObj), jsonDict[fieldKey]));
								jsonString = SMUtils.SerializeToString(jsonDict[fieldKey]);
								curField.SetValue(configObj, SMUtils.DeserializeFromString(jsonString, curField.FieldType));
								Debug.Log(string.Format("CarConfig CarData: Set {0} in {1} to \"{2}\"", fieldKey, objType, curField.GetValue(configObj)));
							}
						}
					}
				}

			}
		}
	}

	/// <summary>
	/// Before its Awake has run, the scene's CarConfig is found and kept.
	/// </summary>
	public static CarConfig getInstance() {
		if (_INSTANCE == null) {
			_INSTANCE = FindObjectOfType<CarConfig>();
		}

		return _INSTANCE;
	}

	/// <summary>
	/// Returns null when no car has this id.
	/// </summary>
	public CarData getCarData(string carId) {
		foreach (CarData car in CARS_DATA) {
			if (car._CarID == carId) {
				return car;
			}
		}

		return null;
	}

	public int getCarIndexFromCarId(string carId) {

		for (int i = 0; i < CARS_DATA.Count; i ++) {
			CarData car = CARS_DATA[i];
			if (car._CarID == carId) {
				return i;
			}
		}

		// Returns 0 when no car matches, which looks the same as a match on the first car.
		return 0;
	}

	public Upgrade getUpgradeById(string upgradeId, string carId = null) {
		// With no carId, every car's upgrades are searched in CARS_DATA order.
		if (carId == null) {
			foreach (CarData car in CARS_DATA) {
				foreach (Upgrade upgrade in car._CarUpgrades) {
					if (upgrade._Id == upgradeId) {
						return upgrade;
					}
				}
			}
		} else {
			// carId must name a car in CARS_DATA, because the loop below uses the result of
			// getCarData without checking it for null.
			CarData car = getCarData(carId);
			foreach (Upgrade upgrade in car._CarUpgrades) {
				if (upgrade._Id == upgradeId) {
					return upgrade;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Works like getUpgradeById but matches on _Type, so it returns the first upgrade of that
	/// type.
	/// </summary>
	public Upgrade getUpgradeByType(string type, string carId = null) {
		if (carId == null) {
			foreach (CarData car in CARS_DATA) {
				foreach (Upgrade upgrade in car._CarUpgrades) {
					if (upgrade._Type == type) {
						return upgrade;
					}
				}
			}
		} else {
			CarData car = getCarData(carId);
			foreach (Upgrade upgrade in car._CarUpgrades) {
				if (upgrade._Type == type) {
					return upgrade;
				}
			}
		}
		return null;
	}

	public string GetLowestLockedCarId() {
		// Returns the first car in CAR_LIST order that the profile has not unlocked, or null when
		// all cars are unlocked.
		foreach (string carID in Config.CAR_LIST) {
			if (!OnlineProfile.getInstance().isCarUnlocked(carID)) {
				return carID;
			}
		}

		return null;
	}

	public string GetHighestUnLockedCarId() {
		// Scans from the end of CAR_LIST, so it returns the last unlocked car in list order, or
		// null when none is unlocked.
		for (int i = Config.CAR_LIST.Count-1; i >= 0; i--) {
			if (OnlineProfile.getInstance().isCarUnlocked(Config.CAR_LIST[i])) {
				return Config.CAR_LIST[i];
			}
		}

		return null;
	}
}
