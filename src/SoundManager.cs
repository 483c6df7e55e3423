/*
 * Keeps the music and effect volumes, loads them from Prefs when the component starts, and plays
 * sounds through AudioController. After each play, the stored volume for that kind of sound is
 * pushed to the matching audio category.
 */
using UnityEngine;
using Day7SDK;

public class SoundManager : Day7SDK.Singleton<SoundManager>
{
    private float bgmVolum = 0.5f;
    private float effectVolum = 1.0f;

    void Start()
    {
        SoundVolumSetting();
    }

    public void SoundVolumSetting()
    {
        bgmVolum = Prefs.GetFloat(Prefs.BGM_VOLUME, 0.5f);
        effectVolum = Prefs.GetFloat(Prefs.EFFECT_VOLUME, 1.0f);
    }

    public void SoundPlay(SOUND_TYPE type, string fileName)
    {
        if (fileName == null)
            return;

        if (type == SOUND_TYPE.Bgm)
        {
            // A music request for the track that is already playing is ignored, so that track is
            // not restarted.
            if (!AudioController.IsPlaying(fileName))
            {
                AudioController.StopMusic();
                AudioController.PlayMusic(fileName, 1.0f, 0f, 0f);
                SoundVolumSetting("BGM", bgmVolum);
            }
        }
        else
        {
            // Any type other than Bgm takes this path.
            AudioController.Play(fileName);
            SoundVolumSetting("EFFECT", effectVolum);
        }
    }

    public void SoundVolumSetting(string name, float volume)
    {
        if (name.Equals("BGM"))
            bgmVolum = volume;
        else if (name.Equals("EFFECT"))
            effectVolum = volume;

        AudioController.SetCategoryVolume(name, volume);
    }

    public enum SOUND_TYPE
    {
        Bgm,
        effect,
    };
}
