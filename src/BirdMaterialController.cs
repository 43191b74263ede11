using System.Collections.Generic;
using UnityEngine;
using LORNEREX;

// Change materials in different areas of the bird body.
public class BirdMaterialController : MonoBehaviour {
	public BirdMaterialCollectionSerializable[] materialCollectionArray;

	// This is produced by combining the materials stored in above array. 
	// This allows us to change bird material with a resulting array that can have materials untouched, meaning they will be the same as they were in bundle. 
	// This is been done with enum MaterialType.Bundled.
	BirdMaterialCollection bundledMaterialCollection;

	// Defaults to what gets selected every scene start.
	MaterialType defaultMaterialType;

	/// <summary>
	/// Transforms found by child name in Awake; each method that walks one of them needs that child
	/// to exist.
	/// </summary>
	Transform bodyHolder, wingHolder, beltHolder, eyeHolder, wheelsHolder, hatHolder;
	/// <summary>
	/// One entry per Renderer under the holder, in GetComponentsInChildren order; ApplyMaterials
	/// indexes them by the same order.
	/// </summary>
	List<Material[]> hatMaterials = new List<Material[]>();
	List<Material[]> wheelMaterials = new List<Material[]>();

	public enum MaterialType {
		Bundled,
		Indoor,
		Liquid,
		Freeze
	}

	void Awake () {		
		bodyHolder = BBMisc.FindChildByName(transform, "bird_body__GF");
		wingHolder = BBMisc.FindChildByName(transform, "bird_neck_root__RH");
		beltHolder = BBMisc.FindChildByName(transform, "bird_belt__GF");
		eyeHolder = BBMisc.FindChildByName(transform, "bird_head_root__RH");
		wheelsHolder = BBMisc.FindChildByName(transform, "wheelholder");
		hatHolder = BBMisc.FindChildByName(transform, "hatholder");

		// Start with first material of all the parts.
		// Please notice that we do not add materialWheels or materialHat. They vary from level to level, so we do not want to change wheels and hat materials here. Other
		// gear materials are handled separately. 
		bundledMaterialCollection = new BirdMaterialCollection();
		// Only the Bundled collection is built here, and it keeps the gear's stored materials
		// instead of collection ones.
		bundledMaterialCollection.useDefaultGearMaterials = true;
		bundledMaterialCollection.materialType = MaterialType.Bundled;
		bundledMaterialCollection.materialBody = GetFirstMaterial(bodyHolder);
		bundledMaterialCollection.materialBelt = GetFirstMaterial(beltHolder);
		bundledMaterialCollection.materialEyes = GetFirstMaterial(eyeHolder);

		// This check runs after GetFirstMaterial(bodyHolder) has already dereferenced bodyHolder.
		if (bodyHolder == null) {
			throw new System.Exception("bodyHolder is null");
		}
	}

	void GearChanged () {
		// Update changed wheels and hat materials.
		hatMaterials = StoreMaterials(hatHolder);
		// Must run after gear changes and before any material change with useDefaultGearMaterials,
		// otherwise stale or empty lists are applied.
		wheelMaterials = StoreMaterials(wheelsHolder);
	}

	[ContextMenu("Change To Default Material")]
	public void ChangeBirdDefaultMaterial () {
		ChangeBirdMaterial(defaultMaterialType);
	}

	// Get first material from Transform tree.
	Material GetFirstMaterial (Transform t) {
		// Returns the first shared material of the first Renderer found; throws if the tree has no
		// Renderer.
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) {
			return r.sharedMaterials[0];
		}
		// Throws this if does not find anything.
		throw new System.Exception("Couldn't find materials from " + t);
	}

	// Change mesh materials in the Transform tree.
	void ChangeBodyPartMaterial (Transform go, Material mat) {
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) {
			// Assigning sharedMaterial sets one material per renderer, dropping any extra material
			// slots.
			r.sharedMaterial = mat;
		}
	}

	List<Material[]> StoreMaterials (Transform t) {
		List<Material[]> storedMaterials = new List<Material[]>();
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) {
			// The array returned by sharedMaterials is kept, so it can be restored later.
			storedMaterials.Add(r.sharedMaterials);
		}
		return storedMaterials;
	}

	/// <summary>
	/// mat must hold at least as many entries as there are Renderers under t, in the same order, or
	/// indexing throws.
	/// </summary>
	void ApplyMaterials (Transform t, List<Material[]> mat) {
		int i = 0;
		Renderer[] renderers = t.GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers) {
			// Get the corresponding material from the list.
			r.sharedMaterials = mat[i];
			i++;
		}
	}

	// Return a BirdMaterialCollection with a given type.
	BirdMaterialCollection GetMaterialCollectionForMaterialType (MaterialType matType) {
		// If the material is Bundled, return bundledMaterialCollection.
		if (matType == MaterialType.Bundled) {
			return bundledMaterialCollection;
		}
	
		// Otherwise find the correct material collection from materialCollectionArray.
		BirdMaterialCollection matCollection = null;
		// The first collection with a matching type wins; later duplicates are ignored.
		foreach (BirdMaterialCollection c in materialCollectionArray) {
			if (c.materialType == matType) {
				matCollection = c;
				break;
			}
		}

		// Throw an error if there is none of the correct materials defined.
		if (matCollection == null) {
			// Every non-Bundled type passed in needs an entry in materialCollectionArray.
			throw new System.Exception("There is no material collection for: " + matType);
		}

		return matCollection;
	}

	// Change bird material by propagating though each body part.
	public void ChangeBirdMaterial (MaterialType matType) {
		BirdMaterialCollection materials = GetMaterialCollectionForMaterialType(matType);

		// Set each meshes material type.
		ChangeBodyPartMaterial(bodyHolder, materials.materialBody);
		// Wings share the body material.
		ChangeBodyPartMaterial(wingHolder, materials.materialBody);
		ChangeBodyPartMaterial(beltHolder, materials.materialBelt);
		ChangeBodyPartMaterial(eyeHolder, materials.materialEyes);

		// If the BirdMaterialCollection wants default gear materials...
		if (materials.useDefaultGearMaterials) {
			// Change gear material to the stored ones.
			ApplyMaterials(hatHolder, hatMaterials);
			// Restores the gear's own look saved by GearChanged.
			ApplyMaterials(wheelsHolder, wheelMaterials);

		} else {
			// Else apply the materials from the collection.
			ChangeBodyPartMaterial(wheelsHolder, materials.materialWheels);
			ChangeBodyPartMaterial(hatHolder, materials.materialHat);
		}
	}

	// Set default material type (used when spawning the bird).
	public void SetDefaultMaterialType (MaterialType mat) {
		defaultMaterialType = mat;
	}

	// Editor Shortcuts
	[ContextMenu("Change To Bundled Material")]
	void ChangeToBundledMaterial () {
		ChangeBirdMaterial(MaterialType.Bundled);
	}
	[ContextMenu("Change To Liquid Material")]
	void ChangeToLiquidMaterial () {
		ChangeBirdMaterial(MaterialType.Liquid);
	}
	[ContextMenu("Change To Freeze Material")]
	void ChangeToFreezeMaterial () {
		ChangeBirdMaterial(MaterialType.Freeze);
	}
	[ContextMenu("Change To Indoor Material")]
	void ChangeToIndoorMaterial () {
		ChangeBirdMaterial(MaterialType.Indoor);
	}
	[ContextMenu("Set Default Material To Indoor")]
	void SetDefaultMaterialToIndoor () {
		SetDefaultMaterialType(MaterialType.Indoor);
	}
	[ContextMenu("Set Default Material To Bundled")]
	void SetDefaultMaterialToBundled () {
		SetDefaultMaterialType(MaterialType.Bundled);
	}
}
