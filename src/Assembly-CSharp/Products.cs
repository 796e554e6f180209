/*
 * Serializable record pairing a product id with an integer product type.
 */
using UnityEngine;

[System.Serializable]
public class Products {

    public string id;
    public int productType;
    public Products(string p_id, int p_productType)
    {

		id = p_id;
		productType = p_productType;
    }
   
}
