using System.Collections.Generic;

/// <summary>
/// The platform store behind ProductManager (Google Play, iTunes or none). Answers come back
/// through ProductManager's Fire.../Handle... methods.
/// </summary>
public interface IProductManagerExternal
{
	void Init();

	void UpdateProductPrices(IEnumerable<BBProduct> aProducts);

	void PurchaseProduct(BBProduct aProduct);

	void RestorePurchases();
}
