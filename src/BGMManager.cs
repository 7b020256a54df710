/*
 * Keeps one background-music object alive across scene loads and routes play, pause, resume and
 * stop calls to its audio source.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BGMManager : MonoBehaviour
{
	public AudioSource source;

	private static BGMManager INSTANCE;

	void Awake()
	{
		if(INSTANCE == null)
		{
			INSTANCE = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
			return;
		}
	}

	public static BGMManager GetInstance()
	{
		return INSTANCE;
	}

	public void Play()
	{
		if(source != null && !source.isPlaying)
		{
			source.Play();
		}
	}

	public void Pause()
	{
		// Pause and Unpause do nothing while BGM is disabled, but Play and Stop ignore that flag.
		if(!GameDataScript.BGM_ENABLED)
			return;

		source.Pause();
	}

	public void Unpause()
	{
		if(!GameDataScript.BGM_ENABLED)
			return;

		source.UnPause();
	}

	public void Stop()
	{
		source.Stop();
	}
}
