// Stand-in for the Unity engine (not the engine): animation, sound, sprites, particles, UI and scenes.
// Nothing is drawn or heard; each part only keeps the state that scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;

        public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;

        // A trigger stays set until reset, as no state machine consumes it here.
        public void SetTrigger(string name) => parameters[name] = true;

        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
    }

    public class LineRenderer : Behaviour
    {
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static int loadedScene = -1;

        public static void LoadScene(int sceneBuildIndex)
        {
            loadedScene = sceneBuildIndex;
            Loop.Unload();
        }
    }
}
