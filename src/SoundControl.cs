/*
 * Plays background music and sound effects through two AudioSources added in Awake, and keeps an
 * on/off switch for each in PlayerPrefs under the keys Sound and Music. Clips are looked up by
 * name in the sounds array, and the music source loops the clip named bg from the start. Muting
 * sets the volume to 0 rather than stopping playback, so music keeps running silently and is heard
 * again as soon as it is unmuted. Each button handler writes its preference, swaps the pair of
 * buttons and applies the volume.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other classes reach the component through this static, so it is null until
    /// Awake runs and refers to the last instance awakened.
    /// </summary>
    public static SoundControl nInstace;
    public Transform PlayerMusicBtnObj;
    public Transform CleanMusicBtnObj;
    public Transform PlayerSoundBtnObj;
    public Transform CleanSoundBtnObj;
    const string bgSound = "bg";
    public AudioClip[] sounds; // 声音资源数组
    private AudioSource sfxAudio;
    private AudioSource musicAudio;
    private  void Awake()
    {
        nInstace = this;

        sfxAudio = gameObject.AddComponent<AudioSource>();
        musicAudio = gameObject.AddComponent<AudioSource>();
        sfxAudio.playOnAwake = false;
        musicAudio.playOnAwake = false;
        musicAudio.loop = true;

        initSoundBtn();
        PlaySound(musicAudio, GetAudioClip(bgSound));
    }

    public void PlaySoundEffect(string soundName)
    {
        PlaySound(sfxAudio, GetAudioClip(soundName)); // 播放声音效果
    }


    public void initSoundBtn()
    {
        // A missing key counts as on, so a first launch plays both sound and music.
        if (PlayerPrefs.HasKey("Sound")) 

        {
            if (PlayerPrefs.GetInt("Sound") == 1) 
            {
                PlayerSoundBtnObj.gameObject.SetActive(false);
                SetPlaySound(true);
            }
            else
            {
                // In each branch only one button of the pair is deactivated; the other keeps
                // whatever active state it had in the scene.
                CleanSoundBtnObj.gameObject.SetActive(false);
                SetPlaySound(false);
            }
        }
        else
        {
            PlayerSoundBtnObj.gameObject.SetActive(false);
            SetPlaySound(true);
        }

        if (PlayerPrefs.HasKey("Music")) 
        {
            if (PlayerPrefs.GetInt("Music") == 1)
            {
                PlayerMusicBtnObj.gameObject.SetActive(false);
                SetPlayMusic(true);
            }
            else
            {
                CleanMusicBtnObj.gameObject.SetActive(false);
                SetPlayMusic(false);
            }
        }
        else
        {
            PlayerMusicBtnObj.gameObject.SetActive(false);
            SetPlayMusic(true);
        }


    }

    public AudioClip GetAudioClip(string audioNmae)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            // Returns the first clip whose name matches exactly. Otherwise it logs an error and
            // returns null, which PlaySound then assigns as the clip.
            if (sounds[i].name == audioNmae) 
            {
                return sounds[i];
            }
        }
        Debug.LogError("输入名字有错，请检查:" + audioNmae);
        return null;
    }



    public void PlayerSoundBtn()
    {
        PlayerPrefs.SetInt("Sound", 1);
        PlayerPrefs.Save();
        PlayerSoundBtnObj.gameObject.SetActive(false);
        CleanSoundBtnObj.gameObject.SetActive(true);
        SetPlaySound(true);

    }

    public void CleanSoundBtn()
    {
        PlayerPrefs.SetInt("Sound", 0);
        PlayerPrefs.Save();
      PlayerSoundBtnObj.gameObject.SetActive(true);
        CleanSoundBtnObj.gameObject.SetActive(false);
        SetPlaySound(false);
    }


    public void PlayerMusicBtn()
    {
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.Save();

        PlayerMusicBtnObj.gameObject.SetActive(false);
       
        CleanMusicBtnObj.gameObject.SetActive(true);
        SetPlayMusic(true);
    }

    public void CleanMusicBtn()
    {
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.Save();
        PlayerMusicBtnObj.gameObject.SetActive(true);
       
        CleanMusicBtnObj.gameObject.SetActive(false);
        SetPlayMusic(false);
    }



    /// <summary>
    /// 音效
    /// </summary>
    /// <param name="isPlay"></param>
    public void SetPlaySound(bool isPlay) 
    {
        if (isPlay == true) 
        {
            sfxAudio.volume = 1;
        }else
        {
            sfxAudio.volume = 0;
        }
    }


    /// <summary>
    /// 音乐
    /// </summary>
    /// <param name="isPlay"></param>
    public void SetPlayMusic(bool isPlay)
    {
        if (isPlay == true) 
        {
            musicAudio.volume = 1;
        }else
        {
            musicAudio.volume = 0;
        }
    }



    /// <summary>
    /// 播放某个音乐
    /// </summary>
    /// <param name="nAudioClip"></param>
    public void PlaySound(AudioSource nAudioSource, AudioClip nAudioClip)
    {
        // Assigning the clip and calling Play restarts the source, cutting off any effect still
        // playing on it.
        nAudioSource.clip = nAudioClip;
        nAudioSource.Play();
    }
}
