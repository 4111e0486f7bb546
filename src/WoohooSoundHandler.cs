/*
 * Plays a bear woohoo sound through idleAudioSource whenever OnWoohooAnimation is called, passing
 * both sound paths to SoundManager.
 */
using System;
using UnityEngine;

public class WoohooSoundHandler : MonoBehaviour
{
    public AudioSource idleAudioSource;
    private string[] sound_bear_woohoo = new string[] {"Sounds/Game/SndGame_bear_woohoo1", "Sounds/Game/SndGame_bear_woohoo2"};

    // Use this for initialization
    void Start() {
    }

    public void OnWoohooAnimation()
    {
        SoundManager.instance.PlaySoundFromResources(sound_bear_woohoo, idleAudioSource);
    }
    private string Rnd(string[] arry)
    {
        return arry[UnityEngine.Random.Range(0, arry.Length)];
    }

}
