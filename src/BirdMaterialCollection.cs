/*
 * Groups a material type with body, belt, eye, hat and wheel materials.
 */
using UnityEngine;

public class BirdMaterialCollection {
	public BirdMaterialController.MaterialType materialType;
	public bool useDefaultGearMaterials;
	
	public Material materialBody;
	public Material materialBelt;
	public Material materialEyes;
	public Material materialHat;
	public Material materialWheels;
}
