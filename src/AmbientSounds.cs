/*
 * Shows or hides every child audio object according to the sound setting from Configuration, and
 * now and then plays a random ambient clip. The setting is read at Start and polled every frame,
 * so changing it at runtime turns the children on or off.
 */
using UnityEngine;

/// <summary>
/// Control de sonidos ambientales
/// </summary>
public class AmbientSounds : MonoBehaviour
{
    [SerializeField]
    private AudioSource[] _audioSources;
    [SerializeField]
    private AudioClip[] _ambientSounds;
    [SerializeField]
    private AudioSource _randomAudioSource;
    private bool _haveSounds;

    // Use this for initialization
    void Start()
    {
        // Replaces whatever was assigned in the inspector with the AudioSources found on this
        // object and its children.
        _audioSources = GetComponentsInChildren<AudioSource>();
        _haveSounds = Configuration.Instance.getSound();
        if (!_haveSounds)
        {
            for(int i = 0; i<_audioSources.Length;i++)
            {
                _audioSources[i].gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        checkSound();
        // The integer Random.Range draws from 0 to 399, so each frame has a 1 in 400 chance, and
        // only while the random source is idle.
        if (_haveSounds && !_randomAudioSource.isPlaying && Random.Range(0, 400) == 23)
        {
            _randomAudioSource.clip = _ambientSounds[Random.Range(0, _ambientSounds.Length)];
            _randomAudioSource.Play();
        }
    }

    void checkSound()
    {
        // Children are touched only on the frame the setting changes.
        if(_haveSounds != Configuration.Instance.getSound())
        {
            _haveSounds = Configuration.Instance.getSound();
            for (int i = 0; i < _audioSources.Length; i++)
            {
                _audioSources[i].gameObject.SetActive(_haveSounds);
            }
        }
    }
}
