/*
 * Shows a non-negative number as one digit sprite per image, padded on the left with zero sprites;
 * for example, 7 on three images shows 0, 0, 7. A value of -1 blanks every image. A number longer
 * than the images is logged and leaves them unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BonusNumbers : MonoBehaviour
{
    public Sprite[] sprites;
    public Image[] images;
    public Sprite empty;

    public void SetNumber(int value)
    {
        if( value == -1)
        {
            for (int i = 0; i < images.Length; i++)
                images[i].sprite = empty;
            return;
        }

        string digits = value.ToString();

        if(digits.Length > images.Length)
        {
            Debug.Log("Number too long!");
            return;
        }

        while (digits.Length < images.Length)
            digits = "0" + digits;

        for (int i = 0; i < images.Length; i++)
            images[i].sprite = sprites[Int32.Parse(digits.Substring(i, 1))];

    }
}
