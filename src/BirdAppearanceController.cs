/*
 * Spawns a bird body under a set parent and manages two swappable gear slots, hat and wheels, each
 * tied to a holder child found by path. Awake must run first, because it builds the
 * part-to-options dictionary that every other method reads. ChangePart destroys a slot's previous
 * object, spawns the new prefab through AddObject, records the gear name and broadcasts change
 * messages. ToAppearanceData, FromAppearanceData and CopyValuesFrom move gear names between this
 * controller and BirdAppearanceData or another controller, and the last two apply names by calling
 * ChangePart.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-slot state: the holder that spawned gear is parented to, the gear object currently spawned
/// there, and the gear name it was spawned from.
/// </summary>
public class BirdGearOptions {
    public GameObject holder;
		public GameObject currentObject;
		public string currentGearName;
}

/// <summary>
/// Controls everything that happens to birds regarding gear changes.
///
/// Spawns the bird body on Awake and handles later change events for its gear.
/// </summary>
public class BirdAppearanceController : MonoBehaviour {
		public GameObject birdHolder;						// set via inspector
    public GameObject birdBodyMeshPrefab;
    public Transform birdBodyParent;                // parent for birdBody, set via inspector
		[HideInInspector] public GameObject birdBody;       // Main spawned body of bird

		/// <summary>
		/// Null until Awake runs, then holds exactly the Wheels and Hat keys.
		/// </summary>
		private Dictionary <BirdGearPart, BirdGearOptions> birdGearOptionsDictionary;

		// ---------------------------------------------------------------------
		void Awake() {
      // evaluate birdBody
      birdBody = GameObject.Instantiate( birdBodyMeshPrefab ) as GameObject;
      birdBody.layer = birdBodyParent.gameObject.layer;
      // The local transform is reset after parenting, so the body sits at the parent's origin with
      // no rotation and unit scale.
      birdBody.transform.parent = birdBodyParent;
      birdBody.transform.localPosition = Vector3.zero;
      birdBody.transform.localRotation = Quaternion.identity;
      birdBody.transform.localScale = Vector3.one;
      birdBody.name = "bird";
      // Passing true includes inactive descendants, so every part of the body gets the parent's
      // layer.
      foreach( Transform child in birdBody.GetComponentsInChildren<Transform>(true) ) {
        child.gameObject.layer = birdBodyParent.gameObject.layer;
      }

      // initialize birdGearOptionsDictionary
			birdGearOptionsDictionary = new Dictionary <BirdGearPart, BirdGearOptions>();

			BirdGearOptions opt;

			// Wheels
			opt = new BirdGearOptions();
			opt.currentObject = null;
			// If the path is not found, FindChild returns null and reading gameObject throws, so
			// Awake stops here.
			opt.holder = transform.FindChild("BodyParts/outerHolder/birdHolder/wheelholder").gameObject;
			birdGearOptionsDictionary[BirdGearPart.Wheels] = opt;

			// Hat
			opt = new BirdGearOptions();
			opt.currentObject = null;
			opt.holder = transform.FindChild("BodyParts/outerHolder/birdHolder/hatholder").gameObject;
			birdGearOptionsDictionary[BirdGearPart.Hat] = opt;
		}

		public BirdGearOptions GetGearOptions(BirdGearPart part) {
			// Throws KeyNotFoundException for any part other than Wheels or Hat, and throws if
			// called before Awake.
			return birdGearOptionsDictionary[part];
		}

		// ---------------------------------------------------------------------
		public void RemoveAllGear() {
			foreach( KeyValuePair<BirdGearPart, BirdGearOptions> pair in birdGearOptionsDictionary ) {
				if(pair.Value.currentObject != null) {
					// Deactivating first hides the object at once, because Destroy only takes
					// effect after the current frame update.
					pair.Value.currentObject.SetActive(false);
					GameObject.Destroy(pair.Value.currentObject);
				}
			}
		}

		// ---------------------------------------------------------------------
		public void ChangePart(BirdGearPart part, string aGearName) {
			// Guards against calls made before Awake has built the dictionary.
			if(birdGearOptionsDictionary == null) {
				Debug.LogError("'birdGearOptionsDictionary' is null");
				return;
			}

			var opt = birdGearOptionsDictionary[part];

			// remove the old object
			if(opt.currentObject != null) {
				opt.currentObject.SetActive(false);
				GameObject.Destroy(opt.currentObject);
			}

			// prefab name used to name the gameObject
      string gearName_prefab = ProductGraphicDB.Instance.Get(aGearName).PrefabName;

			// spawn the new one
			opt.currentObject = AddObject(part, aGearName);
			// The object is named by prefab name, not gear name; ToAppearanceData reads the gear
			// name instead.
			opt.currentObject.name = gearName_prefab;
			opt.currentGearName = aGearName;

			// alert everyone that the new gear is live
			BroadcastMessage("GearChanged", SendMessageOptions.DontRequireReceiver);
			// BroadcastMessage reaches this object and all its children; for the Hat part the
			// second message is "GearChangedHat".
			BroadcastMessage("GearChanged" + part.ToString(), SendMessageOptions.DontRequireReceiver);
		}

		// ---------------------------------------------------------------------
		GameObject AddObject(BirdGearPart part, string aGearName) {
      string gearName_prefab = ProductGraphicDB.Instance.Get(aGearName).PrefabName;
      // With folder "F" and prefab name "P" the path becomes "Gear_n_Fenders/F/P", which
      // Resources.Load resolves inside a Resources folder.
      string gearPath = "Gear_n_Fenders/" + ProductGraphicDB.Instance.Get(aGearName).PrefabFolder + "/" + gearName_prefab;

      GameObject gearPrefab = Resources.Load( gearPath, typeof(GameObject) ) as GameObject;

      if ( gearPrefab == null ) {
        throw new System.Exception( "Gear '" + aGearName + "' is missing, tried to load it from: '" + gearPath +"'" ); 
      }

			GameObject newGO = GameObject.Instantiate( gearPrefab ) as GameObject;

			// Setting the parent keeps the world pose and changes the local values, so the
			// prefab's own local offsets are saved here and restored after parenting.
			Vector3 lp = newGO.transform.localPosition;
			Vector3 ls = newGO.transform.localScale;
			Quaternion lr = newGO.transform.localRotation;

			newGO.transform.parent = birdGearOptionsDictionary[part].holder.transform;
			newGO.transform.localPosition = lp;
			newGO.transform.localScale = ls;
			newGO.transform.localRotation = lr;

			// The new object and all its children take the holder's layer.
			var layer = newGO.transform.parent.gameObject.layer;

			// set the layers
			newGO.layer = layer;
			var childList = BBMisc.GetAllChildren(newGO.transform);
			foreach (var child in childList) {
				child.gameObject.layer = layer;
			}
			newGO.name = gearName_prefab;

			return newGO;
		}

		// ---------------------------------------------------------------------
		public void ToggleGearVisibility() {
			foreach (KeyValuePair<BirdGearPart, BirdGearOptions> pair in birdGearOptionsDictionary) {
				// Each holder is flipped on its own, so a holder already hidden while another is
				// shown ends up in the opposite state.
				pair.Value.holder.SetActive(!pair.Value.holder.activeSelf);
			}
		}

		// ---------------------------------------------------------------------
		public BirdAppearanceData ToAppearanceData() {
      // Reads the stored gear names, which are null for a part with no gear spawned.
      BirdAppearanceData data = new BirdAppearanceData() {
        hat = GetGearOptions(BirdGearPart.Hat).currentGearName,
        wheels = GetGearOptions(BirdGearPart.Wheels).currentGearName
      };

			return data;
		}

		// ---------------------------------------------------------------------
		public void FromAppearanceData(BirdAppearanceData bad) {
		
			// hat Gear
			string hatGearName = "gear_top_hat_prefab";
			string wheelsGearName = "fender_f1_prefab";

			// A null or empty field falls back to the fixed prefab name above.
			if (!string.IsNullOrEmpty(bad.hat)) {
				hatGearName = bad.hat;
			}
			if (!string.IsNullOrEmpty(bad.wheels)) {
				wheelsGearName = bad.wheels;
			}

			ChangePart(BirdGearPart.Hat, hatGearName);
			ChangePart(BirdGearPart.Wheels, wheelsGearName);
		}

		public void CopyValuesFrom(BirdAppearanceController bac) {
			// Passes the other controller's stored names as they are, without the fallback names
			// FromAppearanceData applies.
			ChangePart(BirdGearPart.Hat, bac.GetGearOptions(BirdGearPart.Hat).currentGearName);
			ChangePart(BirdGearPart.Wheels, bac.GetGearOptions(BirdGearPart.Wheels).currentGearName);
		}

}
