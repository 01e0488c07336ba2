/*
 * Plays background music and switches mixer snapshots. The first clip plays outside the in-game
 * scene and the second plays inside it. This is checked every five seconds of unscaled time and
 * again one second after each level load. SetSounds maps on/off flags for effects, interface and
 * music onto one of six snapshots, and interface sounds share a single source.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour {
    private static SoundManager g_instance;

    [SerializeField]
    [Header("Audio Sources")]
    AudioSource _music;
    [SerializeField]
    AudioSource _interfaceAS;
    [SerializeField]
    AudioSource _sfx;

    [SerializeField]
    AudioClip[] _songs;

    [SerializeField]
    [Header("MIXER")]
    AudioMixerSnapshot _allsound;
    [SerializeField]
    AudioMixerSnapshot _nosound;
    [SerializeField]
    AudioMixerSnapshot _solomusic;
    [SerializeField]
    AudioMixerSnapshot _soloSFX;
    [SerializeField]
    AudioMixerSnapshot _soloInterface;
    [SerializeField]
    AudioMixerSnapshot _soloInterfaceMusic;

    float _transition = .1f;

	/// <summary>
	/// Finds the scene's instance on first use; Start also assigns it, so later lookups return this
	/// object.
	/// </summary>
	public static SoundManager Instance{
		get{ 
			if(g_instance == null){
				g_instance = FindObjectOfType<SoundManager>();
			}
			return g_instance;
		}
	}

    // Use this for initialization
    void Start () {
		g_instance = this;
        _lastSceneLoaded = null;

        _timer = 0;
        CheckMusic();
    }
	
	// Update is called once per frame
	void Update () {
        _timer += Time.unscaledDeltaTime;
        if (_timer > 5) {
            _timer = 0;
            CheckMusic();
        }
	}

    /// <summary>
    /// Starts music only when nothing is playing; _songs needs at least two clips.
    /// </summary>
    void CheckMusic() {
        if (!_music.isPlaying) {
            if (SceneManager.GetActiveScene().name != eScene.SceneInGame.ToString()) {
                _music.clip = _songs[0];
                _music.Play();
            } else {
                _music.clip = _songs[1];
                _music.Play();
            }
        }
    }

    string _lastSceneLoaded;
    private float _timer;

    /// <summary>
    /// Waits one second after a level loads before choosing the song.
    /// </summary>
    void OnLevelWasLoaded() {
        Invoke("musicDJ", 1f);
    }

    void musicDJ() {
        if (_lastSceneLoaded == string.Empty) {
            _lastSceneLoaded = SceneManager.GetActiveScene().name;

            _music.clip = _songs[0];
            _music.Play();
        } else {
            // Outside the in-game scene the first clip plays, and playSong leaves it running if it
            // is already set.
            if (SceneManager.GetActiveScene().name != eScene.SceneInGame.ToString()) {
                playSong(_songs[0]);
            } else {
                MissionManager missionManager = Game.Instance.MissionManager;

                if (missionManager) {
                    eMission missionType = Game.Instance.MissionManager.MissionInfo.MissionType;

                    // Every listed mission type and the default play the second clip.
                    switch (missionType) {
                        case eMission.freeride:
							playSong(_songs[1]);
                            break;
					case eMission.park:
						playSong(_songs[1]);
						break;
					case eMission.checkpoints:
						playSong(_songs[1]);
						break;
					case eMission.arrive:
						playSong(_songs[1]);
						break;
					case eMission.truck:
						playSong(_songs[1]);
						break;
					case eMission.race:
						playSong(_songs[1]);
						break;
					case eMission.drift:
						playSong(_songs[1]);
						break;
					case eMission.bills:
						playSong(_songs[1]);
						break;
					case eMission.velocity:
						playSong(_songs[1]);
						break;
                        default:
							playSong(_songs[1]);
                            break;
                    }
                } else {
                    // The mission manager may not exist right after a load, so the choice is
                    // retried every 0.1 seconds until it does.
                    Invoke("musicDJ", 0.1f);
                }
            }
        }
    }

    void playSong(AudioClip pValue) {
        // Skipping an identical clip keeps the track going across scene loads instead of
        // restarting it.
        if (_music.clip != pValue) {
            _music.clip = pValue;
            _music.Play();
        }
    }

    /// <summary>
    /// The interface follows the effects flag.
    /// </summary>
    public void SetSounds(bool sfx, bool music) {
        SetSounds(sfx, sfx, music);
    }

    public void SetSounds(bool sfx, bool interf, bool music) {
        // Scales with time scale: 0.1 seconds at 1, 0.05 at 0.5, and 0 when paused, which switches
        // at once.
        float transition = _transition * Time.timeScale;

        // Effects take priority and select all sound or effects only, depending on music, whatever
        // the interface flag says. Next comes the interface, then music alone, then silence.
        if (sfx) {
            if (music) {
                _allsound.TransitionTo(transition);
            } else {
                _soloSFX.TransitionTo(transition);
            }
        } else if (interf) {
            if (music) {
                _soloInterfaceMusic.TransitionTo(transition);
            } else {
                _soloInterface.TransitionTo(transition);
            }
        } else {
            if (music) {
                _solomusic.TransitionTo(transition);
            } else {
                _nosound.TransitionTo(transition);
            }
        }
    }

    public void PlaySoundInterface(AudioClip pSoundInterface) {
        // Replacing the clip cuts off any interface sound still playing.
        _interfaceAS.clip = pSoundInterface;
        _interfaceAS.Play();
    }
}
