/*
 * Serializable BirdMaterialCollection, adding no members of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class BirdMaterialCollectionSerializable : BirdMaterialCollection {
	
}
