/*
 * Sorts every loaded AudioSource into music or sound lists and saves each one's volume when it is
 * registered, so the toggles can zero volumes and later restore them. InitAudio must run first,
 * because it creates the lists the other methods read. The sound toggles also switch the
 * AudioEvent and UIPlaySound components it finds.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

  private AudioManager() {} // Prevents instantiation
  
  private static AudioManager _instance;
  public static AudioManager Instance
  {
    get
    {
      // On first access this creates a new GameObject carrying the component; it does not look for
      // one already in the scene.
      if(_instance == null)
      {
        _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
      }   
      return _instance;
    }
    private set{      
    }
  }

  /// <summary>
  /// MusicList and MusicVolumeList are parallel: index i of the volume list holds the volume
  /// MusicList[i] had when registered, and the sound pair works the same way.
  /// </summary>
  public List<AudioSource> MusicList;
  public List<float> MusicVolumeList;
  public List<AudioSource> SoundList;
  public List<float> SoundVolumeList;

  public List<AudioEvent> ExpSoundList;
  public List<UIPlaySound> PlaySoundList;

  public void InitAudio(){
	MusicList 		= new List<AudioSource>();
	SoundList 		= new List<AudioSource>();
	MusicVolumeList = new List<float>();
	SoundVolumeList = new List<float>();

	PlaySoundList = new List<UIPlaySound>();
	// FindObjectsOfTypeAll also returns inactive objects, so sources that are not enabled yet are
	// registered too.
	AudioSource[] audioArray = Resources.FindObjectsOfTypeAll(typeof(AudioSource)) as AudioSource[];
	
	foreach(AudioSource item in audioArray){
	  // Music
	  if(item.name == "BGM" || item.name == "PKBGM" || item.name == "FreespinBGM"){
		MusicRegister(item);
	  }
	  else{
		SoundRegister(item);
	  }
	}

	AudioEvent[] expSoundArray = Resources.FindObjectsOfTypeAll(typeof(AudioEvent)) as AudioEvent[];
	if(expSoundArray != null){
	  ExpSoundList = new List<AudioEvent>(expSoundArray);
	}else{
	  Debug.Log("expSoundArray is null");
	}

	UIPlaySound[] playSoundArray = Resources.FindObjectsOfTypeAll(typeof(UIPlaySound)) as UIPlaySound[];
	if(playSoundArray != null){
	  PlaySoundList = new List<UIPlaySound>(playSoundArray);
	}else{
	  Debug.Log("playSoundArray is null");
	}
  }

  public void MusicRegister(AudioSource audio){
	MusicList.Add(audio);
	MusicVolumeList.Add(audio.volume);
  }

  public void SoundRegister(AudioSource audio){
	SoundList.Add(audio);
	SoundVolumeList.Add(audio.volume);
  }

  public void TurnOnMusic(){
	for(int i = 0; i < MusicList.Count; i++){
	  // Restores the registered volume: a BGM registered at 0.6 and zeroed by TurnOffMusic goes
	  // back to 0.6.
	  MusicList[i].volume = MusicVolumeList[i];
	}
  }
    
  public void TurnOffMusic(){
	foreach(AudioSource item in MusicList){
	  item.volume = 0;
	}
  }

  public void TurnOnSound(){
	for(int i = 0; i < SoundList.Count; i++){	  
	  SoundList[i].volume = SoundVolumeList[i];
	}

	foreach(AudioEvent item in ExpSoundList){
	  item.IsTurnOn = true;
	}

	foreach(UIPlaySound item in PlaySoundList){
	  // UIPlaySound volumes are set to 1 instead of being restored from a saved value.
	  item.volume = 1;
	}
	
  }
    
  public void TurnOffSound(){
	foreach(AudioSource item in SoundList){
	  item.volume = 0;
	}

	foreach(AudioEvent item in ExpSoundList){
	  item.IsTurnOn = false;
	}	
	
	foreach(UIPlaySound item in PlaySoundList){
	  item.volume = 0;
	}
  }

}
