// Stand-in for the Unity engine: audio sources that only know whether they play, the DSP clock, and a
// mixer whose groups expose volume parameters. No sound is made.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void PlayScheduled(double time) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioSettings
    {
        public static double dspTime { get; internal set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    /// <summary>Built by the host with its group names; each group exposes "&lt;group&gt;_Volume".</summary>
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        public AudioMixer(params string[] groupNames)
        {
            foreach (string g in groupNames)
            {
                groups.Add(new AudioMixerGroup { name = g, audioMixer = this });
                exposed[g + "_Volume"] = 0f;
            }
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name.Contains(subPath)).ToArray();

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}
