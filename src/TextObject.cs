using UnityEngine;

/// <summary>
/// Holds the text a shop value object shows; ShopElement reads it as the price.
/// </summary>
public class TextObject : MonoBehaviour
{
    public string text;
}
