/*
 * On click, switches the manager's audio source to this song and sets its volume; nothing happens
 * if that clip is already assigned.
 */
using UnityEngine;

public class ChangeMusicButton : MonoBehaviour 
{
	public AudioClip song;
	public float volume = 1.0f;
	
	void OnClick()
	{
		if ( GameManager.instance.audio.clip != song )
		{
			GameManager.instance.audio.clip = song;
			GameManager.instance.audio.Play();
			
			GameManager.instance.audio.volume = volume;
		}
	}
}
