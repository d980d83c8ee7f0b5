using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows a whole number as a row of digit sprites ("Number0" to "Number9" by default, and
/// "NumberMinus"), centred on this object, one child object a digit.
/// </summary>
public class NumberShower : MonoBehaviour {
    public string spritePrefix = "Number";
    public float interval = 20;
    public tk2dSpriteCollectionData collection;
    private List<tk2dSprite> digits = new List<tk2dSprite>();

    public void Show(int number) {
        string text = number.ToString();
        while (digits.Count < text.Length) {
            GameObject digit = new GameObject("Digit" + digits.Count);
            digit.transform.parent = transform;
            digit.transform.localPosition = Vector3.zero;
            digit.transform.localScale = Vector3.one;
            digits.Add(digit.AddComponent<tk2dSprite>());
        }
        for (int i = 0; i < digits.Count; i++) {
            bool used = i < text.Length;
            digits[i].gameObject.SetActive(used);
            if (!used) {
                continue;
            }
            string name = text[i] == '-' ? "Minus" : text[i].ToString();
            digits[i].SetSprite(collection, spritePrefix + name);
            digits[i].transform.localPosition = new Vector3((i - (text.Length - 1) * 0.5f) * interval, 0, 0);
        }
    }
}
