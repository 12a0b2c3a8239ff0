using UnityEngine;

// A sound effect on an object with an AudioSource; AudioManager turns it on and off with the sound setting.
public class AudioEvent : MonoBehaviour
{
	public bool IsTurnOn = true;

	public void Play()
	{
		if (IsTurnOn)
		{
			GetComponent<AudioSource>().Play();
		}
	}
}
