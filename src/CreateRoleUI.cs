/*
 * When the role UI starts, hides the loading curtain and plays the Login background sound.
 */
using UnityEngine;

public class CreateRoleUI : MonoBehaviour
{
    private void Start()
    {
        Curtain.HideCurtain();
        PlayBackSound.Play(PlayBackSound.BackSoundType.Login, false);
    }
}
