/*
 * Plays the shared button sound through the audio controller each time this tk2d UI item is
 * clicked.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<tk2dUIItem>().OnClick += delegate ()
        {
			UIMidlt.myMidlt.getAudioController().PlaySound(ResAndObj.audioButton);
        };
    }
}
