/*
 * Holds a bird's hat and wheels gear names and converts them to and from TJSON, a string
 * dictionary and a user's current gear. Both serializations key the values by the BirdGearPart
 * names Hat and Wheels, so FromJSON reads the keys ToJSON writes. The property getters replace a
 * null name with a basic default on first read.
 */
using System.Collections.Generic;

public class BirdAppearanceData {

		public BirdAppearanceData() {
				hat = "hat_basic";
				wheels = "fender_basic";
		}

		public BirdAppearanceData(string hat, string wheels) {
				this.hat = hat;
				this.wheels = wheels;
		}

		public void FromJSON(TJSON json) {
				hat = json.GetString (BirdGearPart.Hat.ToString ());
				wheels = json.GetString (BirdGearPart.Wheels.ToString ());
		}

		public static BirdAppearanceData CreateFromUser(UserInfo aUser) {
				return new BirdAppearanceData(aUser.CurrentHat, aUser.CurrentFender);
    }

		public TJSON ToJSON() {
				TJSON json = new TJSON();
				json.Add (BirdGearPart.Hat.ToString (), hat);
				json.Add (BirdGearPart.Wheels.ToString (), wheels);
				return json;
		}

		public Dictionary<string, string> ToDictionary() {
				var json = new Dictionary<string, string>();
				json.Add (BirdGearPart.Hat.ToString (), hat);
				json.Add (BirdGearPart.Wheels.ToString (), wheels);
				return json;
		}

		public void SetRandomGears() {
      // Random.Range on integers excludes the maximum, so the index runs from 0 to Count minus
      // one.
      _hat = BBProduct.GearHatProducts[ UnityEngine.Random.Range(0, BBProduct.GearHatProducts.Count) ];
      _wheels = BBProduct.GearFenderProducts[ UnityEngine.Random.Range(0, BBProduct.GearFenderProducts.Count) ];
		}

    /// <summary>
    /// With default values this gives "hat_basic-fender_basic".
    /// </summary>
    public string ComboID { get { return hat + "-" + wheels; } }

		public string hat {
				get {
						// Only null is replaced, and the default is stored in the backing field;
						// an empty string is returned as it is.
						if (_hat == null) {
								_hat = "hat_basic";
						}
						return _hat;
				}
				set {
						_hat = value;
				}
		}
		private string _hat;
		public string wheels {
				get {
						if (_wheels == null) {
								_wheels = "fender_basic";
						}
						return _wheels;
				}
				set {
						_wheels = value;
				}
		}
		private string _wheels;
}
