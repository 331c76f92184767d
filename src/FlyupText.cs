using UnityEngine;

/// <summary>
/// Text that flies up from a reward; RateAppFlow holds its prefab.
/// </summary>
public class FlyupText : MonoBehaviour
{
}
