/*
 * Holds the state and UI of one bonus slot: a stock count shown as text, a cooldown image whose
 * material limit tracks the remaining cooldown, and an effect delegate. Add raises the stock, and
 * Act spends one unit of stock and runs the effect. Grade picks which entry of cooldowns applies.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BonusElement
{
    public delegate void Effect(Vector3 position);

    [HideInInspector] public Effect effect;

    public GameObject obj;

    public int value;
    public Image image;
    public Text text;

    public float[] cooldowns;
    public Image cooldown;

    public BonusNumbers numbers;

    public Material mat;

    public int Grade { get; set; }


    public void reset()
    {
        text.text = value.ToString();
        numbers.SetNumber(-1);
        cooldown.enabled = true;
        cooldown.color = SpriteManagement.VisibleWhite;
        cooldown.transform.localScale = Vector3.one;
        // Percentage 1 puts the material limit at the top of its band, which is the same value
        // updateCooldown gives when no cooldown remains.
        mat.SetFloat("_TopLimit", BonusInterface.GetMaterialValue(1));
    }

    public void ScaleEffect()
    {
        cooldown.transform.DOScale(1.2f, 0.15f).OnComplete(() => cooldown.transform.DOScale(1, 0.15f));
    }


    public void updateCooldown(float value)
    {
        // The remaining fraction is value / cooldowns[Grade], and 1 minus it is the filled
        // fraction. For example, a cooldown of 10 with 2.5 left gives 0.75, and 0 left gives 1
        // (full). Grade must index cooldowns.
        mat.SetFloat("_TopLimit", BonusInterface.GetMaterialValue(1- value / cooldowns[Grade]));
    }

    public void updateColor()
    {
        // Half alpha while any stock is held, fully opaque at zero.
        image.color = SpriteManagement.GetAlphaWhite(value > 0 ? 0.5f : 1);
    }

    public void setText(float value)
    {
        // Rounds up, so 2.1 is shown as 3.
        this.value = Mathf.CeilToInt(value);
        text.text = this.value.ToString();
    }

    public void setTextVisibility(bool value)
    {
        text.color = SpriteManagement.GetAlphaBlack(value ? 1 : 0);
    }

    public void Init()
    {
    }


    public bool isOnObj(Vector3 input)
    {
        // True only with stock left and the point inside the sprite's half-extents around the
        // object's position on both x and y; z is ignored.
        return value > 0 && Mathf.Abs(input.x - obj.transform.position.x) < image.sprite.bounds.extents.x &&
               Mathf.Abs(input.y - obj.transform.position.y) < image.sprite.bounds.extents.y;
    }

    public void Add()
    {
        value++;
        text.text = value.ToString();
        updateColor();
    }

    public void Act(Vector3 position)
    {
        // With no stock, nothing happens; otherwise the effect must already be assigned, as it is
        // invoked directly.
        if (value > 0)
        {
            value--;
            effect(position);
        }
    }
}
