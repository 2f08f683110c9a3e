/*
 * Keeps the audio sources in a singleton that is created once and attached to the persistent
 * loader object, so music and effect sources survive scene changes. Effect clips come from
 * whichever scene's sound set exists at that first init, and initOnScene only swaps the music clip
 * for each scene. The play methods do nothing while audio is off.
 */
using UnityEngine;


public class ManagerAudio
{
	public static ManagerAudio instance = null;
	
	public AudioSource music;
	public AudioSource stack;
	public AudioSource blast2;
	public AudioSource bonus1;
	public AudioSource error;

	/// <summary>
	/// Only the first call does anything. GameScene1 is checked after the menu, so its sound set
	/// wins if both exist. With neither, only the music source is created and the effect fields
	/// stay null, which the play methods check for.
	/// </summary>
	public static void init(GameObject a_source)
	{
		if(instance == null){
			
			instance = new ManagerAudio();
			a_source.AddComponent<AudioListener>();
			
			instance.music = a_source.AddComponent<AudioSource>();
			instance.music.playOnAwake = false;
			instance.music.loop = true;
			
			WorldSnd world1Snd = null;
			if (MainMenuScene.instance != null)
			{
				world1Snd = MainMenuScene.instance.snd;
			}
			if (GameScene1.instance != null) 
			{
				world1Snd = GameScene1.instance.snd;
			}
			
			if (world1Snd != null)
			{
				instance.stack = a_source.AddComponent<AudioSource>();
				instance.stack.playOnAwake = false;
				instance.stack.clip = world1Snd.stack;

				instance.blast2 = a_source.AddComponent<AudioSource>();
				instance.blast2.playOnAwake = false;
				instance.blast2.clip = world1Snd.blast2;

				instance.bonus1 = a_source.AddComponent<AudioSource>();
				instance.bonus1.playOnAwake = false;
				instance.bonus1.clip = world1Snd.bonus1;

				instance.error = a_source.AddComponent<AudioSource>();
				instance.error.playOnAwake = false;
				instance.error.clip = world1Snd.error;
			}
		}
	}
	
	/// <summary>
	/// Both checks run, so if both scenes exist the game scene's clip ends up playing.
	/// </summary>
	public void initOnScene()
	{
		if (MainMenuScene.instance != null)
		{
			music.clip = MainMenuScene.instance.music;
			playMusic();
		}
		if (GameScene1.instance != null)
		{
			music.clip = GameScene1.instance.res.music;
			playMusic();
		}
	}

	public void playMusic()
	{
		if ((music != null) && (!MySingletonCenter.instance.isAudioOff)) {
			music.Play();
		}
	}

	public void pauseMusic()
	{
		if ((music != null) && (!MySingletonCenter.instance.isAudioOff)) {		
			music.Pause();
		}
	}

	public void resumeMusic()
	{
		if ((music != null) && (!MySingletonCenter.instance.isAudioOff)) {		
			music.Play();
		}
	}
	
	public void stopMusic()
	{
		if ((music != null) && (!MySingletonCenter.instance.isAudioOff)) {		
			music.Stop();
		}
	}	
	
	public void playStack()	
	{
		if ((stack != null) && (!MySingletonCenter.instance.isAudioOff)) {
			stack.Play();
		}
	}
	
	public void playBlast2()
	{
		if ((blast2 != null) && (!MySingletonCenter.instance.isAudioOff)) {
			blast2.Play();
		}
	}

	public void playBonus1()
	{
		if ((bonus1 != null) && (!MySingletonCenter.instance.isAudioOff)) {
			bonus1.Play();
		}
	}
	
	public void playError()	
	{
		if ((error != null) && (!MySingletonCenter.instance.isAudioOff)) {
			error.Play();
		}
	}
	
	/// <summary>
	/// Unlike the play and stop methods, this ignores isAudioOff, so it still silences everything
	/// right after the flag is set.
	/// </summary>
	public void stopAll()
	{
		if ((music != null) && (music.isPlaying))
		{
			music.Stop();
		}
		
		if ((stack != null) && (stack.isPlaying))
		{
			stack.Stop();
		}
		
		if ((blast2 != null) && (blast2.isPlaying))
		{
			blast2.Stop();
		}
		
		if ((bonus1 != null) && (bonus1.isPlaying))
		{
			bonus1.Stop();
		}
		
		if ((error != null) && (error.isPlaying))
		{
			error.Stop();
		}
	}
}
