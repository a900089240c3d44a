/*
 * Exposes an AudioSource's volume as a read/write float property on a plain object; every get and
 * set goes straight to the wrapped source.
 */
using UnityEngine;

public class AudioSourceTweenHelper
{
    //Fields
    public AudioSource _audioSource;

    //Constructors
    public AudioSourceTweenHelper(AudioSource audioSource)
    {
        _audioSource = audioSource;
    }

    //Properties
    public float volumeProp
    {
        get {
            return _audioSource.volume;
        }
        set {
            _audioSource.volume = value;
        }
    }
}
