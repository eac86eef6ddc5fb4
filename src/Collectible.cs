using System;
using UnityEngine;

/// <summary>
/// A bone, bulb or skin in a level: the character touching its trigger collects it.
/// </summary>
public class Collectible : MonoBehaviour
{
    public GUIDAsset collectibleAsset;

    public static event Action<Collectible> OnCollect;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.attachedRigidbody == null || collider.attachedRigidbody.GetComponent<MPICharacterController>() == null)
            return;

        GameAsset.Instance.SaveAddCollectible(collectibleAsset);
        if (OnCollect != null)
            OnCollect(this);
        gameObject.SetActive(false);
    }
}
