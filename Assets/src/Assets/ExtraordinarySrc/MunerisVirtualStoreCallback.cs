/*
 * Logs the results of Muneris virtual store queries for products and product packages; a failed
 * query logs only its exception message, and nothing is stored or raised.
 */
using UnityEngine;
using System.Collections.Generic;
using Muneris.VirtualStore;


public class MunerisVirtualStoreCallback : IMunerisCallback, IVirtualStoreCallback
{

	public void OnProductPackagesQueryComplete (List<ProductPackage> productPackages)
	{
		foreach (ProductPackage pp in productPackages) {
			Debug.Log (pp.ToString ());
		}
	}
	
	public void OnProductPackagesQueryFail (VirtualStoreException e)
	{
		Debug.Log ("Product Packages Query fail! " + e.Message);
	}
	
	public void OnProductsQueryComplete (List<Product> products)
	{
		Debug.Log("Product list:");
		foreach (Product p in products) {
			Debug.Log(p.ProductId);
		}
	}
	
	public void OnProductsQueryFail (VirtualStoreException e)
	{
		Debug.Log ("Products Query fail! " + e.Message);
	}
}
