/*
 * Singleton that plays named sound clips. Awake keeps the first instance across scene loads, Start
 * takes the AudioSource from the second child, and PlaySound loads each clip from Resources once,
 * caching it by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceManager : MonoBehaviour
{

    private static VoiceManager _instance;
    public static VoiceManager Instacne { get{ return _instance; } }

    AudioSource soundPlay;//只有声音，无需渲染
    Dictionary<string, AudioClip> dic_clip = new Dictionary<string, AudioClip>();





    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // On duplicates, only this component is destroyed, not its GameObject.
            Destroy(this);
        }

    }



    // Use this for initialization
    void Start()
    {
        //声音子对象
        soundPlay = transform.GetChild(1).GetComponent<AudioSource>();
    }

    public void PlaySound(string name)
    {
        AudioClip action;

        if (!dic_clip.TryGetValue(name, out action))
        {
            action = Resources.Load<AudioClip>(name);
            // A name Resources cannot find is cached as null, so later calls skip the load.
            dic_clip.Add(name, action);

        }
        soundPlay.clip = action;
        soundPlay.PlayOneShot(action);

    }
}
