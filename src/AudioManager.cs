using UnityEngine;

/// <summary>
/// Sound effects and music, kept over scene changes like SceneManager. Clips are read from
/// Resources/Sounds; the volumes are kept in PlayerPrefs by SaveVolume.
/// </summary>
public class AudioManager : SingletonMonoBehaviour<AudioManager> {

	public AudioSource SEAudioSource;
	public AudioSource BGMAudioSource;

	private float seVolume = 1f;
	private float bgmVolume = 1f;
	private string bgmName;

	public void Awake() {
		// A copy arriving with a newly loaded scene removes itself, so the music goes on.
		if (this != AudioManager.Instance) {
			Destroy(this.gameObject);
			return;
		}
		seVolume = PlayerPrefs.GetFloat(Const.PPKey.SE_VOLUME, 1f);
		BGMVolume = PlayerPrefs.GetFloat(Const.PPKey.BGM_VOLUME, 1f);
		DontDestroyOnLoad(this.gameObject);
	}

	public void PlaySE(string name) {
		AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
		SEAudioSource.PlayOneShot(clip, seVolume);
	}

	/// <summary>
	/// The track already playing goes on; another one replaces it and loops.
	/// </summary>
	public void PlayBGM(string name) {
		if (name == bgmName && BGMAudioSource.isPlaying) {
			return;
		}
		bgmName = name;
		BGMAudioSource.Stop();
		BGMAudioSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
		BGMAudioSource.loop = true;
		BGMAudioSource.Play();
	}

	public void StopBGM() {
		BGMAudioSource.Stop();
		bgmName = null;
	}

	public float SEVolume {
		get { return seVolume; }
		set { seVolume = value; }
	}

	public float BGMVolume {
		get {
			return bgmVolume;
		}
		set {
			bgmVolume = value;
			BGMAudioSource.volume = value;
		}
	}

	public void SaveVolume() {
		PlayerPrefs.SetFloat(Const.PPKey.SE_VOLUME, seVolume);
		PlayerPrefs.SetFloat(Const.PPKey.BGM_VOLUME, bgmVolume);
		PlayerPrefs.Save();
	}
}
