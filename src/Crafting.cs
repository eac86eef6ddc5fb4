/*
 * Keeps a registry of ICraftable objects and uses CraftingPairAsset recipes to turn pairs of items
 * into a product and back. Awake registers the craftables on direct children. Add and Remove keep
 * each object's crafting back-reference in step with the list. Merge finds the recipe for two
 * items in either order, creates the product at their midpoint under the first item's parent, and
 * destroys both inputs. Split does the reverse, creating both elements at the product's position.
 * Each raises its event only after the registry has been updated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;


[System.Serializable]
public class CraftMergeEvent : UnityEvent<ICraftable> { }
[System.Serializable]
public class CraftSplitEvent : UnityEvent<ICraftable, ICraftable> { }



public class Crafting : UIBehaviour {
    #region Variables
    public CraftingPairAsset[] craftingPairs;

    /// <summary>
    /// Created on the first Add, so craftables returns null until something has been registered.
    /// </summary>
    protected List<ICraftable> _craftables;
    public List<ICraftable> craftables { get { return _craftables; } }

    [SerializeField]
    [FormerlySerializedAs("onMerge")]
    protected CraftMergeEvent m_onMerge = new CraftMergeEvent();
    public CraftMergeEvent onMerge { get { return m_onMerge; } set { m_onMerge = value; } }

    [FormerlySerializedAs("onSplit")]
    [SerializeField]
    protected CraftSplitEvent m_onSplit = new CraftSplitEvent();
    public CraftSplitEvent onSplit { get { return m_onSplit; } set { m_onSplit = value; } }
    #endregion


    #region API
    public ICraftable Add(ICraftable craftable) {
        if (_craftables == null)
            _craftables = new List<ICraftable>();

        // Adding an item twice returns it unchanged and does not set its crafting reference again.
        if (_craftables.Contains(craftable)) return craftable;
        _craftables.Add(craftable);

        craftable.crafting = this;
        return craftable;
    }

    public ICraftable Remove(ICraftable craftable) {
        // Calling this before any Add leaves the item's crafting reference as it was.
        if (_craftables == null) return craftable;

        _craftables.Remove(craftable);

        craftable.crafting = null;
        return craftable;
    }

    public void Clear() {
        if (_craftables == null || _craftables.Count == 0) return;

        for (int i = 0; i < craftables.Count; i++) {
            if (craftables[i] == null) continue;

            // unset crafting
            craftables[i].crafting = null;
        }

        craftables.Clear();
    }

    public ICraftable Merge(ICraftable firstCraftable, ICraftable secondCraftable) {
        CraftingAsset product = GetProduct(firstCraftable, secondCraftable);
        // With no matching recipe or no product prefab, null is returned and nothing is changed.
        if (product == null || product.prefab == null)
            return null;


        // Destroy only takes effect after the current update, so the inputs are deactivated first
        // to hide them at once.
        firstCraftable.gameObject.SetActive(false);
        secondCraftable.gameObject.SetActive(false);

        Debug.Log("Crafting Merge: firstCraftable: " + firstCraftable.gameObject.name + ", secondCraftable: " + secondCraftable.gameObject.name);

        Transform parent = firstCraftable.transform.parent;

        GameObject go = Object.Instantiate(product.prefab);
        go.transform.SetParent(parent);
        // This is the midpoint: inputs at (0,0,0) and (2,4,0) place the product at (1,2,0).
        go.transform.position = Vector3.Lerp(firstCraftable.transform.position, secondCraftable.transform.position, 0.5F);
        ICraftable productCraftable = go.GetComponent(typeof(ICraftable)) as ICraftable;
        Add(productCraftable);

        Remove(firstCraftable);
        Destroy(firstCraftable.gameObject);

        Remove(secondCraftable);
        Destroy(secondCraftable.gameObject);

        m_onMerge.Invoke(productCraftable);

        return productCraftable;
    }

    public Vector3 Split(ICraftable craftableProduct, out ICraftable firstCraftable, out ICraftable secondCraftable) {
        firstCraftable = secondCraftable = null;
        // When the product is null or has no recipe with both prefabs, Vector3.zero is returned
        // and both outputs stay null.
        if (craftableProduct == null)
            return Vector3.zero;


        CraftingAsset firstAsset, secondAsset;
        GetCraftingAssets(craftableProduct, out firstAsset, out secondAsset);
        if (firstAsset == null || secondAsset == null || firstAsset.prefab == null || secondAsset.prefab == null)
            return Vector3.zero;

        Debug.Log("Crafting Split: Product: " + craftableProduct.gameObject.name);

        Transform parent = craftableProduct.transform.parent;
        Vector3 position = craftableProduct.transform.position;
        craftableProduct.gameObject.SetActive(false);

        GameObject go = Object.Instantiate(firstAsset.prefab);
        go.transform.SetParent(parent);
        go.transform.position = position;
        firstCraftable = go.GetComponent(typeof(ICraftable)) as ICraftable;
        Add(firstCraftable);

        go = Object.Instantiate(secondAsset.prefab);
        go.transform.SetParent(parent);
        go.transform.position = position;
        secondCraftable = go.GetComponent(typeof(ICraftable)) as ICraftable;
        Add(secondCraftable);

        Remove(craftableProduct);
        Destroy(craftableProduct.gameObject);

        m_onSplit.Invoke(firstCraftable, secondCraftable);

        return position;
    }



    /// <summary>
    /// Assets are compared by reference and recipes work in both directions. The first matching
    /// entry in array order wins.
    /// </summary>
    protected CraftingAsset GetProduct(ICraftable firstCraftable, ICraftable secondCraftable) {
        if (firstCraftable == null || firstCraftable.craftingAsset == null ||
            secondCraftable == null || secondCraftable.craftingAsset == null)
            return null;

        if (craftingPairs == null || craftingPairs.Length == 0)
            return null;

        for (int i = 0; i < craftingPairs.Length; i++) {
            if (craftingPairs[i] == null) continue;

            if ((craftingPairs[i].firstElement == firstCraftable.craftingAsset && craftingPairs[i].secondElement == secondCraftable.craftingAsset) ||
                (craftingPairs[i].firstElement == secondCraftable.craftingAsset && craftingPairs[i].secondElement == firstCraftable.craftingAsset))
                return craftingPairs[i].product;
        }

        return null;
    }

    /// <summary>
    /// The first recipe whose product matches decides what Split creates, even if several recipes
    /// make the same asset.
    /// </summary>
    protected void GetCraftingAssets(ICraftable product, out CraftingAsset firstCraftingAsset, out CraftingAsset secondCraftingAsset) {
        firstCraftingAsset = secondCraftingAsset = null;
        if (product == null || product.craftingAsset == null)
            return;

        if (craftingPairs == null || craftingPairs.Length == 0)
            return;

        for (int i = 0; i < craftingPairs.Length; i++) {
            if (craftingPairs[i] == null) continue;

            if (craftingPairs[i].product == product.craftingAsset) {
                firstCraftingAsset = craftingPairs[i].firstElement;
                secondCraftingAsset = craftingPairs[i].secondElement;
                break;
            }
        }
    }
    #endregion


    #region Mono
    protected override void Awake() {
        base.Awake();

        // Iterating a Transform visits only direct children, so grandchildren are not registered.
        foreach (Transform child in transform) {
            if (child == null) continue;

            ICraftable craftable = child.GetComponent(typeof(ICraftable)) as ICraftable;
            if (craftable == null) continue;

            Add(craftable);
        }
    }
    #endregion
}
