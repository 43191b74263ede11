/*
 * Returns the OpenIAB-based manager as the external product manager.
 */
using UnityEngine;

public class ProductManagerExternalFactory  {

	public static IProductManagerExternal Create(){
		return new ProductManagerIAB();
	}
}
