using UnityEngine;

public class InteractionHint : MonoBehaviour
{
}
